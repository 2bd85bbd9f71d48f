/*
 * Tests walking, jumping, tilting, the camera, the pause menu and saving by driving Host axes and
 * buttons for counted frames. It then checks Lyra, the camera pivot, menu text and PlayerPrefs.
 * Hold resets its axis in finally, so a failing run does not leave the stick pushed. The save test
 * reloads through SceneManager directly, because Play.Load would wipe the PlayerPrefs it checks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The player's walking, the camera, the pause menu and saving, in the example's scene.
/// </summary>
public class PlayerTests
{
    private static Transform Lyra => GameObject.Find("Lyra").transform;

    private static void Hold(string axis, float value, int frames)
    {
        Host.SetAxis(axis, value);
        try
        {
            Play.Frames(frames);
        }
        finally
        {
            Host.SetAxis(axis, 0);
        }
    }

    [Fact]
    public void WalkingFollowsTheCameraTurnsToTheHeadingAndStepsTheHooves()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        Vector3 hoof = GameObject.Find("Lyra Hoof0").transform.position;
        Hold("Vertical", 1, 50);
        Assert.True(Lyra.position.z > 1.5f);
        Assert.InRange(Lyra.position.x, -0.1f, 0.1f);
        Assert.NotEqual(hoof, GameObject.Find("Lyra Hoof0").transform.position);

        // With the camera turned a quarter to the right, forward on the stick walks toward +x.
        Hold("RHorizontal", 1, 9);
        Vector3 start = Lyra.position;
        Hold("Vertical", 1, 50);
        Assert.True(Lyra.position.x - start.x > 1.5f);
        // A yaw near 90 shows she turned to face the new heading.
        Assert.InRange(Lyra.rotation.eulerAngles.y, 80f, 100f);
    }

    [Fact]
    public void JumpsOnlyOnTheGroundAndStandsStillWhileLocked()
    {
        Play.Load(GameScene.Build);
        // Two frames first, so she is on the ground when Jump is tried.
        Play.Frames(2);
        Rigidbody body = Lyra.GetComponent<Rigidbody>();
        Play.Press("Jump");
        Assert.True(body.velocity.y > 0);

        // Ten units up with zero velocity she is in the air. Jump adds nothing there, and gravity
        // has her falling within the press's two frames.
        Lyra.position = new Vector3(0, 10, 0);
        body.velocity = Vector3.zero;
        Play.Press("Jump");
        Assert.True(body.velocity.y < 0);

        Lyra.position = Vector3.zero;
        // Twenty frames let her fall back before LockPlayer. Then 30 frames of forward stick leave
        // her within 0.01 of z = 0.
        Play.Frames(20);
        Lyra.GetComponent<PlayerCtrl>().LockPlayer();
        Hold("Vertical", 1, 30);
        Assert.InRange(Lyra.position.z, -0.01f, 0.01f);
    }

    [Fact]
    public void TiltsNoseUpWhenTheGroundRisesUnderTheFront()
    {
        Play.Load(() =>
        {
            GameScene.Build();
            // Kinematic, so physics neither drops nor pushes her and any rotation comes from the
            // player's own code.
            GameObject.Find("Lyra").GetComponent<Rigidbody>().isKinematic = true;
            GameObject step = new GameObject("Step");
            step.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.3f);
            // The step spans z 0.65 to 0.95 and rises to 0.5, under her front only.
            step.transform.position = new Vector3(0, 0.25f, 0.8f);
        });
        Play.Frames(10);
        // An x angle from 300 to 359 is a negative pitch, which in Unity tips the forward axis
        // upward.
        Assert.InRange(Lyra.rotation.eulerAngles.x, 300f, 359f);
    }

    [Fact]
    public void CameraFollowsTurnsBySensitivityNotWhilePausedAndComesInFrontOfAWall()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        Transform pivot = GameObject.Find("CameraPivot").transform;
        PlayerPrefs.SetFloat("Sensitivity", 2);
        // With Sensitivity at 2, one frame of full right stick turns the pivot 20 degrees.
        Hold("RHorizontal", 1, 1);
        Assert.InRange(pivot.rotation.eulerAngles.y, 19.9f, 20.1f);

        Time.timeScale = 0;
        Hold("RHorizontal", 1, 1);
        Time.timeScale = 1;
        Assert.InRange(pivot.rotation.eulerAngles.y, 19.9f, 20.1f);

        // After a 40-unit jump the pivot catches up to within 0.1 of Lyra in 100 frames.
        Lyra.position = new Vector3(0, 0, -40);
        Play.Frames(100);
        Assert.InRange(Vector3.Distance(pivot.position, Lyra.position), 0, 0.1f);

        Transform cam = Camera.main.transform;
        Assert.InRange(cam.localPosition.z, -4.95f, -4.5f);
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 10, 0.5f);
        // The wall stands 2 behind and 2 above the pivot. The camera comes in from its resting 4.5
        // to 4.95 behind to between 1 and 2 behind.
        wall.transform.position = pivot.TransformPoint(new Vector3(0, 2, -2));
        Play.Frames(50);
        Assert.InRange(cam.localPosition.z, -2f, -1f);
    }

    [Fact]
    public void PauseStopsTimeFreesTheCursorAndSetsSensitivityAndLanguage()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        PauseMenu menu = Object.FindFirstObjectByType<PauseMenu>();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Play.Press("Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("Sensitivity", Play.Shown("Sensitivity"));

        menu.SensitivitySliderChange(0.5f);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Sensitivity"));
        // SetRus relabels the open menu and stores Language as 1.
        menu.SetRus();
        Assert.Equal("Чувствительность", Play.Shown("Sensitivity"));
        Assert.Equal("Выход", Play.Shown("Exit"));
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));

        Play.Press("Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Null(GameObject.Find("PauseUI"));

        // Quitting is recorded by Host and removes the Language key.
        menu.ExitGame();
        Assert.True(Host.HasQuit);
        Assert.False(PlayerPrefs.HasKey("Language"));
    }

    [Fact]
    public void SaveAllPutsTheObjectsBackOnTheNextLoad()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        Transform barrel = GameObject.Find("Barrel (1)").transform;
        barrel.position = new Vector3(5, 0.5f, 5);
        barrel.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        Object.FindFirstObjectByType<FlagMess>().SaveAll();

        // One frame unloads the old scene and the next wakes the new one, which puts the barrel
        // back at its saved position and rotation.
        SceneManager.LoadScene(Host.AddScene(GameScene.Build));
        Play.Frames(2);
        barrel = GameObject.Find("Barrel (1)").transform;
        Assert.InRange(Vector3.Distance(barrel.position, new Vector3(5, 0.5f, 5)), 0, 0.01f);
        Assert.InRange(barrel.rotation.eulerAngles.y, 89.9f, 90.1f);

        Application.Quit();
        // After quitting, the saved Barrel (1)X key is gone.
        Assert.False(PlayerPrefs.HasKey("Barrel (1)X"));
    }

    [Fact]
    public void TheOlderSaveManagerRunsChapterOneWithItsOwnTriggerKeys()
    {
        Play.Load(() =>
        {
            GameScene.Build();
            // FirstMeet is turned off before the SaveManager is added. The steps below then run
            // through the SaveManager's trigger and goal entries.
            GameObject.Find("FirstMeet").SetActive(false);
            SaveManager manager = new GameObject("SaveManager").AddComponent<SaveManager>();
            // The key SweetieHat names the HatTrigger object among the triggers and the hat itself
            // among the goals.
            Host.Fill(manager, new
            {
                TriggersDict = new
                {
                    items = new[]
                    {
                        new { Key = "BarrelTrigger", Value = GameObject.Find("BarrelTrigger") },
                        new { Key = "HatQuestTrigger", Value = GameObject.Find("HatQuestTrigger") },
                        new { Key = "SweetieHat", Value = GameObject.Find("HatTrigger") }
                    }
                },
                GoalsDict = new
                {
                    items = new[]
                    {
                        new { Key = "SweetieHat", Value = GameObject.Find("SweetieHat") },
                        new { Key = "HatPosition", Value = GameObject.Find("HatPosition") },
                        new { Key = "PinkTressPosition", Value = GameObject.Find("PinkTressPosition") }
                    }
                }
            });
        });
        Play.Frames(1);
        Assert.Equal(-1, PlayerPrefs.GetInt("MoveBarrel"));
        GameObject.Find("Barrel (1)").transform.position = new Vector3(5, 0.5f, 8);
        Play.Frames(1);
        Assert.Equal(1, PlayerPrefs.GetInt("MoveBarrel"));
        // Sweetie opens the approach step once she has thanked Lyra for the barrel.
        PlayerPrefs.SetInt("GoToHat", 0);
        Lyra.position = GameObject.Find("HatQuestTrigger").transform.position;
        Play.Frames(1);
        Assert.Equal(0, PlayerPrefs.GetInt("GiveHat"));
        GameObject.Find("SweetieHat").transform.position = GameObject.Find("HatTrigger").transform.position;
        // The hat needs a second frame on its trigger before GiveHat reads 1 and the hat hangs
        // under HatPosition.
        Play.Frames(2);
        Assert.Equal(1, PlayerPrefs.GetInt("GiveHat"));
        Assert.Equal("HatPosition", GameObject.Find("SweetieHat").transform.parent.name);
    }
}
