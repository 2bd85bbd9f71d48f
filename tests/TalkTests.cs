/*
 * Dialogue is exercised by loading the full scene or a built side character, placing Lyra beside
 * an actor with StandBy, pressing Submit, and reading what the InteractBox, SpeechBalloon and Hint
 * elements show. A null from Play.Shown means the element is hidden. SideCharacter builds an actor
 * whose speeches sit in a SpeechesEN child, one Speech per name with two phrases each, the second
 * marked as the player's. Several tests also read PlayerPrefs to see what a conversation stored.
 */
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Talking to characters: Actor, Speech, the balloon, and the side characters.
/// </summary>
public class TalkTests
{
    private static GameObject Lyra => GameObject.Find("Lyra");

    /// <summary>
    /// Lyra is first sent far away for a frame and only then placed one unit to the actor's right,
    /// so arriving there registers as a fresh entry even if she was already standing inside the
    /// actor's trigger.
    /// </summary>
    private static void StandBy(string actor)
    {
        Lyra.transform.position = new Vector3(100, 0, 100);
        Play.Frames(1);
        Lyra.transform.position = GameObject.Find(actor).transform.position + Vector3.right;
        Play.Frames(1);
    }

    /// <summary>
    /// A side character with a trigger around her and speeches of the given names, each of two
    /// phrases.
    /// </summary>
    private static T SideCharacter<T>(string name, Vector3 position, params string[] speeches) where T : Actor, new()
    {
        GameObject actor = new GameObject(name);
        actor.transform.position = position;
        // Layer 2 is Unity's built-in Ignore Raycast layer. The 4-unit trigger box reaches 2 units
        // from the centre, so StandBy's one-unit offset lands inside it.
        actor.layer = 2;
        BoxCollider box = actor.AddComponent<BoxCollider>();
        box.size = new Vector3(4, 4, 4);
        box.isTrigger = true;
        GameObject folder = new GameObject("SpeechesEN");
        folder.transform.SetParent(actor.transform, false);
        foreach (string speech in speeches)
        {
            GameObject child = new GameObject(speech);
            child.transform.SetParent(folder.transform, false);
            Host.Fill(child.AddComponent<Speech>(), new
            {
                Phrases = new object[] { new { Text = speech + " 1" }, new { Text = speech + " 2", Player = true } }
            });
        }
        // The actor component is added last, after the speeches it is built with already exist.
        return actor.AddComponent<T>();
    }

    [Fact]
    public void TalkingToSweetieShowsThePromptThePhraseAndEndsWithItsHint()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        StandBy("SweetieBelle");
        // Standing beside Sweetie Belle shows the prompt before any press.
        Assert.Equal("Talk", Play.Shown("InteractBox"));

        Play.Press("Submit");
        Assert.Null(Play.Shown("InteractBox"));
        Assert.Equal("[MoveBarrel]", Play.Shown("SpeechBalloon"));

        Play.Press("Submit");
        Assert.Null(Play.Shown("SpeechBalloon"));
        // The second press finishes the only phrase, closes the balloon and leaves the speech's
        // hint on screen.
        Assert.Equal("To grab an object, look at it and hold LMB or RT", Play.Shown("Hint"));

