using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Drives the horn: picks nearby "Pickable" objects, selects one while "Select" is held, and
/// scrolls or yaws every picked object that is not locked.
/// </summary>
public class LevitationCtrl : MonoBehaviour {
    [SerializeField]
    private GameObject Horn;
    [SerializeField]
    private float SelectRadius = 5f;
    [SerializeField]
    private float SelectDistance = 12f;

    private Transform cam;
    private AudioSource HornSound;
    private List<PickableObject> Pickeds = new List<PickableObject>( );

    private PickableObject Selected;

    private bool AltSelection;
    private bool isLock;

    //SetNewDistance : แปลค่าใหม่ให้ SelectDistance
    public void SetNewDistance(float distance) {
        SelectDistance = distance;
    }

    private void Start() {
        //Get Camera Transform
        cam = Camera.main.transform;
        //Get HornSound
        HornSound = GetComponent<AudioSource>( );
    }

    /// <summary>
    /// Releasing happens before the isLock check, so everything held is dropped as soon as neither
    /// "Pick" nor "Select" is held, even while levitation is locked.
    /// </summary>
    private void Update() {
        //ถ้าไม่ได้ซูม กด Pick หรือ Select จะปล่อย Object ตัวเอง
        if(!CustomInput.Instance.GetButton("Pick") && !CustomInput.Instance.GetButton("Select")) {
            ReleaseAllObjects( );
        }

        if(!isLock) {
            //ถ้าถือ Object จะเป่าแตร
            if(Pickeds.Count > 0) {
                Horn.SetActive(true);
                HornSound.mute = false;
            }
            else {
                Horn.SetActive(false);
                HornSound.mute = true;
            }

            //Pick
            if(CustomInput.Instance.GetButtonDown("Pick")) {
                //หลักๆ: เลือก Object ขึ้น ระหว่าง ปกติ, Alt (เลือกตัว Alt)

                if(AltSelection) {
                    AltPickNearObject( );
                }
                else {
                    PickNearObject( );
                }
            }

            //Select
            if(CustomInput.Instance.GetButtonDown("Select")) {
                //ตั้ง override ทุก Object เป็น Lock

                LockAllObjects( );
            }
            //ถ้ากด Select ค้างไว้
            if(CustomInput.Instance.GetButton("Select")) {
                //หลักๆ: เลือก Object ที่จะทำงานอยู่ ระหว่าง ปกติ, Alt

                if(AltSelection) {
                    AltSelectObject( );
                }
                else {
                    SelectObject( );
                }
            }
            else
            //ถ้าไม่ด Select แล้ว
            {
                SetCameraMask( );
                ResetPickedSelection( );
            }

            //ถ้าเลิกกด Select
            if(CustomInput.Instance.GetButtonUp("Select")) {
                //ปลด All Object Force

                LockAllObjects(false);
            }

            //ถ้ากด Change ขณะกด Select ค้างไว้ จะสลับโหมด AltSelection
            if(Input.GetButtonDown("Change") && CustomInput.Instance.GetButton("Select")) {
                // Leaving Alt mode clears the Alt highlight on every picked object before the flag
                // flips.
                if(AltSelection)
                    ResetPickedSelection();

                AltSelection = !AltSelection;
            }

            //ถ้ากด Release และ AltSelection true จะปล่อย Object ที่ AltSelect
            if(Input.GetButtonDown("Release")) {
                if(AltSelection) {
                    ReleaseSelectedObject( );
                }
            }

            //ถ้า Scroll มีการขยับ
            if(Input.GetAxis("Scroll") != 0) {
                ScrollObject( );
            }

            //ถ้า Yaw มีการขยับ
            if(Input.GetAxis("Yaw") != 0) {
                YawObject( );
            }
        }
    }

    /// <summary>
    /// While locked, Update still releases objects but skips every pick, select, scroll and yaw
    /// action.
    /// </summary>
    public void LockLevitation(bool locking = true) {
        isLock = locking;
    }

    /// <summary>
    /// Any lock or unlock also drops Alt mode, so each press of "Select" starts in normal
    /// selection.
    /// </summary>
    private void LockAllObjects(bool locking = true) {
        AltSelection = false;

        foreach(PickableObject piobs in Pickeds) {
            piobs.LockObject(locking);
        }
    }

    /// <summary>
    /// Only unlocks the current Selected; it neither picks nor adds anything to Pickeds.
    /// </summary>
    private void AltPickNearObject() {
        //AltSelect ปกติ ในนี้จะไม่เลือก Pickable และไม่ยกอะไร เพราะ Target ซูม 

        //และมันจะไม่ปลด Lock หาก Target ไม่ใช่ Pickable (เพราะปลดเป็น Bullet ไปแล้ว)

        if(Selected != null) {
            Selected.LockObject(false);
        }
    }

