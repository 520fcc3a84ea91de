/*
 * Holds a floor index and a child index for a UI button. When clicked, it copies both into
 * InputController and then calls its floor navigation.
 */
using UnityEngine;

public class FloorTagHolderHelper : MonoBehaviour {
	public int floorIndex;
	public int floorChildIndex;

	// Use this for initialization
	public void Start () {
		GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
	}
	
	public void ChangeButtonIndex()
	{
		InputController.instance.floorIndex = floorIndex;
		InputController.instance.floorChildIndex = floorChildIndex;
		InputController.instance.FloorNavigateHelper();
	}
}
