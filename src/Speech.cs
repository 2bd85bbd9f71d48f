using CustomSpeechBalloon;
using UnityEngine;

/// <summary>
/// One conversation, a child of an actor's SpeechesEN or SpeechesRU. Its GameObject name is the
/// name that ShowSpeech looks for. Phrases show one at a time, the next on each Submit press.
/// </summary>
public class Speech : MonoBehaviour
{
    [System.Serializable]
    private class Phrase
    {
        /// <summary>
        /// Said by the player instead of the actor.
        /// </summary>
        public bool Player;
        public string Text;
        public FaceCtrl.Expression Expression;
        public string Action = "";
        /// <summary>
        /// Passed to the actor's MakeAction; false keeps the sound already playing.
        /// </summary>
        public bool Sound = true;
    }

    [SerializeField] private Phrase[] Phrases;

    /// <summary>
    /// Shared by every speech and looked up only once; a scene reload looks them up again.
    /// </summary>
    private static SpeechBalloon Balloon;
    private static PlayerCtrl Player;
    private Actor actor;
    private int index = -1;
    /// <summary>
    /// The frame the speech started in, so that the Submit press that started it does not also
    /// skip its first phrase.
    /// </summary>
    private int startFrame = -1;

    private void Start()
    {
        actor = GetComponentInParent<Actor>();
    }

    /// <summary>
    /// Shows the first phrase. A call while the speech runs changes nothing.
    /// </summary>
    public void StartConversation()
    {
        if (index != -1)
        {
            return;
        }
        if (Balloon == null)
        {
            Balloon = FindFirstObjectByType<Canvas>().transform.Find("SpeechBalloon").GetComponent<SpeechBalloon>();
        }
        if (Player == null)
        {
            Player = FindFirstObjectByType<PlayerCtrl>();
        }
        startFrame = Time.frameCount;
        index = 0;
        ShowPhrase();
    }

    private void Update()
    {
        if (index != -1 && Time.frameCount != startFrame && Input.GetButtonDown("Submit"))
        {
            index++;
            ShowPhrase();
        }
    }

    /// <summary>
    /// After the last phrase the balloon hides and the actor hears the end, which may start
    /// another speech at once.
    /// </summary>
    private void ShowPhrase()
    {
        if (index >= Phrases.Length)
        {
            index = -1;
            Balloon.Hide();
            actor.EndOfInteraction(name);
            return;
        }
        Phrase phrase = Phrases[index];
        Balloon.Show(phrase.Text);
        if (phrase.Player)
        {
            Player.MakeAction(phrase.Expression, phrase.Action);
        }
        else
        {
            actor.MakeAction(phrase.Expression, phrase.Action, phrase.Sound);
        }
    }
}