    private void ScrollObject() {
        float z = Input.GetAxis("Scroll");

        foreach(PickableObject piobs in Pickeds) {
            if(!piobs.isLocked( ))
                piobs.ScrollOffset(Vector3.forward * z);
        }
    }

    private void YawObject() {
        float y = Input.GetAxis("Yaw");

        foreach(PickableObject piobs in Pickeds) {
            if(!piobs.isLocked( ))
                piobs.YawObject(y);
        }
    }

    /// <summary>
    /// Three sphere casts along the camera direction, at the full select distance, at distance /
    /// 1.5 and at distance / 3, cover near and far targets. With SelectDistance 12 the centres sit
    /// 12, 8 and 4 units ahead of the player. The same collider can appear more than once in hits.
    /// </summary>
    private void PickNearObject() {
        //ทำการ Cast รัศมีกลมๆ ยาวเท่าๆ ระยะ Pick (แบ่งเป็น 3 รอบ และนำรองกันเป็น hits)
        RaycastHit[] hits;
        // Each cast travels only 1 unit from its start, so each one tests roughly a single sphere
        // of SelectRadius.
        hits = Physics.SphereCastAll(transform.position + cam.forward * SelectDistance,SelectRadius, cam.forward, 1);
        //รอบ 2
        hits = hits.Concat( Physics.SphereCastAll(transform.position + cam.forward * SelectDistance / 1.5f, SelectRadius, cam.forward, 1) ).ToArray();
        //รอบ 3
        hits = hits.Concat( Physics.SphereCastAll(transform.position + cam.forward * SelectDistance / 3, SelectRadius, cam.forward, 1) ).ToArray();

        //ถ้า Ray มีการโดนอย่างน้อย 1 Collider
        if(hits.Length != 0) {
            //ค่าเริ่มต้นสำหรับ ระยะห่างกับ Collider
            float maxDist = SelectDistance;
            //ค่าเริ่มต้นสำหรับ ลำดับ Object ที่เล็งใน hits
            int index = -1;

            //1. หา Index ใน hits ที่อยู่ใกล้กล้องที่สุด (แต่อ้างอิงกับ PlayerTransform แทน) และทำการ Pick
            for(int i = 0; i < hits.Length; i++) {
                //ถ้า Collider เป็น Pickable
                if(hits[i].collider.tag == "Pickable") {
                    //Cast Collider เป็น PickableObject
                    PickableObject pickOb = hits[i].collider.GetComponent<PickableObject>( );

                    //ถ้า PickableObject ฉันยังไม่ถูก Pick
                    if(!pickOb.isPicked( )) {
                        //คำนวณ Distance (offset +up*2) จาก Player กับ Object
                        float lastSelect = Vector3.Distance(pickOb.transform.position, transform.position + (Vector3.up * 2));

                        //คำนวณ Distance (offset +up*2, camForward) จาก Player กับ Object ลบด้วยระยะเก่า (น้อยที่สุด)
                        float newSelect = Vector3.Distance(pickOb.transform.position, transform.position + cam.forward + (Vector3.up * 2)) - lastSelect;

                        //ถ้าระยะ ใหม่ เข้าใกล้ Player จะเปลี่ยนเลือก index นี้ เอาเป็น Object ของตัวเองแทน
                        if(newSelect < maxDist) {
                            //set ระยะ น้อยที่สุด เป็น ใหม่
                            maxDist = newSelect;
                            //set index ของตัวเอง
                            index = i;
                        }
                    }
                }
            }

            //2. ถ้ามี hits ที่ Pickable และไม่ได้ถูก Pick ไปแล้ว
            if(index != -1) {
                // The hold distance is 5 more than SelectDistance. Pickeds keeps picks in order
                // and can grow without limit.
                PickableObject pickOb = hits[index].collider.GetComponent<PickableObject>( );

                //ใช้ Pick Method
                pickOb.PickObject(transform,SelectDistance + 5);

                //เพิ่ม Object ของตัวเอง เก็บใน List (รายชื่อยกของ ตามลำดับ)
                Pickeds.Add(pickOb);
            }
        }
    }

    /// <summary>
    /// Every held object is released before the list is cleared, so no object is left marked as
    /// held.
    /// </summary>
    private void ReleaseAllObjects() {
        for(int i = 0; i < Pickeds.Count; i++) {
            Pickeds[i].ReleaseObject(false);
        }

        Pickeds.Clear( );
    }

