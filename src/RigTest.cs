/*
 * Turns stick input into camera-relative movement of this transform, while Lyra eases after its
 * position and rotation.
 */
using UnityEngine;

public class RigTest : MonoBehaviour
{
    [SerializeField] private Transform Lyra;
    [SerializeField] private float velocity = 20;
    [SerializeField] private float speed = 20;
    [SerializeField] private float angular = 10;
    [SerializeField] private Transform cam;

    private void Start()
    {
    }

    private void Update()
    {
        Lyra.transform.position = Vector3.Lerp(Lyra.transform.position, transform.position, speed * Time.deltaTime);
        Lyra.transform.rotation = Quaternion.Lerp(Lyra.transform.rotation, transform.rotation, Time.deltaTime * angular);
        Vector3 angle = new Vector3(-Input.GetAxis("Horizontal"), 0, -Input.GetAxis("Vertical"));

        if (angle.magnitude > 0.1f)
        {
            // Both input axes are negated and the move is subtracted, so the two cancel. Pushing
            // Vertical up gives 180 degrees plus camera yaw: the position moves along the camera's
            // forward while the facing points the opposite way.
            float movementAngle = Mathf.Atan2(angle.x, angle.z) * Mathf.Rad2Deg;
            angle = cam.TransformDirection(Vector3.forward);
            float cameraAngle = Mathf.Atan2(angle.x, angle.z) * Mathf.Rad2Deg;
            movementAngle += cameraAngle;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up * movementAngle), 0.5f);

            angle = new Vector3(Mathf.Sin(movementAngle * Mathf.Deg2Rad), 0f, Mathf.Cos(movementAngle * Mathf.Deg2Rad));
            transform.position -= angle * Time.deltaTime * speed;
        }
    }
}
