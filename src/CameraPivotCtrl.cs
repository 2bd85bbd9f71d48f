/*
 * Orbits a third-person camera. The pivot eases toward Target and turns with the right stick
 * scaled by the Sensitivity PlayerPref. The camera is pulled in when a linecast toward its rest
 * offset hits geometry.
 */
using UnityEngine;

public class CameraPivotCtrl : MonoBehaviour
{
    [SerializeField] private Transform Target;

    private float Sensetivity = 10f;
    private float Smoothness = 10f;
    private float CamSmoothness = 10f;

    private Transform cam;
    private Vector3 camOffset;

    private float distance;

    private void Start()
    {
        cam = Camera.main.transform;
        camOffset = cam.localPosition;
        distance = -camOffset.z;
    }

    private void Update()
    {
        int layerMask = LayerMask.GetMask("Default", "TransparentFX", "Water", "UI");
        RaycastHit hit;
        Vector3 startLocation = transform.position + Vector3.up * 2;
        Vector3 lineEnd = transform.TransformPoint(camOffset);
        if (Physics.Linecast(startLocation, lineEnd, out hit, layerMask))
        {
            Debug.DrawLine(startLocation, hit.point, Color.red);
            // Keeps 90% of the hit distance, clamped between 1 and the rest distance; with a rest
            // offset z of -5 and a hit at 3, distance becomes 2.7.
            distance = Mathf.Clamp(hit.distance * 0.9f, 1f, -camOffset.z);
        }
        else
        {
            Debug.DrawLine(startLocation, lineEnd, Color.yellow);
            distance = -camOffset.z;
        }

        float mouseSensetivity = PlayerPrefs.GetFloat("Sensitivity");
        if (Time.timeScale == 0f) { mouseSensetivity = 0f; }
        transform.Rotate(Vector3.up * Input.GetAxis("RHorizontal") * Sensetivity * mouseSensetivity, Space.World);
        Quaternion cameraRotation = transform.rotation; // холдим положение камеры, дабы гимбл лок не мешал
        // Yaw turns around world up and pitch around the pivot's own x. If the camera then points
        // within about 26 degrees of straight up or down, the pitch is undone by restoring the
        // yaw-only rotation.
        transform.Rotate(Vector3.left * Input.GetAxis("RVertical") * Sensetivity * mouseSensetivity, Space.Self);

        if (Mathf.Abs(cam.forward.y) >= 0.9f)
        {
            transform.rotation = cameraRotation;
        }


        transform.position = Vector3.Lerp(transform.position, Target.position, Smoothness * Time.deltaTime);
        cam.localPosition = Vector3.Lerp(cam.localPosition, camOffset.normalized * (distance - 0.1f) + Vector3.up * 2, CamSmoothness * Time.deltaTime);
    }
}
