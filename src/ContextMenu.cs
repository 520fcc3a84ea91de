/*
 * Provides a base UI menu that opens at the mouse position and, when closed, parks itself far off
 * screen so it cannot be clicked. Awake closes it, so every menu starts hidden.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class ContextMenu : MonoBehaviour
{
    public bool open { get; private set; }

    protected virtual void Awake() {
        Close();
    }

    protected virtual void Update() { 
    }

    public virtual void Open() {
        open = true;
        transform.position = Input.mousePosition;

        EnsureOnScreen();
    }

    public virtual void Close() {
        open = false;
        // move away so we cant be clicked
		transform.position = new Vector3(-1000, -1000, 0);
    }

    /// <summary>
    /// Treats the position as the panel's top edge: if the panel would extend below the screen
    /// bottom, it is raised until its full height fits.
    /// </summary>
    private void EnsureOnScreen() {
        if (transform.position.y - GetComponent<RectTransform>().rect.height < 0) {
            transform.position = new Vector3(transform.position.x, GetComponent<RectTransform>().rect.height, transform.position .z);
        }
    }
}
