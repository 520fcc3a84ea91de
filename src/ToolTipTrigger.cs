/*
 * While the pointer is over the element or the element is selected, this shows an icon's text
 * label and fades its image toward low alpha. Pointer exit or deselect hides the label and fades
 * the image back. Hover does not start while the left mouse button is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolTipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    public string text;
    public Text iconText;
    public Image iconImage;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Input.GetMouseButton(0))
            StartHover(new Vector3(eventData.position.x, eventData.position.y - 30f, 0));
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (!Input.GetMouseButton(0))
            StartHover(transform.position);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        StopHover();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        StopHover();
    }

    void StartHover(Vector3 position)
    {
        if (iconText.gameObject != null)
            iconText.enabled = true;
        // The fade to 0.15 alpha runs over 0.35 seconds; the false argument makes it follow
        // Time.timeScale.
        if (iconImage.gameObject != null)
            iconImage.CrossFadeAlpha(0.15f, 0.35f, false);
    }

    void StopHover()
    {
        if (iconText.gameObject != null)
            iconText.enabled = false;
        if (iconImage.gameObject != null)
            iconImage.CrossFadeAlpha(1.0f, 0.35f, false);
    }
}
