/*
 * Runs a wake-up intro. While it plays, the Player object is inactive, cameraPivotCtrl is disabled
 * and the main camera is pinned to CameraPoint every frame. The public methods set texture offsets
 * on the face and mouth materials in steps of Xoffset and Yoffset. Sleep's offsets are forced
 * every frame until isStart is cleared. ShowHint shows a prompt and arms the Submit press handled
 * in Update, and End hands control back to the player.
 */
using UnityEngine;

public class FaceAnimatorCtrl : MonoBehaviour{
    [SerializeField]
    private Material FaceMat;
    [SerializeField]
    private Material MouthMat;
    [SerializeField]
    private float Xoffset = .315f;
    [SerializeField]
    private float Yoffset = .74f;

    [SerializeField]
    private CameraPivotCtrl cameraPivotCtrl;
    [SerializeField] 
    private GameObject Player;
    [SerializeField]
    private Transform CameraPoint, MainCamera;
    [SerializeField]
    private GameObject CameraDelete;

    /// <summary>
    /// isStart keeps Sleep reapplied each frame, endAnim stops the camera pinning, and allowstart
    /// gates the Submit press.
    /// </summary>
    private bool isStart = true, endAnim = false;
    private bool allowstart = false;


    void Start(){
        cameraPivotCtrl.enabled = false;
        Player.SetActive(false);
    }

    void Update(){
        // Submit fires Rise once, after ShowHint has allowed it.
        if (allowstart && Input.GetButtonDown("Submit")){
            allowstart = false;
            GetComponent<Animator>().SetTrigger("Rise");
            FindFirstObjectByType<SweetieBelle>().HideHint();
        }

        // While isStart holds, offsets written by StartOpenEyes, StartYawn or OpenEyes are
        // replaced here on the next frame; only StraightMouth and FullAwake clear it.
        if (isStart){
            Sleep();
        }

        if (!endAnim){
            MainCamera.position = CameraPoint.position;
            MainCamera.rotation = CameraPoint.rotation;
        }
    }

    public void ShowHint(){
        if (isStart){
            // A Language value of 0, which is also PlayerPrefs' default when the key is unset,
            // picks the first text; any other value picks the second.
            if (PlayerPrefs.GetInt("Language") == 0){
                FindFirstObjectByType<SweetieBelle>().GiveHint("To start press E (keyboard) or A (XBox gamepad)");
            }
            else{
                FindFirstObjectByType<SweetieBelle>().GiveHint("Чтобы начать нажмите E (клавиатура) или A (XBox геймпад)");
            }
        }
        // This is armed even after isStart is cleared, so Submit then works without a hint having
        // been shown.
        allowstart = true;
    }

    public void AllowStart(){

    }

    public void Sleep(){  
        FaceMat.mainTextureOffset = Vector2.right * Xoffset + Vector2.up * Yoffset;

        MouthMat.mainTextureOffset = Vector2.zero;

        return;
    }

    public void StraightMouth(){
        isStart = false;
        FaceMat.mainTextureOffset = Vector2.right * Xoffset + Vector2.up * Yoffset;
        MouthMat.mainTextureOffset = Vector2.right * Xoffset * 2 + Vector2.up * Yoffset;
    }

    public void StartOpenEyes(){
        FaceMat.mainTextureOffset = Vector2.right * Xoffset * 2;
        MouthMat.mainTextureOffset = Vector2.right * Xoffset * 2 + Vector2.up * Yoffset;
    }

    public void StartYawn(){
        FaceMat.mainTextureOffset = Vector2.right * Xoffset * 2;
        MouthMat.mainTextureOffset = Vector2.right * Xoffset + Vector2.up * Yoffset;
    }

    public void OpenEyes(){
        FaceMat.mainTextureOffset = Vector2.zero;

        MouthMat.mainTextureOffset = Vector2.right * Xoffset + Vector2.up * Yoffset;
    }

    public void FullAwake(){
        FaceMat.mainTextureOffset = Vector2.zero;

        MouthMat.mainTextureOffset = Vector2.zero;

        isStart = false;
    }

    public void End(){
        cameraPivotCtrl.enabled = true;
        Player.SetActive(true);
        Destroy(CameraDelete);
        endAnim = true;
    }
}
