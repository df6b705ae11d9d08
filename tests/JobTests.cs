/*
 * Drives the game end to end the way a player would at the example host's prompt. xUnit builds a
 * new instance for each fact, whose constructor captures the console and boots the menu, and each
 * fact then sends command lines through Host.Do. Checks read scene objects, their components and
 * the game's statics directly, or count lines in the captured output, such as ad, audio and scene
 * messages. Run slices the output so those counts cover only its own commands. Several facts call
 * Host.Boot again mid-test to try a second route from a fresh start, since Boot wipes every object
 * and the host's statics.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameGlobalInfo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's statics live for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job (shared/jobs.md): each starts the game as the example host does and plays it
/// through the host's commands.</summary>
public class JobTests : IDisposable
{
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        // Output is redirected before Boot, so the menu's start-up lines, such as the banner being
        // shown, are captured too.
        Console.SetOut(output);
        Host.Boot();
    }

    /// <summary>Puts back the game's statics that the tests change.</summary>
    public void Dispose()
    {
        GlobalInfo.soundFlag = true;
        GlobalInfo.hideBanner = false;
        GlobalInfo.groundFlag = false;
        GlobalInfo.selLevelNo = 0;
        GlobalInfo.gameState = GlobalInfo.enumGameState.Ingame;
        menucontroler.ismuted = false;
    }

    /// <summary>Runs the host's commands and returns what the game printed meanwhile.</summary>
    string Run(params string[] commands)
    {
        // Everything printed before these commands is skipped by taking the text from the current
        // length on.
        int from = output.ToString().Length;
        foreach (var command in commands) Host.Do(command);
        return output.ToString().Substring(from);
    }

    string EnterLevel()
    {
        // Menu, then level select, then level1, which is scene index 2 in the build list.
        return Run("click menucontroler.play", "click leveklselection.level1");
    }

    static GameObject Find(string name)
    {
        // Looks through all objects, inactive ones included, unlike Engine.Live; First throws if
        // no object has the name.
        return Engine.Objects.First(o => o.name == name);
    }

    static T Get<T>() where T : Component
    {
        // The first component of type T in Engine.Objects order, whether its object is active or
        // not.
        return Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    static string Label(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    static string Clip()
    {
        return Find("model").GetComponent<Animation>().playing;
    }

    static Vector3 Velocity()
    {
        return Find("player").GetComponent<Rigidbody>().velocity;
    }

    static int Count(string text, string line)
    {
        // Escaped so that brackets and dots in lines such as [ad] sequence 3 match literally.
        return Regex.Matches(text, Regex.Escape(line)).Count;
    }

    [Fact]
    public void MainMenuOpens()
    {
        // Set to other values and booted again, so the asserts show that the menu's start sets the
        // orientation and full volume.
        Screen.orientation = 0;
        AudioListener.volume = 0;
        Host.Boot();
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.True(Find("menubox").activeSelf);
        Assert.False(Find("exitbox").activeSelf);
        Assert.Contains("[ad] banner shown", output.ToString());
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void PlayGoesToLevelSelect()
    {
        string said = Run("click menucontroler.play");
        Assert.Contains("[ad] banner hidden", said);
        Assert.Contains("[ad] sequence 1", said);
        Assert.Contains("[audio] click", said);
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        // A fresh boot to check MainScript's own route to the level select and the shared
        // hideBanner flag.
        Host.Boot();
        Run("click MainScript.LoadSelectLevel");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(GlobalInfo.hideBanner);
    }

    [Fact]
    public void ExitPromptAsksFirst()
    {
        // Escape is down for one frame only, which is enough for the menu to swap its boxes.
        Run("key Escape");
        Assert.True(Find("exitbox").activeSelf);
        Assert.False(Find("menubox").activeSelf);
        Run("click menucontroler.no");
        Assert.False(Find("exitbox").activeSelf);
        Assert.True(Find("menubox").activeSelf);
        Run("click MainScript.ShowExitWin", "click MainScript.PressNo");
        Assert.True(Find("menubox").activeSelf);
        Assert.Contains("[app] quit", Run("click menucontroler.yes"));
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void SoundOffHoldsInTheLevel()
    {
        Run("click menucontroler.audioff");
        Assert.True(Find("soundoff").activeSelf);
        Assert.False(Find("soundon").activeSelf);
        EnterLevel();
        // Five frames let the level start apply the saved mute as a paused listener.
        Run("wait 0.1");
        Assert.True(AudioListener.pause);
        // With the flag reset and a fresh boot, MainScript's sound button alone must mute by
        // volume, and the level must then start without music.
        menucontroler.ismuted = false;
        Host.Boot();
        Run("click MainScript.PressSound");
        Assert.Equal(0, AudioListener.volume);
        Assert.DoesNotContain("[audio] music", EnterLevel());
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void RateAndMoreOpenTheStore()
    {
        string said = Run("click menucontroler.rate", "click menucontroler.more", "click MainScript.PressRate", "click MainScript.PressMore");
        // Each of the four buttons opens the store page once.
        Assert.Equal(4, Count(said, "[url] https://play.google.com/store/apps/"));
    }

    [Fact]
    public void ChooseALevelOrGoBack()
    {
        Run("click menucontroler.play");
        string said = Run("click leveklselection.level3");
        Assert.Contains("[ad] banner hidden", said);
        Assert.Contains("[device] activity indicator started", said);
        Assert.Contains("[audio] click", said);
        for (int n = 1; n <= 8; n++)
        {
            Host.Boot();
            Run("click menucontroler.play", "click leveklselection.level" + n);
            // Level n is scene n + 1, since level1 sits at index 2.
            Assert.Equal(n + 1, Application.loadedLevel);
        }
        Host.Boot();
        Run("click menucontroler.play");
        Assert.Contains("[ad] sequence 0", Run("click leveklselection.gotomenu"));
        Assert.Equal(0, Application.loadedLevel);
        Run("click menucontroler.play");
        // Escape on the level select goes back to the menu with the same ad as the back button.
        Assert.Contains("[ad] sequence 0", Run("key Escape"));
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void ClearingLevel1UnlocksOnlyLevel2()
    {
        EnterLevel();
        // Four seconds at full forward clear level1; the final frame lets the level select apply
        // its locks, where a hidden Level object means that level is open.
        Run("stick 0 1", "wait 4", "click gamecontroler.gotmenu", "click menucontroler.play", "wait 0.02");
        Assert.False(Find("Level2").activeSelf);
        for (int n = 3; n <= 8; n++) Assert.True(Find("Level" + n).activeSelf);
    }

    [Fact]
    public void DriveAndSteer()
    {
        EnterLevel();
        Run("stick 0.5 1", "wait 1");
        var player = Find("player").transform;
        // After one second with the stick at x 0.5 the heading has turned 0.5 radians, while the
        // speed stays at forwardSpeed 5 along the heading.
        Assert.Equal(Math.Sin(0.5), player.forward.x, 2);
        Assert.Equal(5, Vector3.Distance(Velocity(), new Vector3()), 3);
        Assert.True(Vector3.Dot(Velocity().normalized, player.forward) > 0.99f);
        Assert.Equal("Run", Clip());
        Assert.True(Find("splash").activeSelf);
        // Sideways input alone switches to a turning clip within one frame; with the stick at rest
        // the splash goes off.
        Run("stick 1 0", "wait 0.02");
        Assert.Equal("RightRound", Clip());
        Run("stick -1 0", "wait 0.02");
        Assert.Equal("LeftRound", Clip());
        Run("stick 0 0", "wait 0.02");
        Assert.False(Find("splash").activeSelf);
    }

    [Fact]
    public void RunBurstEndsAfterSevenTenths()
    {
        EnterLevel();
        var animation = Find("model").GetComponent<Animation>();
        Run("click PlayerController.RunPlayer");
        // A run burst sets the clip speed to 7 and the forward speed to forwardRunSpeed 15; it
        // still holds at 0.6 s and is over by 0.8 s, with the clip back at 0.5 and no forward
        // speed.
        Assert.Equal(7, animation["Run"].speed);
        Assert.Equal(15, Velocity().z, 3);
        Run("wait 0.6");
        Assert.Equal(7, animation["Run"].speed);
        Run("wait 0.2");
        Assert.Equal(0.5f, animation["Run"].speed);
        Assert.Equal(0, Velocity().z);
    }

    [Fact]
    public void JumpOnlyOffLandAndNotMidJump()
    {
        EnterLevel();
        Run("click PlayerController.Jump");
        Assert.Equal("Jump", Clip());
        Assert.Equal(5, Velocity().z, 3);
        // A Jump mid-jump starts nothing: had it started a jump at 0.5 s, that one would end the
        // Jump2 below early, at 1.5 s.
        Run("wait 0.5", "click PlayerController.Jump", "wait 0.6");
        Assert.Equal("Run", Clip());
        Run("click PlayerController.Jump2", "wait 0.6");
        Assert.Equal("Jump", Clip());
        Run("wait 0.5");
        // On land, Jump leaves the run clip playing while Jump2 still jumps.
        GlobalInfo.groundFlag = true;
        Run("click PlayerController.Jump");
        Assert.Equal("Run", Clip());
        Run("click PlayerController.Jump2");
        Assert.Equal("Jump", Clip());
    }

    [Fact]
    public void CoinsScoreAndClearTheLevel()
    {
        EnterLevel();
        // Coin1 counts after 0.5 s and all three by 2.1 s, each with one coin sound; a collected
        // coin is removed from the scene.
        string said = Run("stick 0 1", "wait 0.5");
        Assert.Equal("Score :1", Label("score"));
        said += Run("wait 1.6");
        Assert.Equal(3, Scoregame.scoreget);
        Assert.Equal(3, Count(said, "[audio] coin"));
        Assert.DoesNotContain(Engine.Objects, o => o.name == "coin1");
        // Counting from the start of driving, the level is not yet clear at 3.5 s but is at 3.7 s.
        Run("wait 1.4");
        Assert.False(gamecontroler.isgameclear);
        Run("wait 0.2");
        Assert.True(gamecontroler.isgameclear);
    }

    [Fact]
    public void LandBuildingsAndWalls()
    {
        EnterLevel();
        // Steering left for 3 s reaches the land at x -10 and sets the grounded flag, with no
        // splash; a second later the flag is off again.
        Run("stick -1 1", "wait 3");
        Assert.True(GlobalInfo.groundFlag);
        Assert.False(Find("splash").activeSelf);
        Run("wait 1");
        Assert.False(GlobalInfo.groundFlag);
        Host.Boot();
        EnterLevel();
        // Steering right instead reaches the building, which plays the break sound.
        Assert.Contains("[audio] break", Run("stick 1 1", "wait 3"));
        Host.Boot();
        EnterLevel();
        var player = Find("player").transform;
        // A Block_R wall placed level with the player sets it back to z -0.3 within 0.1 s; moved
        // out to x 3 at the new z, the wall moves the player no further.
        Find("wall").transform.position = new Vector3(1.5f, 0, 0);
        Run("wait 0.1");
        Assert.Equal(-0.3, player.position.z, 3);
        Find("wall").transform.position = new Vector3(3, 0, player.position.z);
        Run("wait 0.1");
        Assert.Equal(-0.3, player.position.z, 3);
    }

    [Fact]
    public void MarkerOverTheTargetAheadOnly()
    {
        EnterLevel();
        Run("wait 0.02");
        var marker = Assert.Single(Engine.Drawn).rect;
        // The marker is sized from the screen width and the 64-pixel texture: 1920 × 64 × 0.0006 =
        // 73.728 pixels.
        float size = Screen.width * 64 * 0.0006f;
        var target = Camera.main.WorldToScreenPoint(Find("targetahead").transform.position);
        Assert.Equal(size, marker.width, 3);
        Assert.Equal(target.x - size / 2, marker.x, 3);
        // GUI rectangles count y down from the top while screen points count up, so the marker's
        // bottom edge sits at the target's screen height.
        Assert.Equal(Screen.height - target.y - size, marker.y, 3);
    }

    [Fact]
    public void CountdownEndsTheGame()
    {
        EnterLevel();
        Run("wait 5");
        // Five seconds off a 40 s limit.
        Assert.Equal("0:35", Label("timer"));
        // At 39.9 s the game is not over; by 40.1 s it is.
        Run("wait 34.9");
        Assert.False(gamecontroler.isgameover);
        Run("wait 0.2");
        Assert.True(gamecontroler.isgameover);
    }

    [Fact]
    public void PauseShowsItsAdOncePerLoadAndResumes()
    {
        EnterLevel();
        string said = Run("key Escape");
        Assert.True(Find("gamepause").activeSelf);
        // Time.deltaTime is 0 at this scale, so the timer label does not change during the wait
        // below.
        Assert.Equal(0, Time.timeScale);
        foreach (var name in new[] { "ui", "ui2", "ui3", "rd" }) Assert.False(Find(name).activeSelf);
        string label = Label("timer");
        Run("wait 1");
        Assert.Equal(label, Label("timer"));
        Run("click gamecontroler.resumegame");
        Assert.False(Find("gamepause").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find("ui").activeSelf);
        said += Run("click gamecontroler.pausebutton", "click gamecontroler.resumegame");
        // Pausing twice in one load shows the pause ad once; after a new load it shows again.
        Assert.Equal(1, Count(said, "[ad] sequence 2"));
        Host.Boot();
        EnterLevel();
        Assert.Contains("[ad] sequence 2", Run("key Escape"));
    }

    [Fact]
    public void OverAndClearEndTheLevelOnce()
    {
        EnterLevel();
        // Time runs out within the first second; driving afterwards must not move the player off z
        // 0, and the end ad shows once.
        Get<timer>().time = 0.1f;
        string said = Run("wait 1", "stick 0 1", "wait 1");
        Assert.True(Find("gameover").activeSelf);
        Assert.Equal(1, Count(said, "[ad] sequence 3"));
        Assert.Equal(GlobalInfo.enumGameState.LevelEnd, GlobalInfo.gameState);
        Assert.Equal(0, Find("player").transform.position.z);
        Host.Boot();
        EnterLevel();
        // After the clear, a full right stick must not turn the player, so forward stays along z.
        said = Run("stick 0 1", "wait 4", "stick 1 0", "wait 1");
        Assert.True(Find("gameclear").activeSelf);
        Assert.Equal(1, Count(said, "[ad] sequence 3"));
        Assert.Equal(1, PlayerPrefs.GetInt("level1"));
        Assert.Equal(1, Find("player").transform.forward.z);
        // Time running out just after the clear, or in the 2 s before it, still ends the level once.
        foreach (var (left, shown, hidden) in new[] { (4f, "gameclear", "gameover"), (2.5f, "gameover", "gameclear") })
        {
            Host.Boot();
            EnterLevel();
            // With 4 s left the clear comes first; with 2.5 s left, time runs out first.
            Get<timer>().time = left;
            said = Run("stick 0 1", "wait 5");
            Assert.Equal(1, Count(said, "[ad] sequence 3"));
            Assert.True(Find(shown).activeSelf);
            Assert.False(Find(hidden).activeSelf);
        }
    }

    [Fact]
    public void RetryNextAndMenu()
    {
        EnterLevel();
        // From level1 at index 2, next loads index 3 (level2), and retry reloads that same scene.
        Run("click gamecontroler.gotnext");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Contains("[scene] 3 level2", Run("click gamecontroler.retrygame"));
        Assert.Contains("[ad] sequence 0", Run("click gamecontroler.gotmenu"));
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void LevelKeysLoadGamePlay()
    {
        EnterLevel();
        Run("key Alpha1");
        // Alpha1 in level1 reloads level1; Alpha3 loads GamePlay with selLevelNo 2, one less than
        // the key's number.
        Assert.Equal("level1", Application.loadedLevelName);
        Run("key Alpha3");
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.Equal(2, GlobalInfo.selLevelNo);
        // In GamePlay, Alpha1 pressed in the same frame as other keys loads GamePlay again with
        // selLevelNo 0.
        Assert.Contains("[scene] 10 GamePlay", Run("key UpArrow Escape Alpha1"));
        Assert.Equal(0, GlobalInfo.selLevelNo);
    }

    [Fact]
    public void TrafficTurnsNearEachEnd()
    {
        EnterLevel();
        var agent = Get<NavMeshAgent>();
        Run("wait 4");
        Assert.Equal(Find("end1").transform.position, agent.destination);
        // Heading for end1 at the default speed 3.5, the car covers 14 units in 4 s: 30 - 14 = 16.
        Assert.Equal(16, agent.transform.position.z, 1);
        Run("wait 6");
        // After six more seconds it has turned toward end2.
        Assert.Equal(Find("end2").transform.position, agent.destination);
    }

    [Fact]
    public void PathDrawsRedLinesWhileDebug()
    {
        EnterLevel();
        Run("wait 0.02");
        // Three points give two segments; the first runs from point1 to point2 in red.
        Assert.Equal(2, Engine.Lines.Count);
        Assert.Equal((Find("point1").transform.position, Find("point2").transform.position, Color.red), Engine.Lines[0]);
        var path = Get<Path2>();
        Assert.Equal(3, path.Length);
        path.isDebug = false;
        Run("wait 0.02");
        // With isDebug off, the next frame draws no lines.
        Assert.Empty(Engine.Lines);
    }

    [Fact]
    public void LevelStartResetsTheSharedState()
    {
        Run("click menucontroler.play");
        // Leftover state from an earlier level, which entering level1 must reset.
        GlobalInfo.gameState = GlobalInfo.enumGameState.LevelEnd;
        GlobalInfo.groundFlag = true;
        GlobalInfo.currTimes = 0;
        string said = Run("click leveklselection.level1");
        Assert.Equal(GlobalInfo.enumGameState.Ingame, GlobalInfo.gameState);
        Assert.False(GlobalInfo.groundFlag);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find("touchstick").activeSelf);
        Assert.True(Find("controls").activeSelf);
        Assert.Equal(Color.clear, Find("fadeplane").GetComponent<Renderer>().material.color);
        // The shared countdown starts again at 40 s, and the music plays on entry.
        Assert.Equal(40, GlobalInfo.currTimes);
        Assert.Contains("[audio] music", said);
    }

    [Fact]
    public void PlayerVoicePlays()
    {
        EnterLevel();
        Assert.Contains("[audio] voice", Run("click PlayerController.OnPlayerVoice"));
    }
}
