/*
 * Makes a rigidbody levitate in front of a player once picked. Each physics step pulls it toward a
 * point kept at a fixed camera-relative offset, or toward a fixed world point while locked. Start
 * caches the camera and rigidbody and spawns five visual child objects from Resources, whose
 * active states mark selection, picking and the ground ripple. PickObject records the player and
 * offset, ScrollOffset and YawObject adjust the object while it is held, and ReleaseObject
 * restores drag and hides the markers. FixedUpdate drops the object on its own once it is farther
 * than MaxDistance from the player.
 */
using UnityEngine;
public class PickableObject : MonoBehaviour
{   //main Camera
    private Transform cam=null;
    //main Rigitbody
    private Rigidbody rig;
    //Selection Icon go
    private GameObject SelectionGO;
    private GameObject SelectedGO;
    private GameObject PickedGO;
    private GameObject AdoptedGO;
    private GameObject RippleGO;
    //Who should fly
    private Transform Player = null;
    //standart distance of object from player
    private Vector3 Offset;
    //different distance on scroll
    private Vector3 AdditionalOffset;

    //Point for locking the objects
    private Vector3 LockPoint;
    /// <summary>
    /// While true, FixedUpdate pulls the object toward LockPoint instead of the camera-relative
    /// target.
    /// </summary>
    private bool isLock = false;

    //A little fix
    private float initDrag;

    private void Start()
    {
        cam = Camera.main.transform;
        rig = GetComponent<Rigidbody>();
        //Create all childs for the object
        CreateAllSelectionGOs();
        //Set tag for object
        gameObject.tag = "Pickable";
        //fix for the main problem
        initDrag = rig.angularDrag;
        // Continuous speculative detection helps the force-driven body avoid passing through
        // colliders when it moves fast.
        rig.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
    }

