/*
 * Tests lifting by setting buttons and axes on Host and checking the barrel's pick and lock state.
 * It also checks which of its Picked and Selected children show, and whether a Horn object exists.
 * Inputs stay set across frames, so each test clears them in finally and a failing assert leaves
 * nothing held.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Lifting with the horn: LevitationCtrl, PickableObject and CustomInput, in the example's scene.
/// Lyra starts at the origin looking toward +z, with the barrel 8 ahead.
/// </summary>
public class LevitationTests
{
    private static Transform Lyra => GameObject.Find("Lyra").transform;

    private static PickableObject Barrel => Play.Find<PickableObject>("Barrel (1)");

    /// <summary>
    /// Reads the named child's own activeSelf flag, not whether a parent hides it.
    /// </summary>
    private static bool Shows(string pickable, string child)
    {
        return GameObject.Find(pickable).transform.Find(child).gameObject.activeSelf;
    }

    private static void Start()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
    }

    private static void Hold(string button, bool held, int frames)
    {
        Host.SetButton(button, held);
        Play.Frames(frames);
    }

    [Fact]
    public void PickLiftsTheTargetAheadWhichFollowsTheCameraAndDropsOnLettingGo()
    {
        Start();
        try
        {
            Hold("Pick", true, 1);
            Assert.True(Barrel.isPicked());
            Assert.True(Shows("Barrel (1)", "Picked"));

            // Nine frames of right stick turn the camera a quarter to the right. After 100
            // settling frames the barrel sits near x = 8, z = 0: still 8 away, but now off to +x.
            Host.SetAxis("RHorizontal", 1);
            Play.Frames(9);
            Assert.True(GameObject.Find("Horn") != null);
            Host.SetAxis("RHorizontal", 0);
            Play.Frames(100);
            Assert.InRange(Barrel.transform.position.x, 7f, 9f);
            Assert.InRange(Barrel.transform.position.z, -1f, 1f);
        }
        finally
        {
            Hold("Pick", false, 1);
        }
        Assert.False(Barrel.isPicked());
        // The Horn object outlives the drop by one frame.
        Play.Frames(1);
        Assert.Null(GameObject.Find("Horn"));
    }

    [Fact]
    public void ScrollAndYawMoveAndTurnWhatIsHeld()
    {
        Start();
        try
        {
            Hold("Pick", true, 1);
            // Over 100 frames Scroll pushes the barrel past z = 20 from its start at 8, and Yaw
            // turns it more than 10 degrees.
            Host.SetAxis("Scroll", 1);
            Host.SetAxis("Yaw", 1);
            Play.Frames(100);
        }
        finally
        {
            Host.SetAxis("Scroll", 0);
            Host.SetAxis("Yaw", 0);
            Hold("Pick", false, 1);
        }
        Assert.True(Barrel.transform.position.z > 20);
        Assert.True(Quaternion.Angle(Barrel.transform.rotation, Quaternion.identity) > 10);
    }

    [Fact]
    public void TooFarDropsWhatIsHeld()
    {
        Start();
        try
        {
            Hold("Pick", true, 2);
            // From z = -30 the barrel at z = 8 is about 38 away, and it drops on the next frame.
            Lyra.position = new Vector3(0, 0, -30);
            Play.Frames(1);
            Assert.False(Barrel.isPicked());
            Play.Frames(1);
            Assert.Null(GameObject.Find("Horn"));
        }
        finally
        {
            Hold("Pick", false, 1);
        }
    }

    [Fact]
    public void SelectionLocksWhatIsHeldAndAltSelectionReleasesIt()
    {
        Start();
        try
        {
            Hold("Pick", true, 2);
            // Select while holding locks the barrel and enables NoPostCam. Moving Lyra 3 units
            // aside for 50 frames leaves the barrel within 0.3 of where it locked.
            Hold("Select", true, 1);
            Assert.True(Barrel.isLocked());
            Assert.True(Play.Find<Camera>("NoPostCam").enabled);
            Vector3 locked = Barrel.transform.position;
            Lyra.position = new Vector3(3, 0, 0);
            Play.Frames(50);
            Assert.InRange(Vector3.Distance(locked, Barrel.transform.position), 0, 0.3f);

            // Change swaps the shown child from Picked to Selected. Release drops the barrel while
            // Select is still held.
            Play.Press("Change");
            Assert.True(Shows("Barrel (1)", "Selected"));
            Assert.False(Shows("Barrel (1)", "Picked"));
            Play.Press("Release");
            Assert.False(Barrel.isPicked());
        }
        finally
        {
            Hold("Select", false, 1);
            Hold("Pick", false, 1);
        }
        Assert.False(Play.Find<Camera>("NoPostCam").enabled);
    }

    [Fact]
    public void SelectionHighlightsATargetInSightAndNotOneBehindAWall()
    {
        Play.Load(() =>
        {
            GameScene.Build();
            GameObject.Find("SweetieHat").transform.position = new Vector3(3, 0.25f, 5);
            GameObject.Find("Barrel (1)").transform.position = new Vector3(-8, 0.5f, 20);
        });
        Play.Frames(2);
        try
        {
            Hold("Select", true, 1);
            Assert.True(Shows("SweetieHat", "Selected"));
            Assert.False(Shows("SweetieHat", "Selection"));

            GameObject wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider>().size = new Vector3(1, 2, 0.2f);
            // The line from Lyra at the origin to the hat at (3, 5) crosses z = 3 at x = 1.8. That
            // is inside the wall's x span of 1 to 2, so the highlight goes off.
            wall.transform.position = new Vector3(1.5f, 0, 3);
            Play.Frames(1);
            Assert.False(Shows("SweetieHat", "Selected"));
        }
        finally
        {
            Hold("Select", false, 1);
        }
    }

    [Fact]
    public void TheTriggerAxesActAsPickAndSelect()
    {
        Start();
        CustomInput input = CustomInput.Instance;
        try
        {
            // The trigger counts from 0.3. At 0.29 there is no press. At 0.3 there is a down for
            // one frame, then a held button.
            Host.SetAxis("PickX", 0.29f);
            Play.Frames(1);
            Assert.False(input.GetButtonDown("Pick"));

            Host.SetAxis("PickX", 0.3f);
            Play.Frames(1);
            Assert.True(input.GetButtonDown("Pick"));
            Assert.True(Barrel.isPicked());
            Play.Frames(1);
            Assert.False(input.GetButtonDown("Pick"));
            Assert.True(input.GetButton("Pick"));

            Host.SetAxis("SelectX", 1);
            Play.Frames(2);
            Assert.True(input.GetButton("Select"));
            Assert.True(Barrel.isLocked());
        }
        finally
        {
            Host.SetAxis("PickX", 0);
            Host.SetAxis("SelectX", 0);
        }
        // Letting the triggers go gives an up for that frame only and drops the barrel.
        Play.Frames(1);
        Assert.True(input.GetButtonUp("Pick"));
        Assert.False(input.GetButton("Pick"));
        Assert.False(Barrel.isPicked());
        Play.Frames(1);
        Assert.False(input.GetButtonUp("Pick"));

        // A trigger pulled for a single frame is down for that frame only.
        Host.SetAxis("PickX", 1);
        Play.Frames(1);
        Host.SetAxis("PickX", 0);
        Play.Frames(1);
        Assert.False(input.GetButtonDown("Pick"));
    }
}
