/*
 * Counts flags pinned to poles in a single PlayerPrefs integer, "FlagMess", and shows a dialogue
 * line for each value. Start resets it to -1. Each frame, CheckTriggers may raise the counter, and
 * CheckQuests then picks Sweetie's line for the current value. Reaching the first pole sets the
 * value to 1. From 2 upward, each pinned flag adds one.
 */
using UnityEngine;

public class FlagMess : MainGameManager
{
    protected override void Start()
    {
        base.Start();

        PlayerPrefs.SetInt("FlagMess", -1);

    }

    void Update()
    {
        CheckTriggers();
        CheckQuests();
    }

    private void CheckTriggers()
    {
        // Pinning only runs from stage 2 on. There are seven triggers, so pinning all of them from
        // 2 gives 2 + 7 = 9, which is the ThxForFlag case.
        if (PlayerPrefs.GetInt("FlagMess") >= 2)
        {
            if (Triggers["FlagTrigger"].Trigged) PinFlagToPole("FlagTrigger");
            if (Triggers["FlagTrigger (1)"].Trigged) PinFlagToPole("FlagTrigger (1)");
            if (Triggers["FlagTrigger (2)"].Trigged) PinFlagToPole("FlagTrigger (2)");
            if (Triggers["FlagTrigger (3)"].Trigged) PinFlagToPole("FlagTrigger (3)");
            if (Triggers["FlagTrigger (4)"].Trigged) PinFlagToPole("FlagTrigger (4)");
            if (Triggers["FlagTrigger (5)"].Trigged) PinFlagToPole("FlagTrigger (5)");
            if (Triggers["FlagTrigger (6)"].Trigged) PinFlagToPole("FlagTrigger (6)");
        }

        // The "< 1" guard keeps this from pulling a later stage back down to 1.
        if (Triggers["FirstPoleTrigger"].Trigged && PlayerPrefs.GetInt("FlagMess") < 1) PlayerPrefs.SetInt("FlagMess", 1);


    }

    private void CheckQuests()
    {
        switch (PlayerPrefs.GetInt("FlagMess"))
        {
            case 0:
                Sweetie.SetQuest("FirstPole", Triggers["FirstPoleTrigger"].transform.position, Triggers["FlagTrigger"].transform.position);
                Sweetie.MakeAction(FaceCtrl.Expression.Sad);
                break;
            case 1:
                Sweetie.SetQuest("HelpFlags", true);
                break;
            case 2:
                Sweetie.SetQuest("HelpFlagsSo", true);
                Sweetie.MakeAction(FaceCtrl.Expression.Calm);
                break;
            case 3:
                Sweetie.SetQuest("WhyFlags", true);
                break;
            case 4:
                Sweetie.SetQuest("ILoveFlags", true);
                break;
            case 5:
                Sweetie.SetQuest("FlagVibe", true);
                Sweetie.HideHint();
                break;
            case 6:
                Sweetie.SetQuest("FlagVibe2", true);
                break;
            case 7:
                Sweetie.SetQuest("FlagVibe3", true);
                break;
            case 8:
                Sweetie.SetQuest("LastFlag", true);
                break;
            case 9:
                Sweetie.SetQuest("ThxForFlag", true);
                break;
        }
    }

    /// <summary>
    /// Snaps the object held by a trigger onto that trigger. It strips the object's pickup parts
    /// and adds one to the flag counter.
    /// </summary>
    private void PinFlagToPole(string TriggerName)
    {
        GameObject pickable = Triggers[TriggerName].GetObjectToTrigger();
        // The "Untagged" tag marks a flag that is already pinned (set at the end of this method).
        // A trigger that still reports Trigged each frame therefore does not pin it again or count
        // it twice.
        if (pickable.tag == "Untagged") return;

        // Parenting to the trigger and then zeroing the local position and rotation puts the flag
        // exactly on the trigger's transform.
        pickable.transform.SetParent(Triggers[TriggerName].transform);
        pickable.transform.localPosition = Vector3.zero;
        pickable.transform.localRotation = Quaternion.identity;

        // The object is released while its PickableObject component still exists, before that
        // component is destroyed below.
        pickable.transform.GetComponent<PickableObject>().ReleaseObject(true);

        // Each of these children must exist. If one is missing, Find returns null and
        // ".gameObject" throws.
        Destroy(pickable.transform.Find("Selection").gameObject);
        Destroy(pickable.transform.Find("Selected").gameObject);
        Destroy(pickable.transform.Find("Picked").gameObject);
        Destroy(pickable.transform.Find("Adopted").gameObject);
        Destroy(pickable.transform.Find("Ripple").gameObject);

        // With the PickableObject, Rigidbody and MeshCollider removed, the flag stays fixed to the
        // pole. Destroy takes effect at the end of the frame.
        Destroy(pickable.transform.GetComponent<PickableObject>());
        Destroy(pickable.transform.GetComponent<Rigidbody>());
        Destroy(pickable.transform.GetComponent<MeshCollider>());


        pickable.transform.tag = "Untagged";

        int flagCount = PlayerPrefs.GetInt("FlagMess");
        PlayerPrefs.SetInt("FlagMess", flagCount + 1);
    }
}
