/*
 * Chooses the cat lady's speech from whether an object named "Cat" is inside her trigger: asking
 * for it to be saved while absent, thanking while present.
 */
using UnityEngine;

public class NPCCatLady : Actor
{
    private bool CatSaved;

    protected override void SelectSpeech()
    {
        if (!CatSaved)
        {
            ShowSpeech("SaveCat");
        }
        else
        {
            ShowSpeech("Thanks");
        }

    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if(other.gameObject.name == "Cat")
        {
            CatSaved = true;
        }
    }
    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        // Leaving resets the flag, so the thanks last only while the cat stays inside.
        if (other.gameObject.name == "Cat")
        {
            CatSaved = false;
        }
    }
}
