/*
 * Edits one PathNode's name and walkthrough position; PathNode sets currentNode before the menu
 * opens. Path-type nodes take no walkthrough number, and the field shows N/A, rewritten every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathNodeContextMenu : ContextMenu
{

	public PathNode currentNode;

	[SerializeField]
	private InputField nameField, walkField;
	    [SerializeField]
	private Button walkUpButton, walkDownButton;

	protected override void Update()
	{
		if (currentNode != null && currentNode.type == PathNode.Type.Path) {
			walkField.text = "N/A";
		}
	}

	public override void Open()
	{
		base.Open();

		nameField.text = currentNode.name;
		walkField.text = currentNode.walkthroughNum.ToString ();
	}

	public void SetPathNodeName(string name)
	{
		currentNode.name = name;
        // Renaming a node also calls the input controller's floor navigation helper.
        InputController.instance.FloorNavigateHelper();

	}

	public void SetAreaNodeWalkthroughPos(string value)
	{

		if (currentNode.type == PathNode.Type.Path) {
			return;
		}

		int walkNum;
		if (int.TryParse (value, out walkNum)) {
			// Parsed values are clamped at 0, so "-3" becomes 0 and the node leaves the tour; text
			// that does not parse leaves the number unchanged.
			currentNode.walkthroughNum = Mathf.Max(0,walkNum);
			walkField.text = currentNode.walkthroughNum.ToString ();
		} else {
			Debug.LogError ("Failed to parse path node walkthrough position string.");
		}

	}

	public void IncrementAreaNodeWalkthroughPos()
	{
		if (currentNode.type == PathNode.Type.Path) {
			return;
		}

		currentNode.walkthroughNum += 1;
		walkField.text = currentNode.walkthroughNum.ToString ();
	}

	public void DecrementAreaNodeWalkthroughPos()
	{

		if (currentNode.type == PathNode.Type.Path) {
			return;
		}

		// Decrementing stops at 0.
		currentNode.walkthroughNum = Mathf.Max (0, currentNode.walkthroughNum - 1);
		walkField.text = currentNode.walkthroughNum.ToString ();
	}

}
