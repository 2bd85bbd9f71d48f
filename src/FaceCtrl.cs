/*
 * Shows one of several expressions on a face material and a mouth material by setting their
 * texture offsets, and blinks on a timer. Update adds frame time, and after BlinkTime without a
 * blink it enters a blink that lasts until time passes CloseTime. During a blink only the face
 * offset moves, to (Xoffset, 0), the same face offset CloseEyes uses, while the mouth keeps its
 * last offset. Outside a blink, SwitchFace rewrites both offsets from the current expression every
 * frame. ChangeFace swaps the expression and by default starts a blink at once.
 */
using UnityEngine;

public class FaceCtrl : MonoBehaviour{
    public enum Expression
    {
        None,
        Calm,
        Sad,
        Beam,
        BeamCloseEyes,
        Frown,
        RiseEyebrow,
        Compassion,
        CloseEyes,
        Pout,
        AnxiousSmile,
        Sorrowful,
        Serious
    }

    [SerializeField]
    private Material FaceMat;
    [SerializeField]
    private Material MouthMat;
    [SerializeField]
    private float Xoffset = .315f;
    [SerializeField]
    private float Yoffset = .74f;
    [SerializeField]
    private float BlinkTime = 1;
    [SerializeField]
    private float CloseTime = 1;

    private Expression expression = Expression.Calm;
    private float time = 0;
    bool blink = false;

    void Start(){
        FaceMat.mainTextureOffset = Vector2.zero;
        MouthMat.mainTextureOffset = Vector2.zero;
    }

    void Update(){
        time += Time.deltaTime;

        // This check runs before the BlinkTime one, so with both at their default of 1 the eyes
        // stay open about one second and closed about one second. If CloseTime exceeded BlinkTime,
        // the next check would reset time first and the blink would not end.
        if (blink && time > CloseTime){
            time = 0;
            blink = false;
        }

        if (time >= BlinkTime){
            time = 0;
            blink = true;
        }

        // Sorrowful is drawn unchanged through blinks; for the others the early return skips
        // SwitchFace, so the expression reappears on the first frame after the blink.
        if (blink && expression != Expression.Sorrowful){
            FaceMat.mainTextureOffset = Vector2.right * Xoffset;
            return;
        }

        SwitchFace();
    }

    /// <summary>
    /// With resetBlink set, the new expression shows only after a full CloseTime of closed eyes;
    /// passing false keeps the running timer.
    /// </summary>
    public void ChangeFace(Expression expression, bool resetBlink = true){
        this.expression = expression;
        if (resetBlink)
        {
            blink = true;
            time = 0;
        }
    }

    /// <summary>
    /// None has no case, so both offsets stay as last written. Example: Frown puts both at (0.315,
    /// 0.74) with the default offsets.
    /// </summary>
    private void SwitchFace(){
        switch (expression)
        {
            case Expression.Calm:
                FaceMat.mainTextureOffset = Vector2.zero;

                MouthMat.mainTextureOffset = Vector2.zero;
                break;
            case Expression.Sad:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset * 2;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset * 2;
                break;
            case Expression.Beam:
                FaceMat.mainTextureOffset = Vector2.zero;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset ;
                break;
            case Expression.BeamCloseEyes:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset;
                break;
            case Expression.Frown:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset + Vector2.up * Yoffset;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset + Vector2.up * Yoffset;
                break;
            case Expression.RiseEyebrow:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset * 2 + Vector2.up * Yoffset;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset * 2 + Vector2.up * Yoffset;
                break;
            case Expression.Compassion:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset * 2;

                MouthMat.mainTextureOffset = Vector2.zero;
                break;
            case Expression.CloseEyes:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset;

                MouthMat.mainTextureOffset = Vector2.zero;
                break;
            case Expression.Pout:
                FaceMat.mainTextureOffset = Vector2.zero;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset + Vector2.up * Yoffset;
                break;
            case Expression.AnxiousSmile:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset * 2;

                MouthMat.mainTextureOffset = Vector2.zero;
                break;
            // Same offsets as RiseEyebrow; only the blink exemption in Update sets it apart.
            case Expression.Sorrowful:
                FaceMat.mainTextureOffset = Vector2.right * Xoffset * 2 + Vector2.up * Yoffset;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset * 2 + Vector2.up * Yoffset;
                break;
            case Expression.Serious:
                FaceMat.mainTextureOffset = Vector2.zero;

                MouthMat.mainTextureOffset = Vector2.right * Xoffset * 2 + Vector2.up * Yoffset;
                break;
        }

    }
}
