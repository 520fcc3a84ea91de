using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour {

	/// <summary>
	/// Attach this script as a parent of the While Panel.
	/// The Animator is also put on the parent of the While Panel and the Animation Cotroller is configured
	/// to control the Alpha of of the canvas group for fading the panel in and out.
	/// </summary>
	
	public Text titleText; //text variable for changing text (EX: "Loading...")
	public Image percentageImage; //UI image element for animating the progress bar as it fills with color
	public Image panelObj; //The white panel object attached to this script
	/// <summary>
	/// Start sets this to false and SetLoaderStatus keeps it equal to !isLoading, so the inspector
	/// value does not last.
	/// </summary>
	[SerializeField] bool loaded; //initial state of LoadingBar
	bool isLoading = true; //current state of LoadingBar
	
	//Used to check the current state of the Progress bar.
	public bool IsLoading {
		get { 
			return isLoading;
		}
	}

	//use this variable to check to see if we have a loaded bundle
	public bool Loaded {
		get {
			return loaded;
		}
	}
	
	// Use this for initialization
	void Start () {
		//set the visibility of the progress bar based on the current state
		SetLoaderStatus(false);
		loaded = false;
	}

	/// <summary>
	/// Sets the percentage and image fill amount of the loading bar.
	/// The percentage is multiplied by 100 to allow that amount to be seen in the text of the progress bar at the current percentage  located through the code.
	/// </summary>
	public void SetPercentage(float percent) {
		//multiply by 100 and show the current percent in text form
		titleText.text = "Loading - " + (percent * 100).ToString("F1") + "%";
		
		//set the fill amount of the progress bar according the the numerical parameter type float
		
		percentageImage.fillAmount = percent;
	}

	/// <summary>
	/// Sets status of the progress bar - use this before loading other file bundles to start the progress indicator
	/// as well as when you have finished load your game objects and need the progress bar to finish.
	/// </summary>
	public void SetLoaderStatus(bool bValue) {
		titleText.gameObject.SetActive (bValue);
		titleText.gameObject.SetActive (bValue);
		percentageImage.gameObject.SetActive (bValue);
		panelObj.gameObject.SetActive (bValue);
		
		isLoading = bValue;
		loaded = !bValue;
	}
}
