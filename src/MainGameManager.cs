/*
 * On start, gathers every SaveObjectPosition in the scene, finds the first SweetieBelle, and turns
 * the inspector-filled trigger and goal arrays into name-keyed dictionaries for subclasses.
 * SaveAll forwards to each gathered saver, and quitting the application wipes all PlayerPrefs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainGameManager : MonoBehaviour
{
    [SerializeField] private TriggerDictionary TriggersDict;
    [SerializeField] private TransformDictionary GoalsDict;

    protected Dictionary<string,TriggerCheck> Triggers;
    protected Dictionary<string,Transform> Goals;

    private SaveObjectPosition[] allObjects;

    protected SweetieBelle Sweetie;
    protected virtual void Start()
    {
        //About Save
        allObjects = FindObjectsOfType<SaveObjectPosition>( );

        //Find Sweetie to Manage
        Sweetie = FindFirstObjectByType<SweetieBelle>( );

        // Keys come from each object's name, so two entries whose objects share a name make
        // Dictionary.Add throw and stop Start here.
        Triggers = TriggersDict.ToDictionary();
        Goals = GoalsDict.ToDictionary();

    }

    public void SaveAll() {
        foreach(SaveObjectPosition SaveObject in allObjects) {
            SaveObject.SaveAll();
        }
    }

    private void OnApplicationQuit() {
        // Deletes every PlayerPrefs key on quit, not only keys this class wrote.
        PlayerPrefs.DeleteAll( );
    }

    [System.Serializable]
    private class TriggerItem
    {
        /// <summary>
        /// Unity does not serialize this private field, so it stays empty until SetKey fills it at
        /// runtime.
        /// </summary>
        string key;

        public string Key => key;
        public TriggerCheck Value;

        public void SetKey() => key = Value.name;
    }

    [System.Serializable]
    private class TransformItem
    {
        string key;

        public string Key => key;
        public Transform Value;

        public void SetKey() => key = Value.name;
    }

    [System.Serializable]
    private class TriggerDictionary
    {
        [SerializeField] private TriggerItem[] items;

        public Dictionary<string, TriggerCheck> ToDictionary()
        {
            Dictionary<string, TriggerCheck> dict = new Dictionary<string, TriggerCheck>();

            foreach(var item in items)
            {
                // The key must be set before Add reads it; an item with no Value assigned throws
                // here when its name is read.
                item.SetKey();
                dict.Add(item.Key, item.Value);
            }

            return dict;
        }
    }

    [System.Serializable]
    private class TransformDictionary
    {
        [SerializeField] private TransformItem[] items;

        public Dictionary<string, Transform> ToDictionary()
        {
            Dictionary<string, Transform> dict = new Dictionary<string, Transform>();

            foreach (var item in items)
            {
                item.SetKey();
                dict.Add(item.Key, item.Value);
            }

            return dict;
        }
    }
}
