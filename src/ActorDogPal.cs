/*
 * Chooses the dog actor's speech: "Thanks" once the assigned trigger reports triggered, otherwise
 * "SaveDog".
 */
using CustomSpeechBalloon;
using UnityEngine;

public class ActorDogPal : Actor
{
    [SerializeField] private TriggerCheck trigger;

    protected override void SelectSpeech()
    {
        if(trigger.GetIsTriggered())
        {
            ShowSpeech("Thanks");
        }
        else
        {
            ShowSpeech("SaveDog");
        }
    }
}
