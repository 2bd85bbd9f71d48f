/*
 * Animates one hoof stepping to a target transform. SetNewPosition starts a step only once the
 * last one has finished. Update then drives Lerp from 0 to 1, moving the hoof along a sine arc
 * that peaks at height midway while bending it about BendAxis by up to 20 degrees. At Lerp 1 the
 * hoof stays at its target.
 */
using UnityEngine;

public class HoofCtrl : MonoBehaviour{
    [SerializeField]
    private Vector3 BendAxis = Vector3.left;

    private Vector3 CurrentPosition;
    private Quaternion CurrenRotation;

    private float speed = 2f;
    private float height = .5f;
    private float slowdown = .5f;

    private Vector3 OldPosition;
    private float Lerp = 1;
    public float lerp {
        get { return Lerp; }
    }

    public Vector3 position {
        get { return transform.position; }
    }

    void Start(){
        CurrentPosition = transform.position;
    }

    void Update(){
        if (Lerp < 1){
            Vector3 footPosition = Vector3.Lerp(OldPosition, CurrentPosition, Lerp);
            footPosition += Vector3.up * Mathf.Sin(Lerp * Mathf.PI) * height;
            transform.position = footPosition;
            transform.rotation = Quaternion.Lerp(transform.rotation, CurrenRotation, Lerp);
            
            float angle = 20;
            transform.Rotate(BendAxis * Mathf.Sin(lerp  *Mathf.PI) * angle, Space.Self);

            // Inside 0.1–0.3 and 0.7–0.9, a slowdown share of the step is taken back. Example:
            // speed 2, slowdown 0.5 and a 0.02 s frame give +0.04, then −0.02.
            Lerp = Mathf.Clamp01(Lerp + Time.deltaTime * speed);

            if (Lerp > .1f && Lerp < .3f)
                Lerp = Mathf.Clamp01(Lerp - Time.deltaTime * speed * slowdown);
            if (Lerp > .7f && Lerp < .9f)
                Lerp = Mathf.Clamp01(Lerp - Time.deltaTime * speed * slowdown);
        }
        else
            transform.position = CurrentPosition;
    }

    /// <summary>
    /// A call during a step is ignored unless onlyCurrent is set, which retargets the moving hoof.
    /// </summary>
    public void SetNewPosition(Transform NewTransform, bool onlyCurrent = false){
        if (Lerp == 1){
            OldPosition = transform.position;
            CurrentPosition = NewTransform.position;
            CurrenRotation = NewTransform.rotation;
            Lerp = 0;
        }
        if (onlyCurrent)
        {
            CurrentPosition = NewTransform.position;
            CurrenRotation = NewTransform.rotation;
        }
    }

    public void ChangeParameters(float speed, float height, float slowdown){
        this.speed = speed;
        this.height = height;
        this.slowdown = slowdown;
    }
}
