using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Scrolls back and forth on its own until the user starts dragging.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class AutoScrollRect : MonoBehaviour, IBeginDragHandler {

    public bool horizontal, vertical;


    ScrollRect scrollRect;
    public float speed = 10.0f;
    bool increase = true;
    float relativeSpeed = 1.0f;
    // Use this for initialization
    void Start () {
        scrollRect = this.GetComponent<ScrollRect>();
    }

    void FixedUpdate () {
        // The row's own axis: x, or y when it scrolls only vertically.
        float position = horizontal ? scrollRect.normalizedPosition.x : scrollRect.normalizedPosition.y;
        // Reversing at the end it moves towards keeps the scroll moving between 0 and 1.
        if (position >= 1.0f && speed > 0) {
            speed*=-1;
        }
        if (position <= 0.0f && speed < 0) {
            speed*=-1;
        }

        // Speed is in pixels per second, turned into a normalized step by dividing by the content
        // width (height on a vertical row). Example: 10 px/s over 1000 px at 0.02 s gives 0.0002.
        Vector2 size = scrollRect.content.GetComponent<RectTransform>().sizeDelta;
        relativeSpeed = speed * Time.deltaTime / (horizontal ? size.x : size.y);
        scrollRect.normalizedPosition += new Vector2( horizontal ? relativeSpeed : 0, vertical ? relativeSpeed : 0 );
    }

    public void OnBeginDrag( PointerEventData data ) {
        // Any drag turns auto scrolling off for good; nothing here turns it back on.
        this.enabled = false;
    }
}
