/*
 * Shows or hides a delete button tied to this object. A right-click on the object toggles the
 * button, and a left-click on it hides the button. Start hooks the button's DelegateLeftClick
 * callback to CallbackTest, which reports a cancelled asset load to the CarouselUIManager.
 */
using UnityEngine;

public class DraggableObjectController : MonoBehaviour
{
    RaycastHit hit;
    Ray ray;
    public GameObject delBtn;

    private void Start()
    {
        // Without a delete button the component disables itself, so Update never runs.
        if (delBtn == null)
        {
            enabled = false;
            return;
        }
        DelegateLeftClick del = delBtn.GetComponent<DelegateLeftClick>();
        // Plain assignment replaces any earlier subscriber instead of adding one.
        del.Callback = new DelegateLeftClick.CallbackMethod(CallbackTest);
    }
    // Update is called once per frame
    void Update()
    {
        // Both branches cast a ray from the main camera at the mouse and act only when the hit
        // transform is this object's own transform.
        if (Input.GetMouseButtonUp(1))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform == transform)
                {
                    delBtn.SetActive(!delBtn.activeSelf);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform == transform)
                {
                    delBtn.SetActive(false);
                }
            }
        }
    }

    public void CallbackTest()
    {
        Debug.Log("CALLBACK TEST");
        // This searches the scene for the first active CarouselUIManager each time the delete
        // button fires.
        FindObjectOfType<CarouselUIManager>().AssetLoadCancelled();
    }
}
