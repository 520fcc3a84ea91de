/*
 * Manages one tooltip panel, reached through Instance. ShowTooltip sets the text and arms a
 * half-second delay. DoShow then opens the panel 40 units below the mouse, unless it was hidden in
 * the meantime or the left button is down. Update keeps the visible panel inside the right and
 * bottom screen edges. HideTooltip closes the panel and cancels a pending show.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipView : MonoBehaviour
{
    public Text tooltipText;

    private float showin = 0;
    public bool shouldShow = false;

    private static TooltipView instance;

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    private void Awake()
    {
        instance = this;
        HideTooltip();
    }

    public void ShowTooltip(string text, Vector3 pos)
    {
        if (tooltipText.text != text)
        {
            tooltipText.text = text;
        }

        transform.position = pos;

        shouldShow = true;

        Invoke("DoShow", 0.5f);
    }

    void DoShow()
    {
        if (shouldShow && !Input.GetMouseButton(0))
        {
            // The position passed to ShowTooltip is replaced here by the current mouse position.
            transform.position = Input.mousePosition + Vector3.down * 40;
            gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            Rect rect = GetComponent<RectTransform>().rect;
            if (transform.position.x + rect.width > Screen.width)
            {
                // Shifts the panel left by its overhang. Example: x 1800, width 200 and screen
                // width 1920 move it left by 80.
                transform.Translate(Screen.width - (transform.position.x + rect.width), 0, 0);
            }
            if (transform.position.y < 0)
            {
                transform.Translate(0, -transform.position.y, 0);
            }
        }
    }

    public void HideTooltip()
    {
        shouldShow = false;
        gameObject.SetActive(false);
        CancelInvoke();
    }

    public static TooltipView Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TooltipView>();
            }

            return instance;
        }
    }
}
