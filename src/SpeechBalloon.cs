using TMPro;
using UnityEngine;

namespace CustomSpeechBalloon
{
    /// <summary>
    /// The balloon on the Canvas that shows the phrase being said. It is shown and hidden with
    /// SetActive, like the prompt in InteractBox, and writes into its child text.
    /// </summary>
    public class SpeechBalloon : MonoBehaviour
    {
        public void Show(string text)
        {
            gameObject.SetActive(true);
            GetComponentInChildren<TMP_Text>().text = text;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
