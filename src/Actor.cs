/*
 * Gives an NPC a talk prompt and a conversation flow. Entering its trigger shows a shared
 * interaction box, and pressing Submit locks the player and the actor and lets a subclass pick a
 * speech. EndOfInteraction unlocks both and starts a one-second cooldown. Speeches are the Speech
 * children of a SpeechesEN or SpeechesRU child, chosen from the Language PlayerPref and reloaded
 * in Update when that pref changes. Subclasses plug in through ActorStart, ActorUpdate,
 * SelectSpeech, LockActor and MakeAction.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Actor : MonoBehaviour
{
    /// <summary>
    /// Shared by every Actor and set only by the first Awake that finds it null.
    /// </summary>
    private static PlayerCtrl Player;
    private static GameObject InteractionBox;
    private List<Speech> speeches = new List<Speech>();
    /// <summary>
    /// Cooldown clock where -1 means idle. EndOfInteraction sets it to 0 and Update counts up to 1
    /// second, so Submit is ignored for a second after a conversation ends.
    /// </summary>
    private float Timer = -1;
    private Transform CameraPivotPoint;
    protected bool isLock = false;
    private bool isNear = false;
    private bool isConversation = false;
    private bool isEn = true;

    private void Awake()
    {
        if (Player == null)
        {
            Player = FindFirstObjectByType<PlayerCtrl>();
        }
    }

    private void Start()
    {
        CameraPivotPoint = FindFirstObjectByType<CameraPivotCtrl>().transform;
        if (InteractionBox == null)
        {
            InteractionBox = FindFirstObjectByType<Canvas>().transform.Find("InteractBox").gameObject;
        }
        Transform SpeechSource;
        // Only value 0 picks English here; any other value picks the Russian set.
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            SpeechSource = transform.Find("SpeechesEN");
        }
        else
        {
            SpeechSource = transform.Find("SpeechesRU");
            isEn = false;
        }
        
        if (SpeechSource != null)
        {
            SpeechSource.GetComponentsInChildren<Speech>(speeches);
        }
        ActorStart();
    }

    protected virtual void ActorStart()
    { }

    private void Update()
    {
        // Reloads only on the exact values 0 and 1, and isEn tracks which set is loaded so the
        // lookup runs once per switch.
        if (PlayerPrefs.GetInt("Language") == 0 && !isEn)
        {
            Transform SpeechSource = transform.Find("SpeechesEN");
            if (SpeechSource != null)
            {
                SpeechSource.GetComponentsInChildren(speeches);
            }
            isEn = true;
        }
        if (PlayerPrefs.GetInt("Language") == 1 && isEn)
        {
            Transform SpeechSource = transform.Find("SpeechesRU");
            if (SpeechSource != null)
            {
                SpeechSource.GetComponentsInChildren(speeches);
            }
            isEn = false;
        }
        if (isConversation)
        {
            // The target scale works out to (1, 0.5, 0.5); lerping by deltaTime * 2 each frame
            // eases toward it instead of snapping.
            CameraPivotPoint.localScale = Vector3.Lerp(CameraPivotPoint.localScale, Vector3.one + Vector3.back * 0.5f + Vector3.down * 0.5f, Time.deltaTime * 2f);
        }
        else
        {
            CameraPivotPoint.localScale = Vector3.Lerp(CameraPivotPoint.localScale, Vector3.one, Time.deltaTime * 2f);
        }
        if (Timer != -1f)
        {
            Timer += Time.deltaTime;
            if (Timer >= 1f)
            {
                Timer = -1f;
            }
        }
        // Needs the player inside the trigger, the actor unlocked and the cooldown idle.
        if (isNear && !isLock && Input.GetButtonDown("Submit") && Timer == -1f) 
        {
            StartConversation();
        }
        ActorUpdate();
    }

    public void StartConversation()
    {
        isConversation = true;
        InteractionBox.SetActive(false);
        Player.LockPlayer();
        LockActor();
        SelectSpeech();
    }

    protected virtual void ActorUpdate()
    {
        
    }

    protected virtual void SelectSpeech()
    { }

    protected virtual void LockActor(bool locking = true)
    {
    }

    /// <summary>
    /// Starts the first speech whose GameObject name matches; if nothing matches, nothing happens.
    /// </summary>
    protected void ShowSpeech(string name)
    {
        foreach (Speech speech in speeches)
        {
            if (speech.name == name)
            {
                speech.StartConversation();
                break;
            }
        }
    }

    public virtual void EndOfInteraction(string name)
    {
        Player.LockPlayer(false);
        LockActor(false);
        Timer = 0;
        isConversation = false;
    }
    public virtual void MakeAction(string action)
    { }
    public virtual void MakeAction(FaceCtrl.Expression expression, string action = "", bool additionalFlag = true)
    { }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            isNear = true;
            InteractionBox.SetActive(true);
            if (PlayerPrefs.GetInt("Language") == 0)
            {
                InteractionBox.GetComponentInChildren<TMP_Text>().text = "Talk";
            }
            else
            {
                InteractionBox.GetComponentInChildren<TMP_Text>().text = "Говорить";
            }
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            isNear = false;
            InteractionBox.SetActive(false);
        }
    }


}
