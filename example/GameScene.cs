using System;
using System.Collections.Generic;
using System.Linq;
using CustomSpeechBalloon;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the game's one scene in code, wired as the scripts expect. Boxes stand
/// for shapes and blank objects for art.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Every speech that the chapter managers and SweetieBelle.EndOfInteraction name.
    /// </summary>
    public static readonly string[] Quests =
    {
        "MoveBarrel", "ThxForBarrel", "GoToHat", "GiveHat", "ThxForHat",
        "GoToPlace", "GoGoToPlace", "TresspassDitch", "CantGo", "ThxForGate",
        "FirstPole", "HelpFlags", "HelpFlagsSo", "WhyFlags", "ILoveFlags", "FlagVibe", "FlagVibe2", "FlagVibe3", "LastFlag", "ThxForFlag",
        "GoHome", "WhereDoors", "NoDoors", "WhatThat", "StrangeTip", "LastWords", "End"
    };

    private const int IgnoreRaycast = 2;

    public static void Build()
    {
        AddPrefabs();
        GameObject ground = Make("Ground", null, new Vector3(0, -0.5f, 0));
        Box(ground, new Vector3(400, 1, 400));

        // The player.
        GameObject lyra = Make("Lyra", null, Vector3.zero, IgnoreRaycast);
        lyra.tag = "Player";
        Box(lyra, new Vector3(1, 2, 2)).center = new Vector3(0, 1, 0);
        Rigidbody body = lyra.AddComponent<Rigidbody>();
        body.mass = 10;
        body.drag = 3;
        lyra.AddComponent<AudioSource>();
        lyra.AddComponent<SaveObjectPosition>();
        Transform front = Make("FrontPoint", lyra.transform, new Vector3(0, 1, 0.8f)).transform;
        Transform back = Make("BackPoint", lyra.transform, new Vector3(0, 1, -0.8f)).transform;
        Transform head = Make("HeadTarget", lyra.transform, new Vector3(0, 2, 1)).transform;
        Make("HeadPoint", lyra.transform, new Vector3(0, 2, 0.9f));
        GameObject horn = Make("Horn", lyra.transform, new Vector3(0, 2.4f, 1));
        horn.SetActive(false);

        // The camera pivot with the camera tagged MainCamera.
        GameObject pivot = Make("CameraPivot", null, Vector3.zero);
        GameObject cam = Make("Main Camera", pivot.transform, new Vector3(0, 0, -5));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<UniversalAdditionalCameraData>();
        Make("NoPostCam", cam.transform, Vector3.zero).AddComponent<Camera>().enabled = false;
        Host.Fill(pivot.AddComponent<CameraPivotCtrl>(), new { Target = lyra.transform });

        Make("CustomInput", null, Vector3.zero).AddComponent<CustomInput>();

        // The Canvas.
        GameObject canvas = Make("Canvas", null, Vector3.zero);
        canvas.AddComponent<Canvas>();
        GameObject interactBox = Make("InteractBox", canvas.transform, Vector3.zero);
        Text("Text", interactBox);
        interactBox.SetActive(false);
        Text("Text", Make("Hint", canvas.transform, Vector3.zero));
        GameObject balloon = Make("SpeechBalloon", canvas.transform, Vector3.zero);
        Image actorBox = balloon.AddComponent<Image>();
        balloon.AddComponent<SpeechBalloon>();
        Text("Text", balloon);
        balloon.SetActive(false);
        Image fade = Make("Fade", canvas.transform, Vector3.zero).AddComponent<Image>();
        fade.color = new Color(0, 0, 0, 0);
        GameObject pause = Make("Pause", canvas.transform, Vector3.zero);
        GameObject pauseUI = Make("PauseUI", pause.transform, Vector3.zero);
        Host.Fill(pause.AddComponent<PauseMenu>(), new
        {
            PauseUI = pauseUI,
            SensitivityText = Text("Sensitivity", pauseUI),
            ExitText = Text("Exit", pauseUI)
        });
        pauseUI.SetActive(false);

        // The companion, with the hat that chapter 1 brings to her trigger.
        GameObject sweetie = Make("SweetieBelle", null, new Vector3(3, 0, 0), IgnoreRaycast);
        Box(sweetie, new Vector3(6, 3, 6), true).center = new Vector3(0, 1.5f, 0);
        sweetie.AddComponent<NavMeshAgent>();
        sweetie.AddComponent<AudioSource>();
        Face(sweetie);
        Transform headTarget = Make("HeadTarget", sweetie.transform, new Vector3(0, 1.5f, 0.8f)).transform;
        Transform facePoint = Make("FacePoint", sweetie.transform, new Vector3(0, 1.5f, 0.9f)).transform;
        Transform hatPosition = Make("HatPosition", sweetie.transform, new Vector3(0, 2, 0.6f)).transform;
        Transform pinkPosition = Make("PinkTressPosition", sweetie.transform, new Vector3(0.2f, 1.6f, 0.6f)).transform;
        Transform pinkTress = Make("PinkTress", sweetie.transform, new Vector3(0.2f, 1.8f, 0.5f)).transform;
        Transform purpleTress = Make("PurpleTress", sweetie.transform, new Vector3(-0.2f, 1.8f, 0.5f)).transform;
        GameObject hat = Pickable("SweetieHat", new Vector3(-10, 0.25f, 13), new Vector3(0.5f, 0.5f, 0.5f), false);
        TriggerCheck hatTrigger = Trigger("HatTrigger", sweetie.transform, new Vector3(0, 1, 0), new Vector3(2, 2, 2), hat);
        Speeches(sweetie, "SpeechesEN", "");
        Speeches(sweetie, "SpeechesRU", "RU ");

        // Chapter 1: the barrel, and the trigger by the hat.
        GameObject barrel = Pickable("Barrel (1)", new Vector3(0, 0.5f, 8), new Vector3(1, 1, 1), false);
        barrel.AddComponent<SaveObjectPosition>();
        TriggerCheck barrelTrigger = Trigger("BarrelTrigger", null, new Vector3(0, 0.5f, 8), new Vector3(2, 2, 2), barrel);
        TriggerCheck hatQuestTrigger = Trigger("HatQuestTrigger", null, new Vector3(-10, 1, 10), new Vector3(4, 4, 4), lyra);

        // Chapter 2: the ditch, the trespass and the latch on the gate.
        TriggerCheck ditchTrigger = Trigger("DitchTrigger", null, new Vector3(20, 1, 0), new Vector3(4, 4, 4), lyra);
        Transform ditchPoint = Make("DitchPoint", null, new Vector3(22, 0, 0)).transform;
        TriggerCheck tresspassTrigger = Trigger("TresspassTrigger", null, new Vector3(26, 1, 0), new Vector3(2, 4, 6), lyra);
        Box(Make("Gate", null, new Vector3(24, 0.5f, 5)), new Vector3(0.5f, 1, 2));
        GameObject latch = Pickable("Latch", new Vector3(24, 1.25f, 5), new Vector3(0.5f, 0.5f, 0.5f), false);
        latch.GetComponent<PickableObject>().enabled = false;
        TriggerCheck gateTrigger = Trigger("GateTrigger", null, new Vector3(24, 1.25f, 5), new Vector3(1, 1, 1), latch);

        // Chapter 3: seven flags lying about and seven poles.
        TriggerCheck firstPoleTrigger = Trigger("FirstPoleTrigger", null, new Vector3(0, 1, -20), new Vector3(4, 4, 4), lyra);
        var flagTriggers = new List<TriggerCheck>();
        for (int i = 0; i < 7; i++)
        {
            string suffix = i == 0 ? "" : $" ({i})";
            float x = -6 + 2 * i;
            Box(Make("Pole" + suffix, null, new Vector3(x, 1, -25)), new Vector3(0.2f, 2, 0.2f));
            GameObject flag = Pickable("Flag" + suffix, new Vector3(x, 0.25f, -18), new Vector3(0.5f, 0.5f, 0.1f), true);
            flag.AddComponent<PoleFlag>();
            flagTriggers.Add(Trigger("FlagTrigger" + suffix, null, new Vector3(x, 2.5f, -25), new Vector3(1, 1, 1), flag));
        }

        // Chapter 4: home, the last trigger, the ball and the present.
        TriggerCheck goHomeTrigger = Trigger("GoHomeTrigger", null, new Vector3(-20, 1, -20), new Vector3(6, 4, 6), lyra);
        GameObject house = Make("TallHouse2 (3)", null, new Vector3(-20, 3, -27));
        Box(house, new Vector3(6, 6, 4));
        TriggerCheck lastTrigger = Trigger("LastTrigger", null, new Vector3(-30, 1, -20), new Vector3(4, 4, 4), lyra);
        GameObject ball = Pickable("Sphere", new Vector3(-32, 0.25f, -20), new Vector3(0.5f, 0.5f, 0.5f), false);
        TriggerCheck ballTrigger = Trigger("BallTrigger", null, new Vector3(-30, 1, -25), new Vector3(2, 2, 2), ball);
        GameObject present = Make("Present", null, new Vector3(-30, 0.5f, -26));
        Box(present, new Vector3(1, 1, 1));
        present.SetActive(false);

        // The player's parts that refer to the companion and the camera; the jump's force suits
        // the body's mass of 10.
        Host.Fill(lyra.AddComponent<PlayerCtrl>(), new
        {
            FrontPoint = front, BackPoint = back, HeadTarget = head, SweetieFacePoint = facePoint,
            hoovesManager = Legs(lyra, "Lyra"), jumpForce = 2500f
        });
        Face(lyra);
        LevitationCtrl levitation = lyra.AddComponent<LevitationCtrl>();
        Host.Fill(levitation, new { Horn = horn });

        Host.Fill(sweetie.AddComponent<SweetieBelle>(), new
        {
            ActorBox = actorBox, image = fade, Lyra = lyra.transform, hoovesManager = Legs(sweetie, "Sweetie"),
            HeadTarget = headTarget, Hat = hat.transform, PinkTress = pinkTress, PurpleTress = purpleTress,
            soundsDictionary = new
            {
                items = Enum.GetValues<SweetieBelle.SweetieSounds>().Select(key => new { Key = key, Value = new AudioClip() }).ToArray()
            }
        });

        // The four chapter managers, together.
        Manager<FirstMeet>(new[] { barrelTrigger, hatQuestTrigger, hatTrigger }, barrel.transform, hat.transform, hatPosition, pinkPosition);
        Manager<GoToPlace>(new[] { ditchTrigger, tresspassTrigger, gateTrigger }, latch.transform, ditchPoint);
        Manager<FlagMess>(flagTriggers.Append(firstPoleTrigger).ToArray());
        Host.Fill(Manager<GoHome>(new[] { goHomeTrigger, lastTrigger, ballTrigger }, ball.transform, house.transform, present.transform),
            new { levitationCtrl = levitation });
    }

    /// <summary>
    /// The five highlight prefabs that PickableObject loads, blank.
    /// </summary>
    private static void AddPrefabs()
    {
        foreach (string name in new[] { "Selection", "Selected", "Picked", "Adopted", "Ripple" })
        {
            GameObject prefab = new GameObject(name);
            prefab.AddComponent<MeshFilter>();
            if (name == "Adopted")
            {
                Make("Glow", prefab.transform, Vector3.zero).AddComponent<MeshFilter>();
            }
            Host.AddResource(name, prefab);
        }
    }

    private static GameObject Make(string name, Transform parent, Vector3 localPosition, int layer = 0)
    {
        GameObject made = new GameObject(name);
        made.layer = layer;
        made.transform.SetParent(parent, false);
        made.transform.localPosition = localPosition;
        return made;
    }

    private static BoxCollider Box(GameObject target, Vector3 size, bool trigger = false)
    {
        BoxCollider box = target.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    private static TMP_Text Text(string name, GameObject parent)
    {
        return Make(name, parent.transform, Vector3.zero).AddComponent<TMP_Text>();
    }

    private static TriggerCheck Trigger(string name, Transform parent, Vector3 position, Vector3 size, GameObject watched)
    {
        GameObject made = Make(name, parent, position, IgnoreRaycast);
        Box(made, size, true);
        TriggerCheck check = made.AddComponent<TriggerCheck>();
        Host.Fill(check, new { ObjectToTrigger = watched });
        return check;
    }

    /// <summary>
    /// A box that the horn can lift: mesh, mesh collider, rigid body and PickableObject.
    /// </summary>
    private static GameObject Pickable(string name, Vector3 position, Vector3 size, bool kinematic)
    {
        GameObject made = Make(name, null, position);
        Vector3 h = size / 2;
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { -1, 1 }.SelectMany(x => new[] { -1, 1 }.SelectMany(y => new[] { -1, 1 }.Select(z => new Vector3(x * h.x, y * h.y, z * h.z)))).ToArray();
        made.AddComponent<MeshFilter>().mesh = mesh;
        made.AddComponent<MeshCollider>().sharedMesh = mesh;
        made.AddComponent<Rigidbody>().isKinematic = kinematic;
        made.AddComponent<PickableObject>();
        return made;
    }

    private static void Face(GameObject target)
    {
        Host.Fill(target.AddComponent<FaceCtrl>(), new { FaceMat = new Material(), MouthMat = new Material() });
    }

    /// <summary>
    /// Four hooves that step to four goals carried by the owner; 0 and 1 are the back legs.
    /// </summary>
    public static HoovesManager Legs(GameObject owner, string prefix)
    {
        Transform body = Make("Body", owner.transform, Vector3.zero).transform;
        var hooves = new List<HoofCtrl>();
        var goals = new List<Transform>();
        Vector3[] spots = { new Vector3(-0.3f, 0.2f, -0.6f), new Vector3(0.3f, 0.2f, -0.6f), new Vector3(-0.3f, 0.2f, 0.6f), new Vector3(0.3f, 0.2f, 0.6f) };
        for (int i = 0; i < 4; i++)
        {
            GameObject goal = Make($"HoofGoal{i}", owner.transform, spots[i]);
            goal.AddComponent<HoofGoalCtrl>();
            goals.Add(goal.transform);
            hooves.Add(Make($"{prefix} Hoof{i}", null, goal.transform.position).AddComponent<HoofCtrl>());
        }
        HoovesManager manager = owner.AddComponent<HoovesManager>();
        Host.Fill(manager, new { Hooves = hooves, Goals = goals, Body = body });
        return manager;
    }

    /// <summary>
    /// A Speech for every quest, each with one placeholder phrase; End carries the End action.
    /// </summary>
    private static void Speeches(GameObject actor, string folder, string prefix)
    {
        GameObject holder = Make(folder, actor.transform, Vector3.zero);
        foreach (string quest in Quests)
        {
            Host.Fill(Make(quest, holder.transform, Vector3.zero).AddComponent<Speech>(), new
            {
                Phrases = new[] { new { Text = $"{prefix}[{quest}]", Expression = FaceCtrl.Expression.Calm, Action = quest == "End" ? "End" : "" } }
            });
        }
    }

    private static T Manager<T>(TriggerCheck[] triggers, params Transform[] goals) where T : MainGameManager, new()
    {
        T manager = Make(typeof(T).Name, null, Vector3.zero).AddComponent<T>();
        Host.Fill(manager, new
        {
            TriggersDict = new { items = triggers.Select(t => new { Value = t }).ToArray() },
            GoalsDict = new { items = goals.Select(g => new { Value = g }).ToArray() }
        });
        return manager;
    }
}
