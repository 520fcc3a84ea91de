using UnityEngine;
public class DelegateLeftClick : MonoBehaviour {

    // Delegate-Definition
    public delegate void CallbackMethod();

    // Variable for the Delegate-instance
    public CallbackMethod Callback;
    RaycastHit hit;
    Ray ray;

    void Update ()
    {
        if (Input.GetMouseButtonUp(0))
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                // if clicked object is the object, with this script
                if (hit.transform == transform)
                {
                    if (Callback != null) // if there is minimaly one subscriber
                    {
                        Callback();
                    }

                }
            }
        }
    }
}
