/*
 * Drives a companion character built on Actor. Each frame she either follows Lyra with a
 * NavMeshAgent, walking or running by distance bands, or heads to a quest goal, while easing a
 * head-look target toward Lyra or a point of interest. SetQuest chooses between those modes and
 * names the active quest whose speech SelectSpeech shows. Dialogue callbacks change her face, play
 * sighs from an inspector-built clip table, show control hints in the saved language, write
 * progress values to PlayerPrefs, and finally fade the screen and reload the first scene.
 * LockActor halts movement during conversations, and SetQuest ignores calls while locked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class SweetieBelle : Actor
{
    //Intro
    [SerializeField]
    private Image ActorBox;
    [SerializeField]
    private Image image;
    /// <summary>
    /// Once fadein is set, alpha rises from 0 and drives the black overlay in ActorUpdate.
    /// </summary>
    private bool fadein;
    private float alpha;
    //

    [SerializeField]
    private Transform Lyra;
    //for follow Distance
    [SerializeField]
    private float maxDistance = 3f;

    [SerializeField]
    private HoovesManager hoovesManager;
    [SerializeField]
    private Transform HeadTarget;

    private AudioSource Sound;
    [SerializeField]
    private SweetieSoundsDictionary soundsDictionary;

    //Sounds
    [System.Serializable]
    private class ClipDictionary
    {
        //adds this object to inspecor
        public SweetieSounds Key;
        public AudioClip Value;
    }
    [System.Serializable]
    // C# isn't inspector serialazable
    private class SweetieSoundsDictionary
    {
        [SerializeField]
        private ClipDictionary[] items;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each SweetieSounds value may appear only
        /// once in the inspector array. A sound missing from the array makes the matching Clips
        /// lookup in MakeAction throw when that case is reached.
        /// </summary>
        public Dictionary<SweetieSounds, AudioClip> ToDictionary()
        {
            Dictionary<SweetieSounds, AudioClip> dict = new Dictionary<SweetieSounds, AudioClip>();
            foreach(ClipDictionary item in items)
                dict.Add(item.Key, item.Value);
            return dict;
        }
    }
    [System.Serializable]
    public enum SweetieSounds
    {
        SadSigh,
        JoySigh,
        Excite,
        IntenseExcite,
        UnpleasantSigh,
        Question,
        Hey,
        Sorrow,
        Grouchy,
        Giggle
    }
    private Dictionary<SweetieSounds, AudioClip> Clips;
    //
    //For Hat quest
    [SerializeField]
    private Transform Hat;
    [SerializeField]
    private Transform PinkTress;
    [SerializeField]
    private Transform PurpleTress;

    private bool FollowLyra;
    [SerializeField]
    private bool LookAtTarget;

    [SerializeField]
    private string ActiveQuest;
    
    //its for head looking from front
    private Vector3 FrontTargerOffset;
    private NavMeshAgent agent;
    //If she should follow lyra or go to the goal
    private Vector3 MainGoal;
    /// <summary>
    /// HeadGoal is the world point the head target eases toward while LookAtTarget is set.
    /// </summary>
    private Vector3 HeadGoal;
    private FaceCtrl Face;
    private GameObject HintBox;

    protected override void ActorStart()
    {
        //reference to face component
        Face = GetComponent<FaceCtrl>();
        //reference to navmesh
        agent = GetComponent<NavMeshAgent>();
        //reference to front target
        FrontTargerOffset = HeadTarget.localPosition;
        //reference to hint box
        HintBox = GameObject.Find("Hint");
        // GameObject.Find only returns active objects, so the Hint object must be active when the
        // scene starts. The reference is cached because Find could not locate it once it is
        // hidden.
        HintBox.SetActive(false);
        //Music
        Sound = GetComponent<AudioSource>();
        Clips = soundsDictionary.ToDictionary();
    }
    protected override void ActorUpdate()
    {
        if (fadein)
        {
            // Dividing by 5 makes the overlay reach full opacity after about five seconds.
            alpha += Time.deltaTime / 5;
            alpha = Mathf.Clamp01(alpha);
            image.color = new Color(0, 0, 0, alpha);
        }
        if (!isLock)
        {
            if (FollowLyra)
            {
                float distance = Vector3.Distance(transform.position, Lyra.position);
                // With maxDistance 3: at 4 units she walks at 1.5, at 7 units she runs at 3, and
                // under 3 she stops in place and looks at Lyra's HeadPoint. Each speed change is
                // passed to hoovesManager.CheckSpeed.
                if (distance >= maxDistance && distance < maxDistance * 2)
                {
                    agent.SetDestination(Lyra.position);
                    agent.speed=1.5f;
                    hoovesManager.CheckSpeed(agent.speed);
                }
                else if (distance >= maxDistance * 2)
                {
                    agent.speed = 3;
                    hoovesManager.CheckSpeed(agent.speed);
                    agent.SetDestination(Lyra.position);
                }
                if (distance < maxDistance)
                {
                    // Setting the destination to her own position stops her without touching
                    // isStopped, which LockActor controls.
                    agent.SetDestination(transform.position);
                    //head looking
                    LookAtTarget = true;
                    HeadGoal = Lyra.Find("HeadPoint").position;
                }
                else LookAtTarget = false;
            }
            else
            {
                // The destination itself was set by SetQuest, and only speed and head look vary
                // here. With maxDistance 3, beyond 6 units she runs looking ahead, between 3 and 6
                // she walks looking at HeadGoal, and closer than that she only looks.
                if (Vector3.Distance(transform.position, MainGoal) > maxDistance * 2)
                {
                    agent.speed = 3;
                    LookAtTarget = false;
                    hoovesManager.CheckSpeed(agent.speed);
                }
                else if (Vector3.Distance(transform.position, MainGoal) > maxDistance)
                {
                    LookAtTarget = true;
                    agent.speed = 1.5f;
                    hoovesManager.CheckSpeed(agent.speed);
                }
                else LookAtTarget = true;
            }
        }

        // Lerp with Time.deltaTime as the factor moves the head target a frame-rate-scaled
        // fraction of the remaining gap each frame, giving a smooth ease. The forward case uses
        // local position so the rest point travels with her body.
        if (LookAtTarget)
        {
            //Look At Target back
            HeadTarget.position = Vector3.Lerp(HeadTarget.position, HeadGoal, Time.deltaTime);
        }
        else
        {
            //Look Forward
            HeadTarget.localPosition = Vector3.Lerp(HeadTarget.localPosition, FrontTargerOffset, Time.deltaTime);
        }
    }

    public void SetHat(Transform hatpos, Transform pinkpos)
    {
        // The hat is parented to hatpos with a zero local pose so it sits on that anchor.
        // PurpleTress is hidden by zero scale rather than deactivated.
        Hat.transform.parent = hatpos;
        Hat.localPosition = Vector3.zero;
        Hat.localRotation = Quaternion.identity;
        PinkTress.position = pinkpos.position;
        PinkTress.rotation = pinkpos.rotation;
        PurpleTress.localScale = Vector3.zero;
        // Releasing with true tells the player's LevitationCtrl to drop the hat before its pick
        // components are removed.
        Hat.GetComponent<PickableObject>().ReleaseObject(true);
        //destroy script and components
        Destroy(Hat.Find("Selection").gameObject);
        // These names match the children PickableObject creates with the clone suffix stripped.
        // Removing them, the rigidbody, the collider and the Pickable tag leaves a plain attached
        // prop.
        Destroy(Hat.Find("Selected").gameObject);
        Destroy(Hat.Find("Picked").gameObject);
        Destroy(Hat.Find("Adopted").gameObject);
        Destroy(Hat.Find("Ripple").gameObject);
        Destroy(Hat.GetComponent<PickableObject>());
        Destroy(Hat.GetComponent<Rigidbody>());
        Destroy(Hat.GetComponent<MeshCollider>());
        Hat.tag = "Untagged";
    }
    //If Sw should stay and wait the hoof
    public void SetQuest(string quest, Vector3 goal, Vector3 headgoal)
    {
      if(!isLock)
      {
        ActiveQuest = quest;
        MainGoal = goal;
        //HeadTarget goal
        HeadGoal = headgoal;

        FollowLyra = false;
        // The destination is issued only when it changes, so repeated calls with the same goal do
        // not restart pathing.
        if (agent.destination != goal)
        {
            agent.SetDestination(MainGoal);
        }
      }
    }
    //If Sw should stay and wait the hoof
    public void SetQuest(string quest, Vector3 goal)
    {
      // Same as the three-argument overload, except the head looks at the goal itself.
      if(!isLock)
      {
        ActiveQuest = quest;
        MainGoal = goal;
        //HeadTarget goal
        HeadGoal = goal;

        FollowLyra = false;
        if (agent.destination != goal)
        {
            agent.SetDestination(MainGoal);
        }
      }
    }
    //Other case
    public void SetQuest(string quest, bool followLyra = true)
    {
      if(!isLock)
      {
        ActiveQuest = quest;
        // The agent's destination is left as it is; ActorUpdate starts steering toward Lyra on the
        // next frame. HeadGoal is a snapshot of Lyra's HeadPoint taken at this moment.
        FollowLyra = followLyra;
        //HeadTarget goal
        HeadGoal = Lyra.Find("HeadPoint").position;
      }
    }
    protected override void SelectSpeech()
    {
        // The speech shown depends only on ActiveQuest, so SetQuest must name the quest before a
        // conversation starts.
        ShowSpeech(ActiveQuest);
    }

    public override void MakeAction(string action)
    {

    }

    public override void MakeAction(FaceCtrl.Expression expression, string action="", bool additionalFlag = true)
    {
        // The face always changes. When additionalFlag is false a sound is already playing, so the
        // method returns before choosing a new clip.
        Face.ChangeFace(expression, additionalFlag);
        //If sound is already in process - exit
        if (!additionalFlag) return;

        switch (expression)
        {
            case (FaceCtrl.Expression.Sad): {
                    Sound.clip = Clips[SweetieSounds.SadSigh];
                    Sound.Play();
                    break;
                }
            case (FaceCtrl.Expression.Beam): {
                    Sound.clip = Clips[SweetieSounds.JoySigh];
                    Sound.Play();
                    break;
                }
        }

        // The action switch runs after the expression switch and can replace its clip. For
        // example, Sad with action "Excite" starts SadSigh and then immediately restarts with
        // Excite. An empty or unknown action leaves the expression sound alone.
        switch (action)
        {
            case ("Glad"): {
                    Sound.clip = Clips[SweetieSounds.JoySigh];
                    Sound.Play();
                    break;
                }
            case ("Excite"): {
                    Sound.clip = Clips[SweetieSounds.Excite];
                    Sound.Play();
                    break;
                }
            case ("IntenseExcite"): {
                    Sound.clip = Clips[SweetieSounds.IntenseExcite];
                    Sound.Play();
                    break;
                }
            case ("UnpleasantSigh"): {
                    Sound.clip = Clips[SweetieSounds.UnpleasantSigh];
                    Sound.Play();
                    break;
                }
            case ("Question"): {
                    Sound.clip = Clips[SweetieSounds.Question];
                    Sound.Play();
                    break;
                }
            case ("Hey"): {
                    Sound.clip = Clips[SweetieSounds.Hey];
                    Sound.Play();
                    break;
                }
            case ("Sorrow"): {
                    Sound.clip = Clips[SweetieSounds.Sorrow];
                    Sound.Play();
                    break;
                }
            case ("Grouchy"): {
                    Sound.clip = Clips[SweetieSounds.Grouchy];
                    Sound.Play();
                    break;
                }
            case ("Giggle"): {
                    Sound.clip = Clips[SweetieSounds.Giggle];
                    Sound.Play();
                    break;
                }
            case ("End"): {
                    // This only starts the fade; ActorUpdate darkens the image from then on.
                    fadein = true;
                    break;
                }
        }
        
    }
    //overrided blocing func
    protected override void LockActor(bool locking=true)
    {
        isLock = locking;
        // isStopped pauses the agent without clearing its path, so on unlock she resumes toward
        // the same destination.
        agent.isStopped = locking;
        //looking back while talking
        if (locking)
        {
            // Passing speed 0 lets the hoof effects stop, and her head then turns toward Lyra for
            // the talk.
            hoovesManager.CheckSpeed(0f);
            HeadGoal = Lyra.Find("HeadPoint").position;
            LookAtTarget = true;
        }
        else
        {
            // Unlocking resets the face to Calm and the head to forward, though ActorUpdate may
            // set LookAtTarget again on the next frame.
            Face.ChangeFace(FaceCtrl.Expression.Calm, true);
            LookAtTarget = false;
        }
        
    }

    public void GiveHint(string hint)
    {
        HintBox.SetActive(true);
        // The text goes to the first TMP_Text found under the hint box.
        HintBox.GetComponentInChildren<TMP_Text>().text = hint;
    }

    public void HideHint()
    {
        HintBox.SetActive(false);
    }
    //for end of quest
    public override void EndOfInteraction(string name)
    {
        // Base handling runs first, then the follow-up for the given interaction name.
        base.EndOfInteraction(name);
        switch (name)
        {
            case ("MoveBarrel"): {
                    // Language 0 is English, matching PauseMenu.SetEng; any other value picks the
                    // Russian text.
                    if(PlayerPrefs.GetInt("Language")==0)GiveHint("To grab an object, look at it and hold LMB or RT");
                    else GiveHint("Чтобы схватить предмет, посмотрите в его сторону и зажмите ЛКМ или RT");
                    break;
                }
            case ("ThxForBarrel"): {
                    // Quest progress is stored as integer values under named keys, with no
                    // explicit Save call here.
                    PlayerPrefs.SetInt("GoToHat", 0);
                    break;
                }
            case ("GiveHat"): {
                    if(PlayerPrefs.GetInt("Language")==0)GiveHint("To change your position without moving the object, hold RMB or LT. You can also see pickable objects in selection mode");
                    else GiveHint("Чтобы изменить своё положение не двигая взятый предмет, удерживайте ПКМ или LT, также в этом режиме видно предметы, которые можно взять");
                    break;
                }
            case ("ThxForHat"): {
                    PlayerPrefs.SetInt("GoToPlace", 0);
                    break;
                }
            case ("GoToPlace"): {
                    PlayerPrefs.SetInt("GoToPlace", 1);
                    break;
                }
            case ("TresspassDitch"): {
                    if(PlayerPrefs.GetInt("Language")==0)GiveHint("Manipulate objects by pushing them against the environment. Also, you can use Q, E, Mouse wheel or D-pad to rotate and change the distance");
                    else GiveHint("Манипулируйте предметами, уперая их в окружение, также можно использовать Q, E, Колёсико мыши или D-pad для вращения и дистанцирования");
                    break;
                }
            case ("ThxForGate"): {
                    PlayerPrefs.SetInt("FlagMess", 0);
                    break;
                }
            case ("HelpFlags"): {
                    PlayerPrefs.SetInt("FlagMess", 2);
                    if (PlayerPrefs.GetInt("Language") == 0)GiveHint("To hold multiple objects, while in selection mode (RMB or LT) press the grab object (LMB or RT). You've got to hold either of those buttons");
                    else GiveHint("Чтобы держать несколько предметов, в режиме выделения (ПКМ или LT) жмите взять предмет (ЛКМ или RT), нужно удерживать хотя бы одну их этих кнопок");
                    break;
                }
            case ("ThxForFlag"): {
                    PlayerPrefs.SetInt("FlagMess", 10);
                    PlayerPrefs.SetInt("GoHome", 0);
                    break;
                }
            case ("WhereDoors"): {
                    PlayerPrefs.SetInt("GoHome", 2);
                    break;
                }
            case ("NoDoors"): {
                    PlayerPrefs.SetInt("GoHome", 3);
                    break;
                }
            case ("LastWords"): {
                    PlayerPrefs.SetInt("Last", 2);
                    // Switching the active quest to End before StartConversation makes
                    // SelectSpeech pick the End speech, provided isLock does not make SetQuest
                    // ignore the call.
                    SetQuest("End", true);
                    ActorBox.color = new Color(0.2718939f, 0.6851661f, 0.8867924f, 0.6509804f);
                    StartConversation();
                    break;
                }
            case ("End"): {
                // Loads build index 0 once the End interaction finishes.
                SceneManager.LoadScene(0);
                    break;
                }
            }
        }
    }