    private void ReleaseSelectedObject() {
        if(Selected == null)
            return;

        Selected.ReleaseObject(false);
        Pickeds.Remove(Selected);
        Selected = null;

    }

    /// <summary>
    /// Only removes P from the list and does not call ReleaseObject on it.
    /// </summary>
    public void ReleaseFarAwayObject(PickableObject P) {
        Pickeds.Remove(P);
    }


    /// <summary>
    /// The previous Selected is deselected first so that only the current best target stays marked,
    /// even when no new target is found.
    /// </summary>
    private void SelectObject() {
        //Set กล้องiเป็น Select Layer (ถ้าไม่มีงานขัดข้อง)

        SetCameraMask("Select");

        //ถ้า Selected ตอนเริ่ม ไม่ว่าง

        if(Selected != null) {
            //ตัวนี้เพราะ Step ต่อไปถ้ามันยังอยู่ BoxScreen มันจะไม่ถอด

            //Deselect
            Selected.SelectObject(false);
            //clear
            Selected = null;
        }

        //Cast หามตอน Level

        RaycastHit[] hits;

        hits = Physics.SphereCastAll(transform.position + cam.forward * SelectDistance,SelectRadius, cam.forward, 1);

        //รอบ 2

        hits = hits.Concat(Physics.SphereCastAll(transform.position + cam.forward * SelectDistance / 1.5f,SelectRadius,cam.forward,1) ).ToArray();

        //รอบ 3

        hits = hits.Concat(Physics.SphereCastAll(transform.position + cam.forward * SelectDistance / 3, SelectRadius, cam.forward, 1) ).ToArray();

        if(hits.Length != 0) {
            //maxDist : ระยะในการหาครั้งแรก คิดจาก Player เป็นหลัก (เทียบกับ index ก่อนว่าใก้้ลำดับ 1 ไหม)
            float maxDist = SelectDistance;

            //index  : ตัว index สำหรับ select ดู object ที่โดนคิด
            int index = -1;

            //2. เช็ค Raycast

            for(int i = 0; i < hits.Length; i++) {

                //ถ้า Collider เป็น Pickable

                if(hits[i].collider.tag == "Pickable") {
                    //Cast Collider เป็น PickableObject
                    PickableObject pickOb = hits[i].collider.GetComponent<PickableObject>( );
                    //ไม่ว่า Pick อยู่หรือไม่ Deselect ก่อน
                    pickOb.SelectObject(false);
                    //ถ้าวัตถุยังไม่ได้ถูก Pick
                    if(!pickOb.isPicked()) {
                        float distCamera = Vector3.Distance(pickOb.transform.position, transform.position + cam.forward);

                        //ยิง Ray ถึง ไฟล์ pickOb
                        //ถ้าระหว่างนั้น ไม่โดน ของไรเลย
                        RaycastHit[] hitscamera = Physics.RaycastAll(transform.position + cam.forward, pickOb.transform.position - (transform.position + cam.forward), distCamera, LayerMask.GetMask("Default", "TransparentFX", "Water", "UI"));
                        
                        // When the line-of-sight cast hits nothing at all, the candidate is
                        // skipped, so a target must itself be on one of the masked layers to be
                        // selectable.
                        if(hitscamera.Length != 0) {
                            bool Ignore = false;

                            //ถ้าเล็งโดนไรซักอย่าง นอกจากตัวเป้าหมาย
                            foreach(RaycastHit ray in hitscamera) {
                                if(ray.transform != pickOb.transform) {
                                    Debug.DrawLine(transform.position + cam.forward, ray.point, Color.red);
                                    // Ignore starts false and flips once before the break, so any
                                    // blocker in between rejects the candidate.
                                    Ignore = !Ignore;

                                    //รีบทำการ Exit Loop เพราะ ยังไงก็ Fail แล้ว ไม่ต้องเร่สาเหตุแล้ว

                                    break;
                                }
                            }

                            if(!Ignore) {
                                Debug.DrawLine(transform.position + cam.forward, pickOb.transform.position, Color.blue);
                                //คำนวณ Distance (offset +up*2) จาก Player กับ Object
                                float lastSelect = Vector3.Distance(pickOb.transform.position, transform.position + (Vector3.up * 2));

                                //คำนวณ Distance (offset +up*2, camForward) จาก Player กับ Object ลบด้วยระยะเก่า (น้อยที่สุด)
                                float newSelect = Vector3.Distance(pickOb.transform.position, transform.position + cam.forward + (Vector3.up * 2)) - lastSelect;

                                //ถ้าระยะ ใหม่ เข้าใกล้ Player จะเปลี่ยนเลือก index นี้ เอาเป็น Object ของตัวเองแทน
                                if(newSelect < maxDist) {
                                    //set ระยะ น้อยที่สุด เป็น ใหม่
                                    maxDist = newSelect;
                                    //set index ของตัวเอง
                                    index = i;
                                }
                            }
                        }
                    }
                }
            }

            //3. ถ้าใน Hits มี Pickable (ไม่วุ้ง)
            if(index != -1) {
                //Get Collider เป็น PickableObject
                PickableObject pickOb = hits[index].collider.GetComponent<PickableObject>( );
                //Active Select (สำหรับ Bullet)
                pickOb.SelectObject(true);
                //เก็บเป็น Selected
                Selected = pickOb;
            }
        }
    }