        // The 1 s cooldown keeps the next press from starting again.
        Play.Press("Submit");
        Assert.Null(Play.Shown("SpeechBalloon"));
        // Fifty frames are enough to outlast the cooldown, so the next press starts the
        // conversation again.
        Play.Frames(50);
        Play.Press("Submit");
        Assert.Equal("[MoveBarrel]", Play.Shown("SpeechBalloon"));
    }

    [Fact]
    public void RussianPromptAndSpeechesFollowTheLanguage()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        // The language is switched after the first frame, and one more frame runs before Lyra
        // arrives, so the prompt and the speech are picked in Russian.
        PlayerPrefs.SetInt("Language", 1);
        Play.Frames(1);
        StandBy("SweetieBelle");
        Assert.Equal("Говорить", Play.Shown("InteractBox"));
        Play.Press("Submit");
        Assert.Equal("RU [MoveBarrel]", Play.Shown("SpeechBalloon"));
    }

    [Fact]
    public void SideCharactersAskUntilTheirAnimalIsSafeThenThank()
    {
        Play.Load(() =>
        {
            GameScene.Build();
            SideCharacter<NPCCatLady>("CatLady", new Vector3(40, 0, 40), "SaveCat", "Thanks");
            BoxCollider cat = new GameObject("Cat").AddComponent<BoxCollider>();
            // The animals start outside the actors' triggers. Their safe spots are one unit from
            // the Cat Lady and on the kennel trigger that watches the dog.
            cat.transform.position = new Vector3(60, 0, 60);
            ActorDogPal pal = SideCharacter<ActorDogPal>("DogPal", new Vector3(-40, 0, 40), "SaveDog", "Thanks");
            GameObject dog = new GameObject("Dog");
            dog.AddComponent<BoxCollider>();
            dog.transform.position = new Vector3(-60, 0, 60);
            GameObject kennel = new GameObject("Kennel");
            kennel.AddComponent<BoxCollider>().isTrigger = true;
            kennel.transform.position = new Vector3(-45, 0, 45);
            TriggerCheck check = kennel.AddComponent<TriggerCheck>();
            // The kennel's TriggerCheck watches the dog, and the same check is handed to the dog
            // pal as its trigger.
            Host.Fill(check, new { ObjectToTrigger = dog });
            Host.Fill(pal, new { trigger = check });
        });
        Play.Frames(1);
        foreach ((string actor, string animal, string ask, Vector3 safe) in new[]
        {
            ("CatLady", "Cat", "SaveCat", new Vector3(41, 0, 40)),
            ("DogPal", "Dog", "SaveDog", new Vector3(-45, 0, 45))
        })
        {
            StandBy(actor);
            Play.Press("Submit");
            Assert.Equal(ask + " 1", Play.Shown("SpeechBalloon"));
            // Neither the starting press nor the later presses restart it: each shows the next phrase.
            Play.Press("Submit");
            Assert.Equal(ask + " 2", Play.Shown("SpeechBalloon"));
            Play.Press("Submit");
            Assert.Null(Play.Shown("SpeechBalloon"));

            // Moving the animal to its safe spot and waiting 50 frames lets the next talk pick the
            // Thanks speech.
            GameObject.Find(animal).transform.position = safe;
            Play.Frames(50);
            Play.Press("Submit");
            Assert.Equal("Thanks 1", Play.Shown("SpeechBalloon"));
            Play.Press("Submit");
            // Two more presses run through both Thanks phrases, so the next actor starts from a
            // closed balloon.
            Play.Press("Submit");
        }
    }

    [Fact]
    public void AnEndThatStartsAnotherSpeechShowsItAtOnce()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        SweetieBelle sweetie = Object.FindFirstObjectByType<SweetieBelle>();
        // Starting the conversation directly needs no prompt or press, and one frame later the
        // LastWords speech is showing.
        sweetie.SetQuest("LastWords", true);
        sweetie.StartConversation();
        Play.Frames(1);
        Assert.Equal("[LastWords]", Play.Shown("SpeechBalloon"));
        Play.Press("Submit");
        // Ending LastWords starts End within the same press, and the conversation leaves 2 in the
        // Last preference.
        Assert.Equal("[End]", Play.Shown("SpeechBalloon"));
        Assert.Equal(2, PlayerPrefs.GetInt("Last"));
    }

    [Fact]
    public void TriggerCheckWatchesOnlyItsObject()
    {
        Play.Load(GameScene.Build);
        Play.Frames(1);
        TriggerCheck barrelTrigger = Play.Find<TriggerCheck>("BarrelTrigger");
        // BarrelTrigger reports triggered right after loading.
        Assert.True(barrelTrigger.GetIsTriggered());
        GameObject.Find("Barrel (1)").transform.position = new Vector3(0, 0.5f, 20);
        Lyra.transform.position = barrelTrigger.transform.position;
        Play.Frames(1);
        // With the barrel moved away and Lyra standing in the trigger, it reports untriggered,
        // because Lyra's collider is not the object it watches. The MoveBarrel preference still
        // reads 1 afterwards.
        Assert.False(barrelTrigger.Trigged);
        Assert.Equal(1, PlayerPrefs.GetInt("MoveBarrel"));
    }
}
