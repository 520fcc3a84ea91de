/*
 * Drives a settings panel for fullscreen, resolution and graphics quality, applying each change as
 * soon as its control changes and saving the choices as JSON in Settings.cfg under the persistent
 * data path. Start wires the control listeners before loading the file, so values restored from
 * the file pass through the same callbacks that apply them. Quality changes are handed to the
 * QualityControl found in the scene at start.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    public GameObject settingsPanel;

    //Ui Items
    public Toggle fullscreenToggle;
    public Dropdown resolutionDropdown;
    public Dropdown qualityDropdown;
    public Button saveButton;
    public Button cancelButton;

    //Private
    public Resolution[] resolutions;
    public GameSettings gameSettings;
    QualityControl qualityControl;

    //Start
    void Start()
    {
        // Seeds settings from the controls' inspector values so the callbacks have an object to
        // write into even when no file exists.
        gameSettings = new GameSettings(fullscreenToggle.isOn, resolutionDropdown.value, qualityDropdown.value);
        qualityControl = FindObjectOfType<QualityControl>();
        resolutions = Screen.resolutions;
        // Listeners must exist before LoadSettings sets the control values, because a control
        // raises onValueChanged only when its value actually changes, and that callback is what
        // applies the loaded setting.
        SetupEvents();
        SetupResolutions();
        SetupPlatform();
        LoadSettings();
        settingsPanel.SetActive(false);
    }

    void SetupEvents()
    {
        fullscreenToggle.onValueChanged.AddListener(delegate
        {
            OnFullscreenToggle();
        });

        resolutionDropdown.onValueChanged.AddListener(delegate
        {
            OnResolutionChange();
        });

        qualityDropdown.onValueChanged.AddListener(delegate
        {
            OnQualityChange();
        });

        saveButton.onClick.AddListener(delegate ()
        {
            OnSaveButtonClicked();
        }
        );

        cancelButton.onClick.AddListener(delegate ()
        {
            OnCancelButtonClicked();
        }
        );
    }

    void SetupResolutions()
    {
        foreach (Resolution res in resolutions)
        {
            // OnResolutionChange uses the dropdown value as an index into resolutions, so these
            // entries line up with the array only while they are the dropdown's only options.
            resolutionDropdown.options.Add(new Dropdown.OptionData(res.ToString()));
        }
        resolutionDropdown.RefreshShownValue();
    }

    //SetupPlatform
    void SetupPlatform()
    {
        //Desktop players and editors
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else
        {
            // Outside desktop players and editors, the resolution and fullscreen controls are
            // locked and saving is disabled; cancel still closes the panel.
            fullscreenToggle.interactable = false;
            resolutionDropdown.interactable = false;
            saveButton.interactable = false;
        }
    }

    //Save/Load
    void SaveSettings()
    {
        string jsonData = JsonUtility.ToJson(gameSettings, true);
        File.WriteAllText(Application.persistentDataPath + "/Settings.cfg", jsonData);
    }

    void LoadSettings()
    {
        //Load from file
        if (File.Exists(Application.persistentDataPath + "/Settings.cfg"))
        {
            try
            {
                gameSettings = JsonUtility.FromJson<GameSettings>(File.ReadAllText(Application.persistentDataPath + "/Settings.cfg"));
                fullscreenToggle.isOn = gameSettings.isFullscreen;
                resolutionDropdown.value = gameSettings.resolutionIndex;
                qualityDropdown.value = gameSettings.quality;
                resolutionDropdown.RefreshShownValue();
            }
            //When load fails fallback to defaults
            catch
            {
                Debug.LogError("Failed to read 'Settings.cfg' file.");
                // On a failed read, settings fall back to the current control values and quality
                // is set to 3, which QualityControl treats as Auto.
                gameSettings = new GameSettings(fullscreenToggle.isOn, resolutionDropdown.value, qualityDropdown.value);
                qualityDropdown.value = 3;
            }
        }
        else
        {
            qualityDropdown.value = 3;
        }
    }

    //Callbacks/Events
    public void OnFullscreenToggle()
    {
        Screen.fullScreen = gameSettings.isFullscreen = fullscreenToggle.isOn;
    }

    public void OnResolutionChange()
    {
        Screen.SetResolution(resolutions[resolutionDropdown.value].width, resolutions[resolutionDropdown.value].height, Screen.fullScreen);
        gameSettings.resolutionIndex = resolutionDropdown.value;
    }

    public void OnQualityChange()
    {
        // Stores the dropdown index in the settings and passes that same value to QualityControl.
        qualityControl.ChangeQuality(gameSettings.quality = qualityDropdown.value);
    }

    public void OnSaveButtonClicked()
    {
        SaveSettings();
        settingsPanel.SetActive(!settingsPanel.activeSelf);
    }

    public void OnCancelButtonClicked()
    {
        // Only hides the panel; changes already applied by the callbacks stay in effect.
        settingsPanel.SetActive(!settingsPanel.activeSelf);
    }
}