    /// <summary>
    /// Clears Alt highlights only on objects still in Pickeds.
    /// </summary>
    private void ResetPickedSelection() {
        foreach(PickableObject onPickObject in Pickeds) {
            onPickObject.AltSelection(false);
        }
    }

    /// <summary>
    /// Alt mode chooses among held objects that are locked, scored the same way as normal
    /// selection, and does not cast into the scene.
    /// </summary>
    private void AltSelectObject() {
        //ถ้า Selected ตอนเริ่ม ไม่ว่าง
        if(Selected != null) {
            //ตัวนี้เพราะ Step ต่อไปถ้ามันยังอยู่ BoxScreen มันจะไม่ถอด
            Selected.SelectObject(false);
            Selected = null;
        }

        //ระยะเลือก
        float maxDist = SelectDistance;

        //ลำดับ Pickable ที่ถูก AltSelect
        int index = -1;

        for(int i = 0; i < Pickeds.Count; i++) {
            PickableObject onpickOb = Pickeds[i];
            //Deselect ของที่เคยถือก่อน ★
            onpickOb.AltSelection(false);

            //ถ้าอันนั้น,นี่ ถูก Lock อยู่
            if(onpickOb.isLocked( )) {
                float lastSelect = Vector3.Distance(onpickOb.transform.position, transform.position + (Vector3.up * 2));
                float newSelect = Vector3.Distance(onpickOb.transform.position, transform.position + cam.forward + (Vector3.up * 2)) - lastSelect;

                //ถ้าระยะ ใหม่ เข้าใกล้ Player จะเปลี่ยนเลือก index นี้ เอาเป็น Object ของตัวเองแทน
                if(newSelect < maxDist) {
                    //set ระยะ น้อยที่สุด เป็น ใหม่
                    maxDist = newSelect;
                    //set index ของตัวเอง
                    index = i;
                }
            }
        }

        if(index != -1) {
            PickableObject newObject = Pickeds[index];
            newObject.AltSelection(true);
            Selected = newObject;
        }

    }

    /// <summary>
    /// Any layer name other than "Select" gives the default mask, and so does an unknown name,
    /// which otherwise would leave the mask at 0 before assignment. Culling and volume masks always
    /// change together.
    /// </summary>
    private void SetCameraMask(string layer = "Default") {
        int mask = 0;

        switch(layer) {
            case "Default": {
                mask = LayerMask.GetMask("Default","TransparentFX","Ignore Raycast","Water","UI");
                break;
            }

            case "Select": {
                mask = LayerMask.GetMask("Default","TransparentFX","Ignore Raycast","Water","UI","Select");
                break;
            }
        }

        Camera.main.cullingMask = mask;
        Camera.main.GetComponent<UniversalAdditionalCameraData>( ).volumeLayerMask = mask;

        if(layer == "Select") {
            // Assumes the main camera has a child named "NoPostCam" with a Camera component, or
            // this throws.
            cam.transform.Find("NoPostCam").GetComponent<Camera>( ).enabled = true;
        }
        else {
            cam.transform.Find("NoPostCam").GetComponent<Camera>( ).enabled = false;
        }
    }

    private void OnDrawGizmos() {
        Transform cam = Camera.main.transform;

        Gizmos.color = Color.green;

        // The gizmos use SelectDistance + 1, so they sit slightly beyond the real cast centres.
        Gizmos.DrawWireSphere(transform.position + cam.forward * (SelectDistance + 1),SelectRadius);
        Gizmos.DrawWireSphere(transform.position + cam.forward * (SelectDistance + 1) / 1.5f,SelectRadius);
        Gizmos.DrawWireSphere(transform.position + cam.forward * (SelectDistance + 1) / 3,SelectRadius);
        Gizmos.DrawLine(transform.position,transform.position + cam.forward * (SelectDistance + 1));
    }
}
