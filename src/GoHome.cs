/*
 * Drives the closing quests with two PlayerPrefs stage keys, "GoHome" and "Last", both reset to -1
 * in Start. Each frame, CheckTriggers moves the stages forward when triggers fire. CheckQuests
 * then updates Sweetie's quest and, while GoHome is 0, hides a building and changes the levitation
 * distance.
 */
using UnityEngine;

public class GoHome : MainGameManager
{
    [SerializeField]
    private LevitationCtrl levitationCtrl;
    protected override void Start()
    {
        base.Start();

        PlayerPrefs.SetInt("GoHome", -1);
        PlayerPrefs.SetInt("Last", -1);
    }

    void Update()
    {
        CheckTriggers();
        CheckQuests();
    }

    private void CheckTriggers()
    {
        if (PlayerPrefs.GetInt("GoHome") == 0 && Triggers["GoHomeTrigger"].Trigged)
        {
            PlayerPrefs.SetInt("GoHome", 1);
        }

        // This check comes before the BallTrigger check. If both triggers report in one frame,
        // Last goes from -1 to 0 to 1 within the same call.
        if (PlayerPrefs.GetInt("Last") == -1 && Triggers["LastTrigger"].Trigged)
        {
            PlayerPrefs.SetInt("Last", 0);
        }

        if (PlayerPrefs.GetInt("Last") == 0 && Triggers["BallTrigger"].Trigged)
        {
            PlayerPrefs.SetInt("Last", 1);

            // Showing the Present object, setting the last quest and starting the conversation all
            // happen once, because Last leaves 0 here.
            Goals["Present"].gameObject.SetActive(true);

            Sweetie.SetQuest("LastWords", true);
            Sweetie.StartConversation();

        }


    }

    private void CheckQuests()
    {
        switch (PlayerPrefs.GetInt("GoHome"))
        {
            case 0:
                Sweetie.SetQuest("GoHome", Triggers["GoHomeTrigger"].transform.position);

                // The activeSelf test makes SetActive(false) run only on the first frame of this
                // stage.
                if (Goals["TallHouse2 (3)"].gameObject.activeSelf) Goals["TallHouse2 (3)"].gameObject.SetActive(false);

                // This call repeats every frame while GoHome is 0.
                levitationCtrl.SetNewDistance(30f);

                break;
            case 1:
                Sweetie.SetQuest("WhereDoors", Triggers["GoHomeTrigger"].transform.position);
                break;
            case 2:
                Sweetie.SetQuest("NoDoors", true);
                break;
            case 3:
                Sweetie.SetQuest("WhatThat", Triggers["LastTrigger"].transform.position);
                break;
            case -1:
                break;
        }

        switch (PlayerPrefs.GetInt("Last"))
        {
            case -1:
                break;
            case 0:
                Sweetie.SetQuest("StrangeTip", Triggers["LastTrigger"].transform.position, Goals["Sphere"].position);
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }
}
