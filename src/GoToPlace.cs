/*
 * Runs the ditch and gate quests with three PlayerPrefs stage keys, reset to -1 in Start. Each
 * frame, CheckTriggers moves the keys forward, and CheckQuests shows the matching quest. Reaching
 * the ditch moves GoToPlace to 2 and opens TresspassDitch. Crossing the trespass trigger enables
 * the Latch pickup and starts a conversation.
 */
using UnityEngine;

public class GoToPlace : MainGameManager
{

    protected override void Start()
    {
        base.Start();


        PlayerPrefs.SetInt("GoToPlace", -1);
        PlayerPrefs.SetInt("TresspassDitch", -1);

        PlayerPrefs.SetInt("AllowLatch", -1);
    }

    void Update()
    {
        CheckTriggers();
        CheckQuests();
    }

    private void CheckTriggers()
    {
        // GoToPlace jumps to 2, which has no case in CheckQuests, so its quest text stops. The "<
        // 2" test makes this block run only once.
        if (Triggers["DitchTrigger"].Trigged && PlayerPrefs.GetInt("GoToPlace") < 2)
        {
            PlayerPrefs.SetInt("GoToPlace", 2);
            PlayerPrefs.SetInt("TresspassDitch", 0);
        }

        if (Triggers["TresspassTrigger"].Trigged && PlayerPrefs.GetInt("AllowLatch") < 1)
        {
            PlayerPrefs.SetInt("AllowLatch", 1);

            Goals["Latch"].GetComponent<PickableObject>().enabled = true;

            Sweetie.SetQuest("CantGo", Triggers["DitchTrigger"].transform.position, Goals["DitchPoint"].position);

            Sweetie.HideHint();
            Sweetie.StartConversation();
        }

        // The "< 1" test matches -1 as well as 0. The stage completes whenever GateTrigger is not
        // Trigged, whether or not the ditch stage was opened.
        if (!Triggers["GateTrigger"].Trigged && PlayerPrefs.GetInt("TresspassDitch") < 1)
        {
            PlayerPrefs.SetInt("TresspassDitch", 1);
            Sweetie.SetQuest("ThxForGate", true);
        }

    }

    private void CheckQuests()
    {
        switch (PlayerPrefs.GetInt("GoToPlace"))
        {
            case 0:
                Sweetie.SetQuest("GoToPlace", true);
                break;
            case 1:
                Sweetie.SetQuest("GoGoToPlace", Triggers["DitchTrigger"].transform.position, Goals["DitchPoint"].position);
                break;
            case -1:
                break;
        }

        switch (PlayerPrefs.GetInt("TresspassDitch"))
        {
            case -1:
                break;
            case 0:
                Sweetie.SetQuest("TresspassDitch", Triggers["DitchTrigger"].transform.position, Goals["DitchPoint"].position);
                // This SetQuest comes after the TresspassDitch quest in the same frame. Once the
                // latch is allowed, CantGo is the quest that stays set.
                if (PlayerPrefs.GetInt("AllowLatch") == 1)
                {
                    Sweetie.SetQuest("CantGo", Triggers["DitchTrigger"].transform.position, Goals["DitchPoint"].position);
                }
                break;
            case 1:
                break;
        }
    }
}
