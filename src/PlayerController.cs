/*
 * Moves the player by setting rigidbody velocity each physics step from touch axes, with a timed
 * sprint and a jump that override the speed, and turns it in Update by the steer value. Update
 * also picks running or turning clips and pushes the player back when a ray meets a Block_R
 * object. OnGUI draws markers over TargetMan objects ahead of the player. Contact with Plane
 * objects sets the shared groundFlag, which blocks Jump and hides the water particles, and Box
 * triggers add score. Start sizes the marker and calls StartLevel, which resets the shared state
 * to in-game; LevelEnd stops movement.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameGlobalInfo;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// currRunSeconds counts down from this in FixedUpdate and is rearmed when the sprint ends.
    /// </summary>
    private const float runSeconds = 0.7f;
	public float forwardSpeed = 800f;
    public float forwardRunSpeed = 3500f;

    public AudioClip coinsound;

    public TouchController myTouchController;
	public GameObject uiControlls;
	public Animation playerAnimation;

    private Vector2 enemyTargetSize;
    public GameObject waterParticle;
    private GameObject[] objs;
    private Vector3 screenPos;
    private CharacterController charact;
    public GameObject playermodel;
    public AudioClip playerVoice;
    public AudioSource gameAudioSource;
    public AudioClip breakSound;

    public AnimationClip jumpanim;
    public AnimationClip run;

    private float DistanceSee = 5000f;       //怪物的卡黎欧斯距离
    public Texture2D TargetTexture; //可射击怪物图片
    private RaycastHit hit;

	Vector3 dir = new Vector3(0, 0, 0);

    float steer = 0;
    float spd = 0;

	private bool jumpFlag = false;
    private bool runFlag = false;

    public GameObject CongratWin;

    public GameObject fadePlane;

    private float currRunSeconds = runSeconds;

	// Use this for initialization
	void Start () {
        // Marker size scales with screen width: a 64 px wide texture on a 1080 px wide screen
        // gives 1080*64*0.0006 ≈ 41.5 px.
        enemyTargetSize.x = Screen.width * TargetTexture.width * 0.0006f;
        enemyTargetSize.y = Screen.width * TargetTexture.height * 0.0006f;
        StartLevel();
    }

	
	// Update is called once per frame
	void Update () {
        Vector3 posSight = transform.position;//获取
        // The local x axis, so the ray probes two units to the player's right.
        Vector3 direSight = transform.TransformDirection(1f, 0, 0);
        

        if (Physics.Raycast(posSight, direSight, out hit, 2f)) 
        {
            // A Block_R hit moves the player backwards along its local z at 3 units per second and
            // skips the rest of Update, including the level-end check and the steering rotation.
            if(hit.collider.tag == "Block_R")
            {
                this.transform.Translate(-Vector3.forward*3 * Time.deltaTime);
                return;
            }
        }

        if (GameGlobalInfo.GlobalInfo.gameState == GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd)
            return;

        // Clip choice waits while jumping, sprinting or playing Eat, so those clips are not cut
        // off; a steer value beyond ±0.7 picks a turn clip.
        if(!jumpFlag && !runFlag && GameGlobalInfo.GlobalInfo.gameState == GlobalInfo.enumGameState.Ingame && !playerAnimation.IsPlaying("Eat"))
        {   
            if (steer < -0.7) {
                playerAnimation.CrossFade("LeftRound");
            }
            else if (steer > 0.7) {
                playerAnimation.CrossFade("RightRound");
            }
            else
            {
                playerAnimation.CrossFade("Run");
            }
        }

		// steer is read in FixedUpdate but applied every frame; RotateAroundLocal takes radians,
		// so a steer of 1 turns about 57 degrees per second.
		this.transform.RotateAroundLocal (Vector3.up, Time.deltaTime * steer);

	}

    void FixedUpdate()
    {
        if (GameGlobalInfo.GlobalInfo.gameState == GameGlobalInfo.GlobalInfo.enumGameState.LevelEnd)
            return;

        // Axes are sampled each physics step, and KeyboardInput may then reload the scene.
        steer = myTouchController.GetAxis("Horizontal");
        spd = myTouchController.GetAxis("Vertical");

        KeyboardInput();

        if (runFlag)
        {
            // When the countdown runs out, the Run clip drops to half speed, which ends the 7x
            // speed that RunPlayer set, and the timer is reset for the next sprint.
            if (currRunSeconds > 0)
                currRunSeconds -= Time.deltaTime;
            else
            {
                playerAnimation.CrossFade("Run");
                playerAnimation["Run"].speed = 0.5f;
                runFlag = false;
                currRunSeconds = runSeconds;
            }
        }

        // The particles show while steering off the ground; a jump turns them on regardless below.
        if (steer == 0 || GameGlobalInfo.GlobalInfo.groundFlag)
        {
            waterParticle.SetActive(false);
        }
        else
        {
            waterParticle.SetActive(true);
        }

        // A jump ignores the vertical axis and uses full forward speed, or sprint speed during a
        // sprint.
        if (jumpFlag)
        {
            waterParticle.SetActive(true);
            if (runFlag)
            {
                GetComponent<Rigidbody>().velocity = transform.forward * forwardRunSpeed;
            }
            else
                GetComponent<Rigidbody>().velocity = transform.forward * forwardSpeed;
        }
        else if (runFlag)
        {
            // A sprint with no vertical input still moves at full sprint speed.
            if (spd == 0)
                spd = 1f;
            GetComponent<Rigidbody>().velocity = transform.forward * forwardRunSpeed * spd;
        }
        else
            GetComponent<Rigidbody>().velocity = transform.forward * forwardSpeed * spd;

    }

    void OnGUI()
    {
        if (GameGlobalInfo.GlobalInfo.gameState != GameGlobalInfo.GlobalInfo.enumGameState.Ingame)
            return;

        // The search runs on every GUI event, which can happen several times per frame.
        objs = GameObject.FindGameObjectsWithTag("TargetMan");

        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i])//如果目标怪物存在，如果不做判断，如果在射怪物时候怪物死亡，挂脚本的这个物体会报错
            {
                dir = (objs[i].transform.position - (this.transform.position)).normalized;
                //计算出人物跟怪物点积，如果怪物在制定区域可以射击
                //点击屏幕里的怪物时候才相应
                float cosAngle = Vector3.Dot(dir, this.transform.forward);
                if (cosAngle >= 0.5)//cosAngle 夹角余弦值，cosAngle为1表示方向相同，cosAngle为-1表示方向相反，cosAngle结果越大，表示夹角越小,cosAngle = 0.5 夹角60度范围内  
                {
                    float distance = Vector3.Distance(objs[i].transform.position, this.transform.position);
                    if (DistanceSee > distance)//如果目标距离小于卡黎欧斯的距离
                    {
                        if (objs[i].gameObject != null)
                        {
                            // The second test uses the camera rather than the player, because the
                            // screen projection depends on the camera.
                            dir = (objs[i].transform.position - (Camera.main.transform.position)).normalized;
                            cosAngle = Vector3.Dot(dir, Camera.main.transform.forward);
                            // Targets behind the camera get no marker: their screen projection is mirrored.
                            if (cosAngle > 0)//cosAngle 夹角余弦值，cosAngle为1表示方向相同，cosAngle为-1表示方向相反，cosAngle结果越大，表示夹角越小
                            {
                                screenPos = Camera.main.WorldToScreenPoint(objs[i].transform.position);
                                // GUI space starts at the top left, so y is flipped with
                                // Screen.height. The marker is centred horizontally and sits just
                                // above the target's screen point.
                                GUI.DrawTexture(new Rect(screenPos.x - enemyTargetSize.x / 2, Screen.height - screenPos.y - enemyTargetSize.y, enemyTargetSize.x, enemyTargetSize.y), TargetTexture);
                            }
                        }
                    }
                }
            }
        }
    }

    public void RunPlayer()
    {
        runFlag = true;

        playerAnimation.CrossFade("Run");
        // FixedUpdate brings this 7x speed back down after runSeconds.
        playerAnimation["Run"].speed = 7f;
    }

	public void Jump()
	{
		// A jump starts only when none is running and the player is not on a Plane.
		if (jumpFlag == false & GameGlobalInfo.GlobalInfo.groundFlag == false)
        {
			StartCoroutine(JumpAction());
		}
	}

    public void Jump2()
    {
        // Starts a jump without the checks that Jump applies.
        StartCoroutine(JumpAction());
    }

    /// <summary>
    /// Only waits 0.8 seconds; StartLevel starts it by name.
    /// </summary>
    private IEnumerator LevelNumShow()
    {
        yield return new WaitForSeconds(0.8f);
    }

    IEnumerator JumpAction()
    {
        jumpFlag = true;
        // jumpFlag stays true for the jump clip's length, which pauses the Update clip choice and
        // switches FixedUpdate to jump velocity.
        playermodel.GetComponent<Animation>().Stop(run.name);   
        playermodel.GetComponent<Animation>().Play(jumpanim.name);

        yield return new WaitForSeconds(jumpanim.length);
        jumpFlag = false;

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Box")
        {

            // scoreget is a static counter on Scoregame; the box is removed one second later.
            Scoregame.scoreget++;
            AudioSource.PlayClipAtPoint(coinsound, Camera.main.transform.position, 2f);
            Destroy(col.gameObject, 1.0f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Plane")
        {
            // Rotation is unfrozen while a Plane is touched and frozen again on exit, and
            // groundFlag mirrors that contact.
            GetComponent<Rigidbody>().freezeRotation = false;
            GameGlobalInfo.GlobalInfo.groundFlag = true;
        }
        else if(collision.gameObject.tag == "Building")
        {
            gameAudioSource.PlayOneShot(breakSound);
        }

    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Plane")
        {
            GetComponent<Rigidbody>().freezeRotation = true;
            GameGlobalInfo.GlobalInfo.groundFlag = false;
        }

    }

    public void OnPlayerVoice()
    {
        gameAudioSource.PlayOneShot(playerVoice);
    }

    void KeyboardInput()
    {
        // Level 0 needs Up and Alpha1 held with Escape pressed in the same frame. Each digit key n
        // from 2 to 6 selects level n-1 while it is held.
        if (Input.GetKey(KeyCode.UpArrow) && Input.GetKeyDown(KeyCode.Escape) && Input.GetKey(KeyCode.Alpha1))
        {
            GameGlobalInfo.GlobalInfo.selLevelNo = 0;
            Application.LoadLevel("GamePlay");
        }

        if (Input.GetKey(KeyCode.Alpha2))
        {
            GameGlobalInfo.GlobalInfo.selLevelNo = 1;
            Application.LoadLevel("GamePlay");
        }

        if (Input.GetKey(KeyCode.Alpha3))
        {
            GameGlobalInfo.GlobalInfo.selLevelNo = 2;
            Application.LoadLevel("GamePlay");
        }

        if (Input.GetKey(KeyCode.Alpha4))
        {
            GameGlobalInfo.GlobalInfo.selLevelNo = 3;
            Application.LoadLevel("GamePlay");
        }

        if (Input.GetKey(KeyCode.Alpha5))
        {
            GameGlobalInfo.GlobalInfo.selLevelNo = 4;
            Application.LoadLevel("GamePlay");
        }

        if (Input.GetKey(KeyCode.Alpha6))
        {
            GameGlobalInfo.GlobalInfo.selLevelNo = 5;
            Application.LoadLevel("GamePlay");
        }
            

    }

    public void StartLevel()
    {
        GameGlobalInfo.GlobalInfo.gameState = GameGlobalInfo.GlobalInfo.enumGameState.Ingame;
        GameGlobalInfo.GlobalInfo.groundFlag = false;
        
        if (GameGlobalInfo.GlobalInfo.soundFlag)
        {
            AudioListener.volume = 1f;
            gameAudioSource.Play();
        }
            
        Time.timeScale = 1f;
        myTouchController.gameObject.SetActive(true);
        uiControlls.SetActive(true);

        // Lerp with t = 0 gives Color.clear, so the fade plane starts fully transparent.
        fadePlane.GetComponent<Renderer>().material.color = Color.Lerp(Color.clear, Color.black, 0.0f);

        // The timer starts from initTimeLimit, 40 by default, not from timeLimit.
        GameGlobalInfo.GlobalInfo.currTimes = GameGlobalInfo.GlobalInfo.initTimeLimit;

        StartCoroutine("LevelNumShow");
    }
}
