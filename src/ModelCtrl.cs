/*
 * Makes the pony model trail this transform, easing position and rotation a fraction toward it
 * each frame, where the fraction is speed times frame time.
 */
using UnityEngine;

public class ModelCtrl : MonoBehaviour
{
    [SerializeField] Transform PonyModel;
    [SerializeField] float Speed = 10;
    [SerializeField] float AngularSpeed = 5;

    private void Update()
    {
        PonyModel.transform.position = Vector3.Lerp(PonyModel.transform.position,transform.position, Speed * Time.deltaTime);
        PonyModel.transform.rotation = Quaternion.Lerp(PonyModel.transform.rotation,transform.rotation, Time.deltaTime * AngularSpeed);
    }

}
