/*
 * Plays the clip "Take 001" from a child Animation forward to open and in reverse to close when
 * the object is clicked, ignoring clicks that land on UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DoorOpenClose : MonoBehaviour {

    public bool open = false;
    Animation anim;
    // Use this for initialization
    void Start()
    {
        anim = gameObject.GetComponentInChildren<Animation>();
    }

    public void OnMouseUpAsButton()
    {
        // Clicks over an EventSystem UI element return early, so buttons drawn over the scene do
        // not toggle the door.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            return;
        if (InputController.instance != null)
        {
            
        }
        if (open == false)
        {
            anim["Take 001"].speed = 1.0f;
            anim.Play();
            open = true;
        }
        else
        {
            // Reverse playback from a stopped clip needs its time moved to the end first;
            // otherwise it would begin at zero and end at once.
            anim["Take 001"].speed = -1.0f;
            if (!anim.isPlaying)
            {
                anim["Take 001"].time = anim["Take 001"].length;
            }
            anim.Play();
            open = false;
        }
    }
}
