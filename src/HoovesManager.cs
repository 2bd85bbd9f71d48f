/*
 * Coordinates four hooves, 0 and 1 at the back and 2 and 3 at the front, each chasing the goal
 * transform at the same index, and eases Body back to rest or bounces it. CheckSpeed chooses the
 * gait, and each switch pushes that gait's step speed, height and slowdown to every hoof once.
 * Walking moves one back hoof at a time and launches its front partner partway through. It also
 * steps any leg whose goal drifts too far or turns too much. Trotting alternates the diagonal
 * pairs 0 with 3 and 1 with 2, starting the next pair before the current one lands.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoovesManager : MonoBehaviour{
    enum HorseGait{Walk, Trot}

    [SerializeField]
    private List<HoofCtrl> Hooves;
    [SerializeField]
    private List<Transform> Goals;
    [SerializeField]
    private Transform Body;

    [SerializeField]
    private float WalkMaxSpeed = 3;
    [SerializeField]
    private float BackLegStepDistance = 1.5f;
    [SerializeField]
    private float FrontLegStepDistance = 1.3f;

    [SerializeField]
    private float WalkSpeed = 2;
    [SerializeField]
    private float WalkHeight = 0.5f;
    [SerializeField]
    private float WalkSlowdown = 0.5f;

    [SerializeField]
    private float TrotSpeed = 3;
    [SerializeField]
    private float TrotHeight = 1;
    [SerializeField]
    private float TrotSlowdown = 0.75f;
    [SerializeField]
    private float TrotHop = .5f;

    /// <summary>
    /// Gait starts as Walk, the enum's first value, and the hooves keep their own step parameters
    /// until a trot has started and then ended.
    /// </summary>
    private HorseGait Gait;


    void Update(){
        switch (Gait){
            case HorseGait.Walk:
                // The factor is hoof 0's progress, so once hoof 0 is planted (lerp 1) the body
                // snaps to zero, clearing any trot hop.
                Body.localPosition = Vector3.Lerp(Body.localPosition, Vector3.zero, Hooves[0].lerp);
                WalkCicle();
                break;
            case HorseGait.Trot:
                TrotCicle();
                break;
   
        }
    }

    public void CheckSpeed(float speed){
        // A speed equal to WalkMaxSpeed already trots, so 3 with the default limit calls
        // TrotStart.
        if (speed >= WalkMaxSpeed)
            TrotStart();   
        else
            TrotEnd();
    }

    private void TrotStart(){
        if (Gait == HorseGait.Trot) 
            return;

        foreach (var hoof in Hooves)
            hoof.ChangeParameters(TrotSpeed, TrotHeight, TrotSlowdown);

        Gait = HorseGait.Trot;
    }

    private void TrotEnd(){
        if (Gait == HorseGait.Walk) 
            return;

        foreach (var hoof in Hooves)
            hoof.ChangeParameters(WalkSpeed, WalkHeight, WalkSlowdown);

        Gait= HorseGait.Walk;
    }

    private void TrotCicle(){
        // With both back hooves planted, the pair whose back hoof lies farther from its goal
        // steps; a tie goes to hooves 1 and 2.
        if(Hooves[0].lerp == 1 && Hooves[1].lerp == 1){
            float dist1 = Vector3.Distance(Hooves[0].transform.position, Goals[0].position);
            float dist2 = Vector3.Distance(Hooves[1].transform.position, Goals[1].position);

            if (dist1 > dist2){
                Hooves[0].SetNewPosition(Goals[0]);
                Hooves[3].SetNewPosition(Goals[3]);
            }
            else{
                Hooves[1].SetNewPosition(Goals[1]);
                Hooves[2].SetNewPosition(Goals[2]);
            }
        }

        // At 0.7 of one pair's step the other pair is launched; SetNewPosition ignores hooves that
        // are already moving.
        if (Hooves[0].lerp >= 0.7f && Hooves[0].lerp < 1){
            Hooves[1].SetNewPosition(Goals[1]);
            Hooves[2].SetNewPosition(Goals[2]);
        }

        if (Hooves[1].lerp >= 0.7f && Hooves[1].lerp < 1){
            Hooves[0].SetNewPosition(Goals[0]);
            Hooves[3].SetNewPosition(Goals[3]);
        }

        // Until 0.8, the moving pair keeps following its goals.
        if (Hooves[0].lerp > 0 && Hooves[0].lerp < 0.8f){
            Hooves[0].SetNewPosition(Goals[0], true);
            Hooves[3].SetNewPosition(Goals[3], true);
        }

        if (Hooves[1].lerp > 0 && Hooves[1].lerp < 0.8f){
            Hooves[1].SetNewPosition(Goals[1], true);
            Hooves[2].SetNewPosition(Goals[2], true);
        }

        // While both pairs are in flight, the hop follows hoof 0 only in its first 0.3 and
        // otherwise follows hoof 1. Example: TrotHop 0.5 at lerp 0.5 lifts Body by 0.5.
        if (Hooves[0].lerp != 1 && Hooves[1].lerp != 1){
            if (Hooves[0].lerp < 0.3f)
                Body.localPosition = Vector3.up * Mathf.Sin(Mathf.PI * Hooves[0].lerp) * TrotHop;
            else
                Body.localPosition = Vector3.up * Mathf.Sin(Mathf.PI * Hooves[1].lerp) * TrotHop;
        }
        else if (Hooves[0].lerp != 1)
            Body.localPosition = Vector3.Lerp(Body.localPosition, Vector3.zero, Hooves[0].lerp);
        else
            Body.localPosition = Vector3.Lerp(Body.localPosition, Vector3.zero, Hooves[1].lerp);
    }

    private void WalkCicle(){
        if (Vector3.Distance(Hooves[0].position, Goals[0].position) > BackLegStepDistance 
            && Hooves[1].lerp == 1){
            Hooves[0].SetNewPosition(Goals[0]);
        }

        if (Vector3.Distance(Hooves[1].position, Goals[1].position) > BackLegStepDistance 
            && Hooves[0].lerp == 1){
            Hooves[1].SetNewPosition(Goals[1]);
        }

        // At 0.3–0.4 of its step, hoof 0 launches hoof 2 and hoof 1 launches hoof 3; the call has
        // no effect if that front hoof is still moving.
        if (Hooves[0].lerp >= 0.3f && Hooves[0].lerp < .4f){
            Hooves[2].SetNewPosition(Goals[2]);
        }
        if (Hooves[1].lerp >= 0.3f && Hooves[1].lerp < .4f){
            Hooves[3].SetNewPosition(Goals[3]);
        }

        // At 0.5–0.6, each moving hoof is retargeted to where its goal is now.
        if (Hooves[0].lerp > 0.5f && Hooves[0].lerp < .6f){
            Hooves[0].SetNewPosition(Goals[0], true);
        }
        if (Hooves[1].lerp > 0.5f && Hooves[1].lerp < .6f){
            Hooves[1].SetNewPosition(Goals[1], true);           
        }
        if (Hooves[2].lerp > 0.5f && Hooves[2].lerp < .6f){
            Hooves[2].SetNewPosition(Goals[2], true);
        }
        if (Hooves[3].lerp > 0.5f && Hooves[3].lerp < .6f){
            Hooves[3].SetNewPosition(Goals[3], true);
        }

        CheckLegStepDistance(2);
        CheckLegStepDistance(3);

        // A back hoof turned more than 45 degrees from its goal steps in place, but only when all
        // four hooves are planted.
        if (Quaternion.Angle(Hooves[0].transform.rotation, Goals[0].rotation) > 45 && AreAllStand()){
            Hooves[0].SetNewPosition(Goals[0]);
        }
        if (Quaternion.Angle(Hooves[1].transform.rotation, Goals[1].rotation) > 45 && AreAllStand()){
            Hooves[1].SetNewPosition(Goals[1]);
        }
    }

    /// <summary>
    /// Indices 0 and 1 use the back limit, and 2 and 3 use the front one.
    /// </summary>
    private void CheckLegStepDistance(int ind){
        float StepDistance;
        if (ind <= 1) 
            StepDistance = BackLegStepDistance;
        else 
            StepDistance = FrontLegStepDistance;

        if (Vector3.Distance(Hooves[ind].position, Goals[ind].position) > StepDistance
            && AreAllStand())
        {
            Hooves[ind].SetNewPosition(Goals[ind]);
        }
    }

    private bool AreAllStand(){
        foreach (HoofCtrl hoof in Hooves){
            if (hoof.lerp != 1)
                return false;
        }

        return true;
    }
}
