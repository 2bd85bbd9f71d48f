/*
 * Runs a barrel quest and then a hat quest, using PlayerPrefs integers as stage markers: -1 not
 * started, 0 active, 1 done. Start resets all three keys, and Update runs CheckTriggers before
 * CheckQuests each frame. State changes made by the trigger checks are therefore shown by the
 * quest switch in the same frame. The GoToHat check sets GiveHat to 0, which hands the player from
 * one hat stage to the next.
 */
using UnityEngine;

public class FirstMeet : MainGameManager
{

    protected override void Start()
    {
        base.Start();

        PlayerPrefs.SetInt("MoveBarrel", -1);
        PlayerPrefs.SetInt("GoToHat", -1);
        PlayerPrefs.SetInt("GiveHat", -1);
        PlayerPrefs.Save();
    }

    void Update()
    {
        CheckTriggers();
        CheckQuests();
    }

    private void CheckTriggers()
    {
        // The "< 1" test matches both -1 and 0. The stage finishes when BarrelTrigger reports not
        // triggered. Setting the key to 1 first stops this block from running again on later
        // frames.
        if (PlayerPrefs.GetInt("MoveBarrel") < 1 && !Triggers["BarrelTrigger"].GetIsTriggered())
        {
            PlayerPrefs.SetInt("MoveBarrel", 1);
            Sweetie.SetQuest("ThxForBarrel", true);
            Sweetie.HideHint();
        }

        if (PlayerPrefs.GetInt("GoToHat") == 0 && Triggers["HatQuestTrigger"].GetIsTriggered())
        {
            // Both keys change in one frame, so in the same Update CheckQuests skips the GoToHat
            // case and shows the GiveHat quest.
            PlayerPrefs.SetInt("GoToHat", 1);
            Sweetie.SetQuest("GiveHat", Triggers["HatQuestTrigger"].transform.position, Goals["SweetieHat"].position);
            PlayerPrefs.SetInt("GiveHat", 0);
        }

        if (PlayerPrefs.GetInt("GiveHat") == 0 && Triggers["HatTrigger"].GetIsTriggered())
        {
            PlayerPrefs.SetInt("GiveHat", 1);
            Sweetie.HideHint();
            Sweetie.SetQuest("ThxForHat", true);
            Sweetie.SetHat(Goals["HatPosition"], Goals["PinkTressPosition"]);
        }
    }

    private void CheckQuests()
    {
        // SetQuest is called again every frame while a stage matches, not once per change. Stages
        // -1 and 0 show the same barrel quest.
        switch (PlayerPrefs.GetInt("MoveBarrel"))
        {
            case -1:
                Sweetie.SetQuest("MoveBarrel", Triggers["BarrelTrigger"].transform.position, Goals["Barrel (1)"].transform.position);
                break;
            case 0:
                Sweetie.SetQuest("MoveBarrel", Triggers["BarrelTrigger"].transform.position, Goals["Barrel (1)"].transform.position);
                break;
            case 1:

                break;
        }

        switch (PlayerPrefs.GetInt("GoToHat"))
        {
            case 0:
                Sweetie.SetQuest("GoToHat", Triggers["HatQuestTrigger"].transform.position, Goals["SweetieHat"].position);
                break;
            case -1:
                break;
            case 1:

                break;
        }

        switch (PlayerPrefs.GetInt("GiveHat"))
        {
            case -1:
                break;
            case 0:
                Sweetie.SetQuest("GiveHat", Triggers["HatQuestTrigger"].transform.position, Goals["SweetieHat"].position);
                break;
            case 1:
                break;
        }
    }
}
