/*
 * Checks how the companion walks, aims her head and picks sounds. The scene is loaded with
 * MoveBarrel set to 1 after its wake frame, so Play.Load's wipe and the scene's start-up cannot
 * undo it.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The companion's walking, looking and sounds, in the example's scene with chapter 1 done.
/// </summary>
public class CompanionTests
{
    private static SweetieBelle Sweetie => Object.FindFirstObjectByType<SweetieBelle>();

    private static void Start()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        PlayerPrefs.SetInt("MoveBarrel", 1);
    }

    [Fact]
    public void SheFollowsAtTwoSpeedsStopsNearAndLooksAtHerHead()
    {
        Start();
        NavMeshAgent agent = Sweetie.GetComponent<NavMeshAgent>();
        Transform lyra = GameObject.Find("Lyra").transform;
        Transform head = GameObject.Find("SweetieBelle").transform.Find("HeadTarget");
        Sweetie.SetQuest("ThxForBarrel", true);
        // Far from the companion she moves at speed 3. Once 250 frames have closed the gap she
        // moves at 1.5. After 150 more frames she stands 2.9 to 3 away, with her destination set
        // to where she already is.
        lyra.position = new Vector3(3, 0, 20);
        Play.Frames(1);
        Assert.Equal(3, agent.speed);
        Play.Frames(250);
        Assert.Equal(1.5f, agent.speed);
        Play.Frames(150);
        float near = Vector3.Distance(agent.transform.position, lyra.position);
        Assert.InRange(near, 2.9f, 3f);
        Assert.True(agent.destination == agent.transform.position);
        Play.Frames(100);
        Assert.InRange(Vector3.Distance(head.position, lyra.Find("HeadPoint").position), 0, 0.2f);
    }

    [Fact]
    public void SheWalksToTheQuestGoalAndLooksAtItsHeadGoal()
    {
        Start();
        Transform head = GameObject.Find("SweetieBelle").transform.Find("HeadTarget");
        // The second vector is where she looks. After 600 frames she stands within 0.01 of the
        // first, and her head target is within 0.2 of the second.
        Sweetie.SetQuest("GoHome", new Vector3(-10, 0, 0), new Vector3(-12, 3, 0));
        Play.Frames(600);
        Assert.InRange(Vector3.Distance(Sweetie.transform.position, new Vector3(-10, 0, 0)), 0, 0.01f);
        Assert.InRange(Vector3.Distance(head.position, new Vector3(-12, 3, 0)), 0, 0.2f);
    }

    [Fact]
    public void ExpressionsAndActionsPlayTheirSoundsAndAQuietChangeKeepsTheLastOne()
    {
        Start();
        AudioSource sound = Sweetie.GetComponent<AudioSource>();
        Sweetie.MakeAction(FaceCtrl.Expression.Sad);
        AudioClip sigh = sound.clip;
        Assert.NotNull(sigh);
        Assert.True(sound.isPlaying);

        Sweetie.MakeAction(FaceCtrl.Expression.Beam);
        AudioClip joy = sound.clip;
        Assert.NotSame(sigh, joy);
        // A named sound overrides the expression's own. Sad with Giggle gives a third clip, and
        // Calm with Glad gives the same clip as Beam.
        Sweetie.MakeAction(FaceCtrl.Expression.Sad, "Giggle");
        Assert.NotSame(sigh, sound.clip);
        Assert.NotSame(joy, sound.clip);
        Sweetie.MakeAction(FaceCtrl.Expression.Calm, "Glad");
        Assert.Same(joy, sound.clip);

        // With false the clip stays as it was.
        Sweetie.MakeAction(FaceCtrl.Expression.Sad, "Giggle", false);
        Assert.Same(joy, sound.clip);
    }
}