    private void FixedUpdate() //for object following
    {
        if (Player != null)
        {
            //If it leaves the distance - release
            if (Vector3.Distance(Player.position, transform.position) > MaxDistance)
            {
                // LevitationCtrl is told before ReleaseObject clears Player, because this call
                // reads Player. ReleaseObject then runs with its default false, so the controller
                // is not notified twice.
                Player.GetComponent<LevitationCtrl>().ReleaseFarAwayObject(this);
                ReleaseObject();
                return;
            }
            if (isLock)
            {
                FollowLockedPoint();
            }
            else
            {
                //Making some force effect
                FollowThePlayer();
            }
            //Ripple GO Pos from down GO
            SetRipple();
        }
    }
    //Down
    private void SetRipple()
    {
        int layerMask = LayerMask.GetMask("Default", "TransparentFX", "Water", "UI");
        // The layer mask limits which surfaces receive the ripple. With no hit, the ripple keeps
        // its previous position.
        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, Mathf.Infinity, layerMask))
        {
            RippleGO.transform.position = hit.point + Vector3.up * 0.1f;
        }
    }
    private void CreateAllSelectionGOs()
    {
        SelectionGO = Resources.Load("Selection") as GameObject;
        SelectionGO = Instantiate(SelectionGO, transform);
        // Stripping the clone suffix keeps the exact child names that SweetieBelle.SetHat looks up
        // with Find when it destroys these markers.
        SelectionGO.name = SelectionGO.name.Replace("(Clone)", "");
        // Each marker reuses the object's own mesh so it matches the object's shape. Adopted
        // additionally needs a first child with a MeshFilter.
        SelectionGO.GetComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
        SelectionGO.SetActive(true);

        SelectedGO = Resources.Load("Selected") as GameObject;
        SelectedGO = Instantiate(SelectedGO, transform);
        SelectedGO.name = SelectedGO.name.Replace("(Clone)", "");
        SelectedGO.GetComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
        SelectedGO.SetActive(false);

        PickedGO = Resources.Load("Picked") as GameObject;
        PickedGO = Instantiate(PickedGO, transform);
        PickedGO.name = PickedGO.name.Replace("(Clone)", "");
        PickedGO.GetComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
        PickedGO.SetActive(false);

        AdoptedGO = Resources.Load("Adopted") as GameObject;
        AdoptedGO = Instantiate(AdoptedGO, transform);
        AdoptedGO.name = AdoptedGO.name.Replace("(Clone)", "");
        AdoptedGO.GetComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
        AdoptedGO.transform.GetChild(0).GetComponent<MeshFilter>().mesh = GetComponent<MeshFilter>().mesh;
        AdoptedGO.SetActive(false);

        RippleGO = Resources.Load("Ripple") as GameObject;
        RippleGO = Instantiate(RippleGO, transform);
        RippleGO.name = RippleGO.name.Replace("(Clone)", "");
        RippleGO.SetActive(false);

    }
    private void FollowThePlayer()
    {
        Vector3 Direction = Offset + AdditionalOffset;
        // The target is the player's position plus the stored offset, rotated into world space by
        // the camera, so the object swings with the view. Force grows linearly with distance: an
        // object 2 units from its target gets 2 * 50 = 100, damped by the drag set in PickObject.
        Vector3 force = Player.position + cam.TransformDirection(Direction) - transform.position;
        rig.AddForce(force*Force);
    }
    private void FollowLockedPoint()
    {
        Vector3 force = LockPoint - transform.position;
        rig.AddForce(force*Force);
    }

    // Points, optional argument for drop distance
    public void PickObject(Transform player, float maxDistance)
    {
        Player = player;
        MaxDistance = maxDistance;
        // Offset is the object-minus-player difference expressed in camera space, so the first
        // pull aims at where the object already is.
        Offset = cam.InverseTransformPoint(transform.position);
        Offset -= cam.InverseTransformPoint(player.position);
        AdoptedGO.SetActive(true);
        PickedGO.SetActive(true);
        RippleGO.SetActive(true);
        // High drag damps the spring-like pull so the object settles instead of oscillating. The
        // angular drag read in Start is restored on release.
        rig.angularDrag = 10;
        rig.drag = 6;
    }

    public void ScrollOffset(Vector3 vec)
    {
        // The bound is tested before adding, so the offset can pass MaxDistance by one step. With
        // magnitude 19.5 and a step of length 1 it reaches 20.5, and after that every call is
        // ignored until the offset is reset to zero.
        if (AdditionalOffset.magnitude < MaxDistance)
        {
            AdditionalOffset += vec;
        }
    }


    public void YawObject(float angle)
    {
        
        rig.AddRelativeTorque(Vector3.up * angle*Force);
    }
    //Realese the object
    public void ReleaseObject(bool DeletFromPlayerPicked = false)
    {
        if (DeletFromPlayerPicked&&Player!=null)
        {
            Player.GetComponent<LevitationCtrl>().ReleaseFarAwayObject(this);
        }
        // Unlocking must happen before Player is cleared, because LockObject(false) reads
        // Player.position when the object was locked.
        LockObject(false);
        Player = null;
        AdditionalOffset = Vector3.zero;
        AdoptedGO.SetActive(false);
        PickedGO.SetActive(false);
        RippleGO.SetActive(false);
        // Angular drag returns to the value cached in Start, undoing the 10 set by PickObject.
        // Linear drag is set to 2 rather than to a saved value.
        rig.angularDrag = initDrag;
        rig.drag = 2;
    }
    public bool isPicked()
    {
        if (Player != null)
        {
            return true;
        }
        else return false;
    }
    public bool isLocked()
    {
        return isLock;
    }

    public void SelectObject(bool select = true)
    {
        // Selected and Selection are shown opposite to each other; AltSelection pairs Selected
        // with Picked the same way.
        SelectedGO.SetActive(select);
        SelectionGO.SetActive(!select);
    }

    public void AltSelection(bool select = true)
    {
        SelectedGO.SetActive(select);
        PickedGO.SetActive(!select);
    }
    //for angles
    public void LockObject(bool locking = true)
    {
        if (locking)
        {
            isLock = true;
            Vector3 Direction = Offset + AdditionalOffset;
            // Locking requires a picked object, since it reads Player. The lock point freezes the
            // current target position in world space.
            LockPoint = Player.position + cam.TransformDirection(Direction);
        }
        else
        {
            if (isLock)
            {
                isLock = false;
                // The offset is rebuilt from the lock point so the object stays where it was held,
                // and the scroll offset is folded in and cleared.
                Offset = cam.InverseTransformPoint(LockPoint);
                Offset -= cam.InverseTransformPoint(Player.position);
                AdditionalOffset = Vector3.zero;
            }
        }
    }
    
    /// <summary>
    /// Force scales both the follow pull and the yaw torque. MaxDistance is the default release
    /// range and is replaced by PickObject.
    /// </summary>
    float Force=50f;
    float MaxDistance = 20f;
}
