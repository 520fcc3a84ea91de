/*
 * Shrinks the button to 0.8 scale over 0.7 seconds while pressed and grows it back to full size on
 * release, using iTween.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonPressEffects : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    Button bttn;

    // Use this for initialization
    void Start () {
        bttn = this.gameObject.GetComponent<Button>();
    }

    public void OnPointerDown( PointerEventData eventData ) {
        // Stopping running tweens first keeps a shrink and a grow from acting on the object
        // together.
        iTween.Stop(this.gameObject);
        iTween.ScaleTo( this.gameObject, new Vector3( 0.8f, 0.8f, 0.8f ), 0.7f );
    }

    public void OnPointerUp( PointerEventData eventData ) {
        iTween.Stop( this.gameObject );
        iTween.ScaleTo( this.gameObject, new Vector3( 1.0f, 1.0f, 1.0f ), 0.7f );
    }
}
