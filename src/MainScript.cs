/*
 * Drives the main menu. On start it applies the shared sound flag to the global audio listener.
 * Its public methods swap between the main and exit panels, quit, open store pages in the browser,
 * load the level selection scene and toggle sound.
 */
using UnityEngine;

public class MainScript : MonoBehaviour
{
    public GameObject MainWin;
    public GameObject ExitWin;

    public string AppFireWorks;
    public string AppAD;
    public string AppAudio;

    // Use this for initialization
    void Start()
    {
        if (GameGlobalInfo.GlobalInfo.soundFlag)
            AudioListener.volume = 1f;
        else
            AudioListener.volume = 0f;
    }

    public void LoadSelectLevel()
    {
        GameGlobalInfo.GlobalInfo.hideBanner = true;
        // hideBanner is static, so it keeps its value after the scene loads.
        Application.LoadLevel("SelectLevel");
    }

    public void ShowExitWin()
    {
        MainWin.SetActive(false);
        ExitWin.SetActive(true);
    }

    public void PressYes()
    {
        Application.Quit();
    }

    public void PressNo()
    {
        MainWin.SetActive(true);
        ExitWin.SetActive(false);
    }

    public void PressMore()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void PressRate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
    }

    public void PressSound()
    {
        // Only the in-memory flag changes and nothing is persisted, so a restart brings sound back
        // on because soundFlag defaults to true.
        GameGlobalInfo.GlobalInfo.soundFlag = !GameGlobalInfo.GlobalInfo.soundFlag;

        if (GameGlobalInfo.GlobalInfo.soundFlag)
            AudioListener.volume = 1f;
        else
            AudioListener.volume = 0f;
    }

}
