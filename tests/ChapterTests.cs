/*
 * Drives the story through the built scene by moving objects onto named triggers and talking to
 * the companion, then checks the PlayerPrefs key each step raises and the bracketed speech each
 * talk shows. StartAt lets the scene wake before it sets any keys, so a test's keys overwrite the
 * scene's start-up values. Talk, MoveTo and the chapter steps all share one PlayerPrefs store, so
 * each assertion depends on the calls made before it in the same test.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The four chapters and the end, played in the example's scene.
/// </summary>
public class ChapterTests
{
    private static Transform Lyra => GameObject.Find("Lyra").transform;

    /// <summary>
    /// Loads the scene and marks the chapters before this one as done, as their last talks would.
    /// </summary>
    private static void StartAt(params (string key, int value)[] states)
    {
        // Play.Load wipes PlayerPrefs and the scene wakes on the next frame, so these keys are set
        // after that wake and are not cleared by it.
        Play.Load(GameScene.Build);
        Play.Frames(1);
        foreach ((string key, int value) in states)
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    /// <summary>
    /// Every chapter-one key at 1. Later tests start from here and set their own chapter's key to 0
    /// to open it.
    /// </summary>
    private static readonly (string, int)[] FirstDone = { ("MoveBarrel", 1), ("GoToHat", 1), ("GiveHat", 1) };

    private static void MoveTo(string name, string target)
    {
        GameObject.Find(name).transform.position = GameObject.Find(target).transform.position;
        Play.Frames(1);
    }

    /// <summary>
    /// Walks up to the companion and talks through her current speech.
    /// </summary>
    private static string Talk()
    {
        // Lyra is placed one unit to the companion's right. The first Submit opens the speech and
        // its text is read while it shows. The second Submit moves past it.
        Play.Frames(50);
        Lyra.position = GameObject.Find("SweetieBelle").transform.position + Vector3.right;
        Play.Frames(1);
        Play.Press("Submit");
        string said = Play.Shown("SpeechBalloon");
        Play.Press("Submit");
        return said;
    }

    [Fact]
    public void ChapterOneMovesTheBarrelThenBringsTheHatThatSheWears()
    {
        StartAt();
        // The value is -1 rather than PlayerPrefs' default of 0, so the scene's start-up set it.
        Assert.Equal(-1, PlayerPrefs.GetInt("MoveBarrel"));
        Assert.Equal("[MoveBarrel]", Talk());
        // The barrel's goal spot. One frame later the key reads 1 and the hint box is hidden.
        GameObject.Find("Barrel (1)").transform.position = new Vector3(5, 0.5f, 8);
        Play.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("MoveBarrel"));
        Assert.Null(Play.Shown("Hint"));

        Assert.Equal("[ThxForBarrel]", Talk());
        Assert.Equal(0, PlayerPrefs.GetInt("GoToHat"));
        MoveTo("Lyra", "HatQuestTrigger");
        Assert.Equal(1, PlayerPrefs.GetInt("GoToHat"));
        Assert.Equal(0, PlayerPrefs.GetInt("GiveHat"));

        // The hat needs one more frame after MoveTo before GiveHat reads 1. Once given, it hangs
        // under HatPosition and has lost its PickableObject.
        MoveTo("SweetieHat", "HatTrigger");
        Play.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("GiveHat"));
        Transform hat = GameObject.Find("SweetieHat").transform;
        Assert.Equal("HatPosition", hat.parent.name);
        Assert.Null(hat.GetComponent<PickableObject>());
        Assert.Equal("[ThxForHat]", Talk());
        Assert.Equal(0, PlayerPrefs.GetInt("GoToPlace"));
    }

    [Fact]
    public void ChapterTwoReachesTheDitchTrespassesAndMovesTheLatch()
    {
        StartAt(FirstDone);
        PlayerPrefs.SetInt("GoToPlace", 0);
        Assert.Equal("[GoToPlace]", Talk());
        Assert.Equal(1, PlayerPrefs.GetInt("GoToPlace"));
        MoveTo("Lyra", "DitchTrigger");
        Assert.Equal(2, PlayerPrefs.GetInt("GoToPlace"));
        Assert.Equal(0, PlayerPrefs.GetInt("TresspassDitch"));

        PickableObject latch = Play.Find<PickableObject>("Latch");
        // The latch cannot be lifted until Lyra reaches TresspassTrigger. That step also shows the
        // CantGo speech without a talk, and one Submit closes it.
        Assert.False(latch.enabled);
        MoveTo("Lyra", "TresspassTrigger");
        Assert.True(latch.enabled);
        Assert.Equal("[CantGo]", Play.Shown("SpeechBalloon"));
        Play.Press("Submit");

        latch.transform.position = new Vector3(24, 0.25f, 8);
        Play.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("TresspassDitch"));
        Assert.Equal("[ThxForGate]", Talk());
        Assert.Equal(0, PlayerPrefs.GetInt("FlagMess"));
    }

    [Fact]
    public void ChapterThreePinsEachFlagAndMovesTheTalkOn()
    {
        StartAt(FirstDone);
        PlayerPrefs.SetInt("FlagMess", 0);
        MoveTo("Lyra", "FirstPoleTrigger");
        Assert.Equal(1, PlayerPrefs.GetInt("FlagMess"));
        Assert.Equal("[HelpFlags]", Talk());
        Assert.Equal(2, PlayerPrefs.GetInt("FlagMess"));

        // Flag names follow the scene's copies: i = 0 pins "Flag" on "FlagTrigger", and i = 3 pins
        // "Flag (3)" on "FlagTrigger (3)". Each pinned flag raises FlagMess by one, from 3 up to
        // 9.
        string[] talks = { "WhyFlags", "ILoveFlags", "FlagVibe", "FlagVibe2", "FlagVibe3", "LastFlag", "ThxForFlag" };
        for (int i = 0; i < 7; i++)
        {
            string suffix = i == 0 ? "" : $" ({i})";
            MoveTo("Flag" + suffix, "FlagTrigger" + suffix);
            Play.Frames(1);
            Assert.Equal(3 + i, PlayerPrefs.GetInt("FlagMess"));
            Assert.Equal("FlagTrigger" + suffix, GameObject.Find("Flag" + suffix).transform.parent.name);
            Assert.Equal($"[{talks[i]}]", Talk());
        }
        // The last talk, ThxForFlag, takes FlagMess from 9 to 10 and opens GoHome.
        Assert.Equal(10, PlayerPrefs.GetInt("FlagMess"));
        Assert.Equal(0, PlayerPrefs.GetInt("GoHome"));
    }

    [Fact]
    public void ChapterFourGoesHomeFindsTheBallAndStartsTheLastWords()
    {
        StartAt(FirstDone);
        PlayerPrefs.SetInt("GoHome", 0);
        // After two frames TallHouse2 (3) is gone. LevitationCtrl's private SelectDistance, read
        // by reflection, is 30.
        Play.Frames(2);
        Assert.Null(GameObject.Find("TallHouse2 (3)"));
        FieldInfo reach = typeof(LevitationCtrl).GetField("SelectDistance", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(30f, reach.GetValue(Object.FindFirstObjectByType<LevitationCtrl>()));

        MoveTo("Lyra", "GoHomeTrigger");
        Assert.Equal(1, PlayerPrefs.GetInt("GoHome"));
        // The two talks together take GoHome from 1 to 3.
        Assert.Equal("[WhereDoors]", Talk());
        Assert.Equal("[NoDoors]", Talk());
        Assert.Equal(3, PlayerPrefs.GetInt("GoHome"));
        MoveTo("Lyra", "LastTrigger");
        Assert.Equal(0, PlayerPrefs.GetInt("Last"));

        // The ball on its trigger sets Last to 1 and makes Present appear. A frame later LastWords
        // shows with no talk, and one Submit moves on to End.
        MoveTo("Sphere", "BallTrigger");
        Assert.Equal(1, PlayerPrefs.GetInt("Last"));
        Assert.NotNull(GameObject.Find("Present"));
        Play.Frames(1);
        Assert.Equal("[LastWords]", Play.Shown("SpeechBalloon"));
        Play.Press("Submit");
        Assert.Equal("[End]", Play.Shown("SpeechBalloon"));
    }

    [Fact]
    public void TheEndFadesToBlackAndReloadsTheScene()
    {
        StartAt(FirstDone);
        SweetieBelle sweetie = Object.FindFirstObjectByType<SweetieBelle>();
        sweetie.SetQuest("End", true);
        sweetie.StartConversation();
        Play.Frames(51);
        // After 51 frames the fade is partway in, with alpha near 0.2.
        Assert.InRange(Play.Find<Image>("Fade").color.a, 0.19f, 0.21f);

        // The barrel is moved before closing End, so the check after the reload shows the layout
        // being rebuilt rather than kept.
        GameObject.Find("Barrel (1)").transform.position = new Vector3(5, 0.5f, 8);
        // Closing End reloads the scene within this press. The result is a new SweetieBelle, the
        // barrel back at (0, 0.5, 8), and MoveBarrel at -1 although FirstDone had set it to 1.
        Play.Press("Submit");
        Assert.NotSame(sweetie.gameObject, GameObject.Find("SweetieBelle"));
        Assert.Equal(new Vector3(0, 0.5f, 8), GameObject.Find("Barrel (1)").transform.position);
        Assert.Equal(-1, PlayerPrefs.GetInt("MoveBarrel"));
        Assert.Equal("[MoveBarrel]", Talk());
    }
}
