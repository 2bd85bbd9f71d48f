/*
 * Lets the analog trigger axes PickX and SelectX act like the Pick and Select buttons. Each Update
 * turns an axis into Down, Hold and Up flags. The public getters return true when the flag is set
 * and otherwise fall back to the real button; any other name returns false. Instance holds
 * whichever object ran Awake last.
 */
using UnityEngine;

public class CustomInput : MonoBehaviour
{
    public static CustomInput Instance { get; private set; }
    private bool RTDown, RTUp, RTHold, RTNextFrame;
    private bool LTDown, LTUp, LTHold, LTNextFrame;
    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        RtTrigger();
        LtTrigger();
    }

    public bool GetButton(string buttonName)
    {
        switch (buttonName)
        {
            case "Pick":    if (!RTHold)  return Input.GetButton("Pick");
                            else return true; 
            case "Select":  if (!LTHold) return Input.GetButton("Select");
                            else return true;     
            default: return false;
        }
    }

    public bool GetButtonDown(string buttonName)
    {
        switch (buttonName)
        {
            case "Pick":    if (!RTDown) return Input.GetButtonDown("Pick");
                            else return true;
            case "Select":  if (!LTDown) return Input.GetButtonDown("Select");
                            else return true;
            default: return false;
        }
    }

    public bool GetButtonUp(string buttonName)
    {
        switch (buttonName)
        {
            case "Pick":    if (!RTUp) return Input.GetButtonUp("Pick");
                            else return true;
            case "Select":  if (!LTUp) return Input.GetButtonUp("Select");
                            else return true;
            default: return false;
        }
    }

    /// <summary>
    /// Trace for a press held three frames then released: frame 1 sets Down and NextFrame, and
    /// frames 2 and 3 clear Down and set Hold. On the release frame Up is set and the rest cleared,
    /// then the block below sets NextFrame, and the frame after that clears Up. The 0.3 threshold
    /// is the press point.
    /// </summary>
    private void RtTrigger()
    {
        if (Input.GetAxis("PickX") >= 0.3f)
        {
            if (RTNextFrame)
            {
                RTDown = false;
                RTHold = true;
            }
            else
            {
                RTDown = true;
                RTUp = false;
                RTNextFrame = true;
            }
        }
        else
        {
            // Up is set once the trigger has been down, even for a single frame.
            if (RTHold || RTDown)
            {
                RTUp = true;
                RTDown = false;
                RTHold = false;
                RTNextFrame = false;
            }
        }
        // NextFrame does double duty: while pressed it marks that Down has been seen, and after
        // release it lets Up survive one more Update before clearing.
        if (RTUp)
        {
            if (RTNextFrame)
            {
                RTUp = false;
                RTNextFrame = false;
            }
            else
            {
                RTNextFrame = true;
            }
        }
    }

    /// <summary>
    /// Same state machine as RtTrigger, for the SelectX axis and the LT flags.
    /// </summary>
    private void LtTrigger()
    {
        if (Input.GetAxis("SelectX") >= 0.3f)
        {
            if (LTNextFrame)
            {
                LTDown = false;
                LTHold = true;
            }
            else
            {
                LTDown = true;
                LTUp = false;
                LTNextFrame = true;
            }
        }
        else
        {
            if (LTHold || LTDown)
            {
                LTUp = true;
                LTDown = false;
                LTHold = false;
                LTNextFrame = false;
            }
        }
        if (LTUp)
        {
            if (LTNextFrame)
            {
                LTUp = false;
                LTNextFrame = false;
            }
            else
            {
                LTNextFrame = true;
            }
        }
    }
}
