/*
 * Links a carousel button to CarouselUIManager. Clicks always go to the manager, and drags do only
 * when isNavigation is false. Activate shows the next level of the menu, and Deactivate hides a
 * whole subtree.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CarouselUIElement : MonoBehaviour {

    public bool isNavigation;
    [HideInInspector]
    public CarouselContent content;
    public Button contentButton;

    CarouselUIManager carouselUiMngr;

    public List<CarouselUIElement> childElement = new List<CarouselUIElement>(); //Gets loaded automatically when initialized

    // Use this for initialization
    void Start () {
        content = this.GetComponent<CarouselContent>();
        contentButton = this.GetComponent<Button>();
        carouselUiMngr = FindObjectOfType<CarouselUIManager>();
        // Missing parts turn the component off, but Start still goes on to gather children.
        if (content == null || contentButton == null || carouselUiMngr == null) {
            this.enabled = false;
        }

        // Hidden children count too, since Activate is what shows them.
        CarouselUIElement[] tempArr = this.GetComponentsInChildren<CarouselUIElement>(true);
        for (int i = 0; i < tempArr.Length; i++) {
            // Only direct children are kept; deeper elements belong to their own parent's list.
            if (tempArr[i] != this && tempArr[i].transform.parent == this.transform) {
                childElement.Add( tempArr[i] );
            }
        }
    }

    public void OnClick() {
        carouselUiMngr.ContentButtonClick( this );
    }

    public void BeginDrag() {
        if (!isNavigation) {
            carouselUiMngr.BeginDrag( this );
        }
    }

    public void EndDrag() {
        if (!isNavigation) {
            carouselUiMngr.EndDrag( this );
        }
    }

    public void Activate() {
        for (int i = 0; i < childElement.Count; i++) {
            // Shows only the next level; their own children stay as they were.
            childElement[i].contentButton.gameObject.SetActive( true );
        }
    }

    public void Deactivate() {
        for (int i = 0; i < childElement.Count; i++) {
            // Hides children recursively before hiding this button, so the whole branch below
            // closes.
            childElement[i].Deactivate();
        }

        contentButton.gameObject.SetActive( false );
    }
}
