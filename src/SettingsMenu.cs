/*
 * Binds the settings panel's controls to QualitySettings, PersistentData and PlayerPrefs. Start
 * fills the dropdowns and sets each control from current values; each Changed handler writes its
 * control's value back, and the Direction methods step a dropdown, clamp it and then call the
 * matching Changed handler.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.Scripts;

public class SettingsMenu : MonoBehaviour
{
    [Header("Graphics")]
    public Dropdown QualityDropdown;
    public Dropdown AADropdown;
    public Toggle VsyncToggle;

    [Header("Sound")]
    public Slider MasterVolumeSlider;

    [Header("Credits")]
    public GameObject CreditsTab;
    public TMP_Text CreditsText;
    public GameObject pausePanel;
    public GameObject backButton;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(UnityEngine.Time.fixedTime + " SettingsMenu start");
        // In the scene at build index 1 the credits tab is hidden; in every other scene the back
        // button is hidden instead.
        if (SceneManager.GetActiveScene() == SceneManager.GetSceneByBuildIndex(1))
        {
            CreditsTab.SetActive(false);
        }
        else
        {
            backButton.SetActive(false);
        }


        // Options are appended, so dropdown indexes line up with quality levels only if the
        // dropdown starts with no options. Empty names are shown as the text null.
        foreach (string qualityName in QualitySettings.names)
        {
            QualityDropdown.options.Add(new Dropdown.OptionData(string.IsNullOrEmpty(qualityName) ? "null" : qualityName.Trim()));
        }
        QualityDropdown.value = QualitySettings.GetQualityLevel();
        QualityDropdown.RefreshShownValue();

        VsyncToggle.isOn = (QualitySettings.vSyncCount > 0);

        MasterVolumeSlider.value = PersistentData.VolumeLevel;

        AADropdown.ClearOptions();
        // The five labels map by position to PersistentData.AntiAliasing values 0 to 4.
        AADropdown.AddOptions(new System.Collections.Generic.List<string> { "None", "Fair", "Good", "Better", "Best" });
        AADropdown.value = PersistentData.AntiAliasing;
        AADropdown.RefreshShownValue();

        Debug.Log	( string.Format("{0} SettingsMenu AADropdown.value {1}", UnityEngine.Time.fixedTime, AADropdown.value ));
    }

    public void OpenSettings()
    {
        this.gameObject.SetActive(true);
        if (pausePanel != null)
            pausePanel.SetActive(false);
        // Frees the cursor so the menu can be clicked.
        Cursor.lockState = CursorLockMode.None;
    }

    public void CloseSettings()
    {
        this.gameObject.SetActive(false);
        if (pausePanel != null)
            pausePanel.SetActive(false);
    }

    public void QualityDropdownChanged()
    {

        QualitySettings.SetQualityLevel(QualityDropdown.value, true);
        Debug.Log(UnityEngine.Time.fixedTime + " QualityDropdownChanged QualitySettings.QualityLevel " + QualitySettings.GetQualityLevel() + " ");
    }

    public void AADropdownChanged()
    {

        // Only stores the index; this handler does not touch QualitySettings.
        PersistentData.AntiAliasing = AADropdown.value;
        Debug.Log(UnityEngine.Time.fixedTime + " AADropdownChanged QualitySettings.antiAliasing " + AADropdown.value + " ");
    }

    public void QualityDirection(bool left)
    {

        if (left)
            QualityDropdown.value--;
        else
            QualityDropdown.value++;
        // Clamps the stepped index, then applies it through QualityDropdownChanged.
        QualityDropdown.value = Mathf.Max(0, Mathf.Min(QualityDropdown.value, QualityDropdown.options.Count));
        QualityDropdownChanged();
    }

    public void AADirection(bool left)
    {

        if (left)
            AADropdown.value--;
        else
            AADropdown.value++;
        Debug.Log(UnityEngine.Time.fixedTime + string.Format(" SettingsMenu 2 AADropdown.value {0}",  AADropdown.value));
        // Same clamp-then-apply order as QualityDirection.
        AADropdown.value = Mathf.Max(0, Mathf.Min(AADropdown.value, AADropdown.options.Count));
        Debug.Log(UnityEngine.Time.fixedTime + string.Format(" SettingsMenu 3 AADropdown.value {0}",  AADropdown.value));
        AADropdownChanged();
    }

    public void VsyncToggleChanged()
    {
        // Start treats any vSyncCount above zero as on; turning it on here always sets 1.
        QualitySettings.vSyncCount = VsyncToggle.isOn ? 1 : 0;
    }

    public void MasterVolumeChanged()
    {
        // Saved under the VolumeLevel key so it lasts beyond the session, and mirrored in
        // PersistentData for the running game.
        PlayerPrefs.SetFloat("VolumeLevel", MasterVolumeSlider.value);
        PersistentData.VolumeLevel = MasterVolumeSlider.value;
    }
}
