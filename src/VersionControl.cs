/*
 * Shows the version in a text field, and Validate compares a received version string with
 * curVersion, swapping the tutorial and carousel for the version screen on mismatch; its buttons
 * open a download page or end the process.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class VersionControl : MonoBehaviour {

    public GameObject uiVersionControl;
    public GameObject uiTutorial;
    public GameObject uiCarousel;
    public Text uiTextField;

    public string curVersion = "1.0";
    // Use this for initialization
    void Start () {

        uiTextField.text = "Version: " + curVersion;

        // On WebGL the label's parent is hidden and this component disabled.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            uiTextField.transform.parent.gameObject.SetActive(false);
            this.enabled = false;
        } 

        
	}

    public bool Validate(string versionRec)
    {
        // Exact, case-sensitive string comparison, so "1.0" and "1.00" count as different.
        if (versionRec != curVersion)
        {
            uiVersionControl.SetActive(true);
            uiTutorial.SetActive(false);
            // The carousel is looked up only when no reference was assigned; either way it hides.
            if (uiCarousel == null)
            {
                uiCarousel = FindObjectOfType<CarouselUIManager>().gameObject;
            }
            uiCarousel.SetActive(false);
            return false;
        }
        return true;
    }


    public void DownloadButtonClick()
    {
        Application.OpenURL("http://www.appvendor.example/download");
        QuitApplication();
    }
    public  void ExitButtonClick()
    {
        QuitApplication();
    }
    private  void QuitApplication()
    {
        // Ends by killing the current process immediately.
        Process.GetCurrentProcess().Kill();
    }

}
