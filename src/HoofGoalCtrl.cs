/*
 * Keeps a goal marker on the ground beneath a point fixed in its parent's space, set 1.5 units
 * above the marker's start. Each frame a ray from that point finds ground within 2 units and the
 * marker sits 0.2 above the hit. SetWalkOffset toggles a point 0.5 back in local z.
 */
using UnityEngine;

public class HoofGoalCtrl : MonoBehaviour {

    Transform HoovesGoalParent;
    Vector3 Offset;
    Vector3 WalkOffset, TrotOffset;


    void Start() {
        HoovesGoalParent = transform.parent;
        Offset = HoovesGoalParent.InverseTransformPoint(transform.position + Vector3.up * 1.5f);
        WalkOffset = TrotOffset = Offset;
        WalkOffset.z -= 0.5f;
    }

    void Update() {
        Vector3 GlobalGoal = HoovesGoalParent.TransformPoint(Offset);
        RaycastHit hitInfo;

        if (Physics.Raycast(GlobalGoal, Vector3.down, out hitInfo, 2)){
            transform.position = hitInfo.point + Vector3.up * .2f;
        }
        else{
            Debug.DrawLine(GlobalGoal, GlobalGoal + Vector3.down * 2, Color.green);
        }
    }

    public void SetWalkOffset(bool enable = true) {
        Offset = enable ? WalkOffset: TrotOffset;
    }
}
