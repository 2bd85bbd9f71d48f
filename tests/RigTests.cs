/*
 * Each test builds a tiny scene inside Play.Load and keeps the components it needs in locals
 * declared outside the callback. It then advances with Play.Frames and asserts on stepping flags,
 * lerp values and positions. Rig<T> and the Goals property belong together inside one load
 * callback: Rig makes the "Body" with four goal children, and Goals finds that body by name and
 * reads those children back in creation order. Components are wired through Host.Fill with
 * anonymous objects rather than by setting their members here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The hooves and the rig prototypes, each in a small scene on flat ground.
/// </summary>
public class RigTests
{
    private static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        // The parent is set with worldPositionStays false before the position is assigned, so the
        // given position becomes the world position whatever the parent is.
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent, false);
        made.transform.position = position;
        return made;
    }

    private static void Ground()
    {
        // A 100 by 100 box one unit thick, centred at y -0.5, so its top face sits at y 0.
        Make("Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
    }

    [Fact]
    public void HoovesStepToTheirGoalsOnTheGroundOneBackLegAtATimeOrInDiagonalPairs()
    {
        HoovesManager manager = null;
        Play.Load(() =>
        {
            Ground();
            manager = GameScene.Legs(Make("Pony", Vector3.zero), "Pony");
        });
        Play.Frames(2);
        Transform pony = GameObject.Find("Pony").transform;
        // The loop below pairs hooves[i] with HoofGoal{i}, so the asserts depend on the order of
        // this list.
        List<HoofCtrl> hooves = Object.FindObjectsOfType<HoofCtrl>().ToList();

        // Moving the pony two units forward leaves every hoof behind its goal, and after one frame
        // only the first hoof is mid step (lerp below 1).
        pony.position = new Vector3(0, 0, 2);
        Play.Frames(1);
        Assert.Equal(new[] { true, false, false, false }, hooves.Select(h => h.lerp < 1));
        Play.Frames(100);
        for (int i = 0; i < 4; i++)
        {
            Assert.InRange(Vector3.Distance(hooves[i].position, GameObject.Find($"HoofGoal{i}").transform.position), 0, 0.01f);
            // Hooves come to rest about 0.2 above the ground's top face at y 0.
            Assert.InRange(hooves[i].position.y, 0.19f, 0.21f);
        }

        // At WalkMaxSpeed the gait switches to a trot.
        manager.CheckSpeed(3);
        pony.position = new Vector3(0, 0, 4);
        Play.Frames(1);
        // At a trot, the first step after the move is taken by hooves 1 and 2 together.
        Assert.Equal(new[] { false, true, true, false }, hooves.Select(h => h.lerp < 1));
    }

    /// <summary>
    /// A body that walks back on its own with four hooves and four goals under it, for the older
    /// rig managers.
    /// </summary>
    private static (List<T> hooves, Transform body) Rig<T>() where T : MonoBehaviour, new()
    {
        // Goals are children of the body and hooves are not, so when the body moves the goals go
        // with it while the hooves stay put until they step.
        Transform body = Make("Body", Vector3.zero).transform;
        var hooves = new List<T>();
        var goals = new List<Transform>();
        // The order is x -0.3 front, x 0.3 front, x -0.3 back, x 0.3 back, with the front at z 0.6
        // and the back at z -0.6, so indices 0 and 2 share a side.
        foreach (Vector3 spot in new[] { new Vector3(-0.3f, 0, 0.6f), new Vector3(0.3f, 0, 0.6f), new Vector3(-0.3f, 0, -0.6f), new Vector3(0.3f, 0, -0.6f) })
        {
            goals.Add(Make("Goal", spot, body).transform);
            hooves.Add(Make("Hoof", spot).AddComponent<T>());
        }
        return (hooves, body);
    }

    /// <summary>
    /// This is evaluated on each access. It needs "Body" to exist already and returns that body's
    /// first four children, which are the goals in the order Rig added them.
    /// </summary>
    private static List<Transform> Goals => Enumerable.Range(0, 4).Select(GameObject.Find("Body").transform.GetChild).ToList();

    [Fact]
    public void HoofRigManagerStepsALeadingHoofWhenItsGoalIsAStepAwayThenABackOne()
    {
        List<HoofRigCtrl> hooves = null;
        Play.Load(() =>
        {
            (List<HoofRigCtrl> made, Transform body) = Rig<HoofRigCtrl>();
            hooves = made;
            Host.Fill(Make("Manager", Vector3.zero).AddComponent<HoofRigManager>(), new { Goals = Goals, Hooves = made, body = body });
        });
        // Nothing steps in the first 65 frames. On frame 66 hoof 0 starts, and two frames later
        // hoof 2, the back hoof on the same side, joins it.
        Play.Frames(65);
        Assert.All(hooves, h => Assert.False(h.isStepping()));
        Play.Frames(1);
        Assert.Equal(new[] { true, false, false, false }, hooves.Select(h => h.isStepping()));
        Play.Frames(2);
        Assert.Equal(new[] { true, false, true, false }, hooves.Select(h => h.isStepping()));

        // The hoof lands where its goal was when the step began, 1.32 behind its start.
        Play.Frames(30);
        // Hoof 0 started at z 0.6, and 0.6 - 1.32 = -0.72, the middle of the allowed range.
        Assert.InRange(hooves[0].transform.position.z, -0.74f, -0.70f);
    }

    [Fact]
    public void NewHoovesManagerTrotsInPairsThatLaunchEachOther()
    {
        List<NewHoofRigCtrl> hooves = null;
        Play.Load(() =>
        {
            (List<NewHoofRigCtrl> made, Transform body) = Rig<NewHoofRigCtrl>();
            hooves = made;
            Transform root = Make("Root", Vector3.zero).transform;
            Host.Fill(Make("Manager", Vector3.zero).AddComponent<NewHoovesManager>(), new { Hooves = made, Goals = Goals, body = body, root = root });
        });
        Play.Frames(27);
        // After 27 frames hooves 0 and 2, the pair on the x -0.3 side, are stepping together.
        Assert.Equal(new[] { true, false, true, false }, hooves.Select(h => h.stepping));
        Play.Frames(30);
        // Thirty frames later some odd-index hoof (1 or 3) is in the first half of its step, which
        // shows the second pair has been launched.
        Assert.Contains(hooves, h => h.stepping && h.lerp < 0.5f && hooves.IndexOf(h) % 2 == 1);
        Assert.True(GameObject.Find("Root").transform.localPosition.y >= 0);
    }

    [Fact]
    public void RigTestMovesByTheStickAndTheModelsFollow()
    {
        Play.Load(() =>
        {
            Transform lyra = Make("Lyra", Vector3.zero).transform;
            Transform cam = Make("Camera", Vector3.zero).transform;
            Host.Fill(Make("Rig", Vector3.zero).AddComponent<RigTest>(), new { Lyra = lyra, cam = cam });
            Transform model = Make("Model", new Vector3(5, 0, 0)).transform;
            Host.Fill(Make("ModelTarget", Vector3.zero).AddComponent<ModelCtrl>(), new { PonyModel = model });
        });
        // The stick is held forward for 10 frames and then released for 15. The rig ends near z 4,
        // Lyra stays on it, and the model placed at x 5 is drawn back to its target at the origin.
        Host.SetAxis("Vertical", 1);
        Play.Frames(10);
        Host.SetAxis("Vertical", 0);
        Play.Frames(15);
        Assert.InRange(GameObject.Find("Rig").transform.position.z, 3.9f, 4.1f);
        Assert.InRange(Vector3.Distance(GameObject.Find("Lyra").transform.position, GameObject.Find("Rig").transform.position), 0, 0.01f);
        Assert.InRange(GameObject.Find("Model").transform.position.x, 0, 0.1f);
    }

    [Fact]
    public void NavTestFollowsAtTwoSpeedsAndStopsNearby()
    {
        NavMeshAgent agent = null;
        Play.Load(() =>
        {
            Ground();
            Transform rarity = Make("Rarity", new Vector3(0, 0, 10)).transform;
            GameObject follower = Make("Follower", Vector3.zero);
            agent = follower.AddComponent<NavMeshAgent>();
            Host.Fill(follower.AddComponent<NavTest>(), new { Rarity = rarity, hoovesManager = GameScene.Legs(follower, "Follower") });
        });
        Play.Frames(1);
        // Rarity starts 10 units ahead, so the agent begins at the higher speed of 3 and drops to
        // 1.5 once it has closed in.
        Assert.Equal(3, agent.speed);
        Play.Frames(70);
        Assert.Equal(1.5f, agent.speed);
        Play.Frames(150);
        // The agent stops near z 7, about 3 units short of Rarity at z 10.
        Assert.InRange(agent.transform.position.z, 6.9f, 7.1f);
    }
}
