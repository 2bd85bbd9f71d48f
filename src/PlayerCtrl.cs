/*
 * Moves a rigidbody character from keyboard axes relative to the camera. It pushes the body along
 * its own forward axis and tilts it to follow the ground under its front and back points. Update
 * handles jumping and the head look target. FixedUpdate turns and pushes the body unless the
 * player is locked. LockPlayer stops input, freezes levitation and points the head toward
 * Sweetie's face.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayerCtrl : MonoBehaviour
{

    [SerializeField]
    private Transform FrontPoint, BackPoint, HeadTarget, SweetieFacePoint;
    private Transform cam;

    [SerializeField]
    private HoovesManager hoovesManager;


    private Rigidbody rig;
    private FaceCtrl Face;
    private bool isLock;

    Vector3 Direction;

    // Start is called before the first frame update
    void Start()
    {
        // The head's starting local offset, which Update eases back to while the player is
        // unlocked.
        InitialHeadPosition = HeadTarget.localPosition;

        rig = GetComponent<Rigidbody>();
        Face = GetComponent<FaceCtrl>();

        cam = Camera.main.transform;

        Cursor.lockState = CursorLockMode.Locked;
    }

    [SerializeField]
    private float speed = 80f, speedMultiplier = 1f, jumpForce = 200f;

    Vector3 InitialHeadPosition;

    // Update is called once per frame
    void Update()
    {
        // CheckGround also changes the body's pitch, so it runs every frame. On jump frames it
        // runs twice.
        CheckGround();

        if (!isLock)
        {
            // Using Time.deltaTime as the lerp fraction moves the head a small share of the
            // remaining gap each frame.
            HeadTarget.localPosition = Vector3.Lerp(HeadTarget.localPosition, InitialHeadPosition, Time.deltaTime);

            if (Input.GetButtonDown("Jump"))
            {
                if (CheckGround())
                {
                    // Direction is the last unit heading from FixedUpdate. For (0,0,1), the force
                    // is (0, 1, 0.33) × 200 = (0, 200, 66.7).
                    rig.AddForce((Direction / 3 + Vector3.up) * jumpForce);
                }
            }
        }
        else
        {
            HeadTarget.position = Vector3.Lerp(HeadTarget.position, SweetieFacePoint.position, Time.deltaTime);
        }
    }

    void FixedUpdate()
    {

        if (!isLock)
        {
            DirectionAndMoving();
        }


    }

    void DirectionAndMoving()
    {
        Direction = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        // Tilt is the raw stick deflection, capped at 1. Diagonal key input has a magnitude of
        // about 1.41, which is capped to 1.
        float tilt = Mathf.Clamp01(Direction.magnitude);


        Direction.Normalize();

        // Normalizing a zero vector leaves it zero, so this branch runs only while there is input.
        if (Direction.magnitude > 0)
        {
            // Tilt between 0.3 and 0.6 gets a higher factor, e.g. tilt 0.5 gives 65 where the other
            // rule would give 50.
            if (tilt > 0.3f && tilt < 0.6f)
            {
                speed = 130 * tilt;
            }
            else
            {
                speed = 100 * tilt;
            }

            if (Input.GetKey(KeyCode.LeftControl))
            {
                speed = 75;
            }

            // This is the input's angle from forward: right gives 90 and back gives 180.
            float xRotAngle = Mathf.Atan2(Direction.x, Direction.z) * Mathf.Rad2Deg;

            Direction = cam.TransformDirection(Vector3.forward);

            float camAngle = Mathf.Atan2(Direction.x, Direction.z) * Mathf.Rad2Deg;

            // Adding the camera's yaw turns the input angle into a world yaw. With the camera
            // facing 90 and input right, the result is 180.
            xRotAngle += camAngle;

            Vector3 xRotateAngle = transform.rotation.eulerAngles;

            // Only yaw follows input, while the current pitch is kept. Each physics step moves
            // half the way toward the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler((Vector3.up * xRotAngle) + (Vector3.right * xRotateAngle.x)), 0.5f);

            // A small nose-up pitch reads as an angle near 360, so 350 gives 10. With level pitch,
            // the value is 360 and no bonus is added.
            float trueXRot = 360f - transform.localRotation.eulerAngles.x;

            if (trueXRot > 1 && trueXRot < 25)
            {
                speed += trueXRot;
            }

            // Direction is rebuilt from the world yaw so that a later jump pushes along the
            // heading.
            Direction = new Vector3(Mathf.Sin(xRotAngle * Mathf.Deg2Rad), 0, Mathf.Cos(xRotAngle * Mathf.Deg2Rad));

            if (CheckGround())
            {
                // The force is applied along the body's own forward axis and only while a ground
                // ray hits.
                rig.AddRelativeForce(Vector3.forward * speed * speedMultiplier, ForceMode.Force);
            }

        }

        // Runs on every physics step, including with no input.
        hoovesManager.CheckSpeed(rig.velocity.magnitude);

    }

    public void LockPlayer(bool locking = true)
    {
        isLock = locking;
        GetComponent<LevitationCtrl>().LockLevitation(locking);

        Face.ChangeFace(FaceCtrl.Expression.Calm, true);

        hoovesManager.CheckSpeed(0);

    }

    /// <summary>
    /// Casts rays along the body's down axis from the front and back points. It reports ground if
    /// either hits within 2.7 units. It then pitches the body by the difference between the two
    /// distances.
    /// </summary>
    private bool CheckGround()
    {
        bool foundGround = false;

        float offset = 2.7f;
        Vector3 foundPosition = FrontPoint.position;
        RaycastHit ground;

        // If nothing is found within 5.4 units, this stays 5.4 and counts as the distance.
        float checkDistance = (offset * 2);
        if (Physics.Raycast(foundPosition, transform.TransformDirection(Vector3.down), out ground, offset))
        {
            Debug.DrawLine(foundPosition, ground.point, Color.red);
            checkDistance = Vector3.Distance(foundPosition, ground.point);
            foundGround = true;
        }
        else
        {
            Debug.DrawLine(foundPosition, foundPosition + transform.TransformDirection(Vector3.down) * offset, Color.green);

            if (Physics.Raycast(foundPosition, transform.TransformDirection(Vector3.down), out ground, checkDistance))
            {
                checkDistance = Vector3.Distance(foundPosition, ground.point);
            }
        }

        foundPosition = BackPoint.position;
        float checkDistance2 = (offset * 2);
        if (Physics.Raycast(foundPosition, transform.TransformDirection(Vector3.down), out ground, offset))
        {
            Debug.DrawLine(foundPosition, ground.point, Color.red);
            checkDistance2 = Vector3.Distance(foundPosition, ground.point);
            foundGround = true;
        }
        else
        {
            Debug.DrawLine(foundPosition, foundPosition + transform.TransformDirection(Vector3.down) * offset, Color.green);

            if (Physics.Raycast(foundPosition, transform.TransformDirection(Vector3.down), out ground, checkDistance2))
            {
                checkDistance2 = Vector3.Distance(foundPosition, ground.point);
            }
        }

        // For example, a front distance of 1.8 and a back distance of 1.2 rotate the body 0.6
        // degrees about its right axis, tipping the nose down toward the lower ground.
        transform.Rotate((Vector3.right * (checkDistance - checkDistance2)), Space.Self);

        return foundGround;
    }

    public void MakeAction(string action)
    {
        
    }

    public void MakeAction(FaceCtrl.Expression expression, string action = "")
    {
        Face.ChangeFace(expression, true);
    }
}
