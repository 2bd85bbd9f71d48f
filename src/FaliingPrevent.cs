/*
 * Moves any collider staying inside this trigger back to the first child's starting position.
 */
using UnityEngine;

public class FaliingPrevent : MonoBehaviour{
    Vector3 ReturnPoint;

    void Start(){
        ReturnPoint = transform.GetChild(0).position;
    }

    void OnTriggerStay(Collider other){
        other.transform.position = ReturnPoint;
    }
}
