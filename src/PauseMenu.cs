/*
 * Toggles a pause panel with the "Pause" input button, freezing game time and freeing the cursor
 * while it is open. It also stores the look sensitivity and the interface language in PlayerPrefs.
 * Start seeds default values for both keys and reapplies the saved language. The language buttons
 * relabel the two menu texts and save the choice, where 0 means English and 1 Russian.
 */
using UnityEngine;
using TMPro;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject PauseUI;
    [SerializeField]
    private TMP_Text SensitivityText;
    [SerializeField]
    private TMP_Text ExitText;

    // Start is called before the first frame update
    void Start()
    {
        if (!PlayerPrefs.HasKey("Sensitivity")) PlayerPrefs.SetFloat("Sensitivity", 1.0f);
        if (!PlayerPrefs.HasKey("Language")) PlayerPrefs.SetInt("Language", 0);
        PlayerPrefs.Save();
        // The saved language is applied on every start.
        if (PlayerPrefs.GetInt("Language") == 0) SetEng();
        else SetRus();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Pause"))
        {
            // The new state is the inverse of the panel's current one, so each press alternates
            // between open and closed. A timeScale of 0 also halts FixedUpdate-driven physics
            // until the menu closes.
            bool state = !PauseUI.activeSelf;
            PauseUI.SetActive(state);
            if (state)
            {
                Time.timeScale = 0;
                Cursor.lockState = CursorLockMode.None;
            }
            else
            {
                Time.timeScale = 1;
                Cursor.lockState = CursorLockMode.Locked;
            }
            
        }
    }
    public void SensitivitySliderChange(float value)
    {
        // The value is saved immediately, so it survives quitting without another save call.
        PlayerPrefs.SetFloat("Sensitivity", value);
        PlayerPrefs.Save();
    }
    
    public void SetRus()
    {
        PlayerPrefs.SetInt("Language", 1);
        SensitivityText.text = "Чувствительность";
        ExitText.text = "Выход";
        PlayerPrefs.Save();
    }
    public void SetEng()
    {
        PlayerPrefs.SetInt("Language", 0);
        SensitivityText.text = "Sensitivity";
        ExitText.text = "Exit";
        PlayerPrefs.Save();
    }
    public void ExitGame()
    {
        Application.Quit();
    }
}
