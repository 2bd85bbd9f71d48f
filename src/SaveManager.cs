/*
 * Runs the barrel and hat quests from PlayerPrefs stage keys, using the same stage logic as
 * FirstMeet. It also saves the positions of every SaveObjectPosition in the scene on request.
 * Start fills its lookup tables from serialized key/value arrays, finds Sweetie and the saved
 * objects, and resets the quest keys. Update then runs the trigger checks before the quest switch
 * each frame. On quit, every PlayerPrefs key is deleted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Unity does not serialize Dictionary, so the pairs are stored as arrays and converted in
    /// Start.
    /// </summary>
    [SerializeField] private TriggerDictionary TriggersDict;
    [SerializeField] private TransformDictionary GoalsDict;

    private Dictionary<string, TriggerCheck> Triggers;
    private Dictionary<string, Transform> Goals;

    [System.Serializable]
    private class TriggerItem
    {
        public string Key;
        public TriggerCheck Value;
    }

    [System.Serializable]
    private class TransformItem
    {
        public string Key;
        public Transform Value;
    }

    [System.Serializable]
    private class TriggerDictionary
    {
        [SerializeField]
        private TriggerItem[] items;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key or a null key, so every Key in the array must
        /// be distinct and set.
        /// </summary>
        public Dictionary<string, TriggerCheck> ToDictionary()
        {
            Dictionary<string, TriggerCheck> dict = new Dictionary<string, TriggerCheck>();
            foreach (var item in items)
                dict.Add(item.Key, item.Value);
            return dict;
        }
    }

    [System.Serializable]
    private class TransformDictionary
    {
        [SerializeField]
        private TransformItem[] items;

        public Dictionary<string, Transform> ToDictionary()
        {
            Dictionary<string, Transform> dict = new Dictionary<string, Transform>();
            foreach (var item in items)
                dict.Add(item.Key, item.Value);
            return dict;
        }
    }

    private SaveObjectPosition[] allObjects;

    private SweetieBelle Sweetie;

    // Start is called before the first frame update
    void Start()
    {
        // The list is taken once in Start, so saved objects created later are not included in
        // SaveAll.
        allObjects = FindObjectsOfType<SaveObjectPosition>();
        Sweetie = FindFirstObjectByType<SweetieBelle>();

        // Triggers and Goals are null until Start runs. Update depends on them being filled.
        Triggers = TriggersDict.ToDictionary();
        Goals = GoalsDict.ToDictionary();


        PlayerPrefs.SetInt("MoveBarrel", -1);
        PlayerPrefs.SetInt("GoToHat", -1);
        PlayerPrefs.SetInt("GiveHat", -1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each object writes its own position and rotation and flushes PlayerPrefs to disk.
    /// </summary>
    public void SaveAll()
    {
        foreach(SaveObjectPosition obj in allObjects)
        {
            obj.SaveAll();
        }
    }

    // Update is called once per frame
    void Update()
    {
        CheckTriggers();
        CheckQuests();

    }

    private void CheckTriggers()
    {
        if (PlayerPrefs.GetInt("MoveBarrel") < 1 && !Triggers["BarrelTrigger"].GetIsTriggered())
        {
            PlayerPrefs.SetInt("MoveBarrel", 1);
            Sweetie.SetQuest("ThxForBarrel", true);
        }

        if (PlayerPrefs.GetInt("GoToHat") == 0 && Triggers["HatQuestTrigger"].GetIsTriggered())
        {
            PlayerPrefs.SetInt("GoToHat", 1);
            Sweetie.SetQuest("GiveHat", Triggers["HatQuestTrigger"].transform.position, Goals["SweetieHat"].position);
            PlayerPrefs.SetInt("GiveHat", 0);
        }

        // The hat completes on the "SweetieHat" trigger here, while FirstMeet uses "HatTrigger".
        if (PlayerPrefs.GetInt("GiveHat") == 0 && Triggers["SweetieHat"].GetIsTriggered())
        {
            PlayerPrefs.SetInt("GiveHat", 1);
            Sweetie.SetQuest("ThxForHat", true);
            Sweetie.SetHat(Goals["HatPosition"], Goals["PinkTressPosition"]);
        }


    }

    private void CheckQuests()
    {
        switch (PlayerPrefs.GetInt("MoveBarrel"))
        {
            case -1:
                // Here the barrel quest passes only the trigger position, without a goal point.
                Sweetie.SetQuest("MoveBarrel", Triggers["BarrelTrigger"].transform.position);
                break;
            case 0:
                Sweetie.SetQuest("MoveBarrel", Triggers["BarrelTrigger"].transform.position);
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

    private void OnApplicationQuit()
    {
        // This clears every key, including positions written by SaveObjectPosition, so nothing
        // from SaveAll is left after quitting.
        PlayerPrefs.DeleteAll();
    }
}
