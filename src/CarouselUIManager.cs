/*
 * Builds and runs a browsing carousel. Once the content manager has finished loading data, Init
 * creates one button per category and supplier, each sized to its texture's aspect ratio.
 * ContentButtonClick moves down a level: a category or supplier fills the product group, a product
 * fills the variation group, and a variation starts a drag that places a scene object.
 * DisableContentMenu destroys the product and variation buttons before each rebuild, and
 * isLoadingContentElements blocks the navigation buttons while a load coroutine runs. During a
 * drag, Update moves the object to the pointer each frame until the next mouse press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CarouselUIManager : MonoBehaviour {

    public GameObject navigationMenu;
    public GameObject contentMenu;
    public GameObject loadingText;
    public ScrollRect scrollRect;
    public Button categoriesNavButton, suppliersNavButton, productsNavButton, variationsNavButton, btnHide;
    public Color selectedColor, deselectedColor;

    public int maxButtonHeight = 64;
    /// <summary>
    /// Parent groups for generated buttons. grpProducts and grpVariations are also looked up
    /// through GetComponentsInChildren on themselves, so DisableContentMenu has to skip the group
    /// entry.
    /// </summary>
    public CarouselUIElement grpCategories, grpSuppliers, grpProducts, grpVariations;

    /// <summary>
    /// Every generated button is appended here. Product and variation entries are removed when
    /// DisableContentMenu destroys them. Category and supplier entries are never removed.
    /// </summary>
    public List<CarouselUIElement> uiElementList = new List<CarouselUIElement>();
    /// <summary>
    /// Placeholders created by BeginDrag. EndDrag, AssetFinishedLoading and AssetLoadCancelled each
    /// take the last entry, so they assume the newest placeholder belongs to the current drag.
    /// </summary>
    public List<GameObject> dragObjInstances = new List<GameObject>();

    public GameObject draggableObjPrefab;
    public GameObject contentPrefab;
    public Texture defaultButtonTexture;

    private CarouselContentManager contentManager;
    /// <summary>
    /// The object that follows the pointer. It starts as the placeholder and is switched to the
    /// loaded asset by AssetFinishedLoading, so EndDrag may act on either one.
    /// </summary>
    private GameObject curDragObj;
    private bool isHidden = false;
    public bool isDragging = false;
    private Vector3 initClickPoint, endClickPoint;
    private Ray ray;
    private RaycastHit hit;
    private float dragMinDistance = 1.0f;
    /// <summary>
    /// True from the start of a load coroutine until its buttons are built. Only the three
    /// nav-button handlers check it; ContentButtonClick does not.
    /// </summary>
    private bool isLoadingContentElements = false;

    /// <summary>
    /// The category or supplier element whose products were last opened. ProductsButtonClick
    /// replays it to rebuild the product list. Product clicks leave it unchanged.
    /// </summary>
    private CarouselUIElement currSource;
    /// <summary>
    /// The variation being dragged; Update hands it to EndDrag.
    /// </summary>
    private CarouselUIElement currVariation;

    // Use this for initialization
    void Start () {
        // Takes the first CarouselContentManager in the scene. Init and every load coroutine read
        // data from it.
        this.contentManager = FindObjectOfType<CarouselContentManager>();
        StartCoroutine(Init());
        DisableNavMenu();
	}

    // Update is called once per frame
    void Update () {
        // While dragging, a left mouse press ends the drag and skips the move for that frame. Any
        // other frame moves the object to the pointer.
        if (isDragging) {
            if (Input.GetMouseButtonDown(0)) {
                EndDrag(currVariation);
                return;
            }
            DragObject();
        }
	}

    /// <summary>
    /// Polls IsLoadingContentData once per frame, then builds the category buttons followed by the
    /// supplier buttons. The loading flag and text stay on for the whole build. Each button costs
    /// one WaitForEndOfFrame, so N entries take at least N frames.
    /// </summary>
    IEnumerator Init() {
        isLoadingContentElements = true;
        loadingText.SetActive(true);
        while (contentManager.IsLoadingContentData) {
            yield return null;
        }

        // Both groups are shrunk to zero scale while children are added. They are restored after
        // both loops finish.
        grpCategories.transform.localScale = Vector3.zero;
        grpSuppliers.transform.localScale = Vector3.zero;

        for (int i = 0; i < contentManager.categories.Length; i++) {
            GameObject newObj = Instantiate(contentPrefab);
            // Children get local position zero and unit scale after parenting, so the group's zero
            // scale does not carry into their own transforms.
            newObj.transform.parent = grpCategories.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;

            CarouselContent content = newObj.GetComponent<CarouselContent>();
            content.type = ContentType.Category;
            content.category = contentManager.categories[i];
            newObj.name = content.category.name;

            CarouselUIElement element = newObj.GetComponent<CarouselUIElement>();
            Sprite newSprite = Sprite.Create(content.category.texture, new Rect(0, 0, content.category.texture.width, content.category.texture.height), new Vector2(0.5f, 0.5f));
            if (element.contentButton == null) {
                element.contentButton = element.GetComponent<Button>();
            }

            // The RectTransform height is read only after this yield, at end of frame. The new
            // button's size is therefore taken after it has been parented and scaled.
            yield return new WaitForEndOfFrame();
            element.contentButton.image.sprite = newSprite;
            RectTransform rect = element.GetComponent<RectTransform>();
            // Scales the button width to keep the texture's aspect at the current rect height.
            // Example: a 512x256 texture with a 64-high rect gives multiplier 256/64 = 4 and width
            // 512/4 = 128, so the button is 128x64. The int height is divided by a float, so no
            // integer truncation happens.
            float multiplier = content.category.texture.height / rect.rect.height;
            rect.sizeDelta = new Vector2(content.category.texture.width / multiplier, rect.rect.height);
            
            uiElementList.Add(element);
        }

        for (int i = 0; i < contentManager.suppliers.Length; i++) {
            GameObject newObj = Instantiate(contentPrefab);
            newObj.transform.parent = grpSuppliers.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;

            CarouselContent content = newObj.GetComponent<CarouselContent>();
            content.type = ContentType.Supplier;
            content.supplier = contentManager.suppliers[i];
            newObj.name = content.supplier.name;

            CarouselUIElement element = newObj.GetComponent<CarouselUIElement>();
            Sprite newSprite = Sprite.Create(content.supplier.texture, new Rect(0, 0, content.supplier.texture.width, content.supplier.texture.height), new Vector2(0.5f, 0.5f));
            if (element.contentButton == null) {
                element.contentButton = element.GetComponent<Button>();
            }

            yield return new WaitForEndOfFrame();
            element.contentButton.image.sprite = newSprite;
            RectTransform rect = element.GetComponent<RectTransform>();
            float multiplier = content.supplier.texture.height / rect.rect.height;
            rect.sizeDelta = new Vector2(content.supplier.texture.width / multiplier, rect.rect.height);

            uiElementList.Add(element);
        }
        grpSuppliers.transform.localScale = Vector3.one;
        grpCategories.transform.localScale = Vector3.one;
        isLoadingContentElements = false;
        loadingText.SetActive(false);
        // Called after the flag is cleared, because CategoriesButtonClick returns early while
        // isLoadingContentElements is true.
        CategoriesButtonClick();
    }

    /// <summary>
    /// Starts a texture load for the category's children and waits each frame for IsLoadingTextures
    /// to clear. It then builds one product button per child under grpProducts, sized the same way
    /// as in Init.
    /// </summary>
    IEnumerator LoadCategoryContent(CarouselCategory content) {
        isLoadingContentElements = true;
        loadingText.SetActive(true);
        contentManager.LoadContentTextures(content);

        while (contentManager.IsLoadingTextures) {
            yield return null;
        }
        grpProducts.transform.localScale = Vector3.zero;

        for (int i = 0; i < content.childContent.Count; i++) {
            GameObject newObj = Instantiate(contentPrefab);
            newObj.transform.parent = grpProducts.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;

            CarouselContent childContent = newObj.GetComponent<CarouselContent>();
            childContent.type = ContentType.Product;
            // Children are treated as products. The `as` cast yields null for any other type, and
            // the name read on the next line needs a product.
            childContent.product = content.childContent[i] as CarouselProduct;
            newObj.name = childContent.product.name;

            CarouselUIElement element = newObj.GetComponent<CarouselUIElement>();
            Sprite newSprite = Sprite.Create(childContent.product.texture, new Rect(0, 0, childContent.product.texture.width, childContent.product.texture.height), new Vector2(0.5f, 0.5f));
            if (element.contentButton == null) {
                element.contentButton = element.GetComponent<Button>();
            }

            yield return new WaitForEndOfFrame();
            element.contentButton.image.sprite = newSprite;
            RectTransform rect = element.GetComponent<RectTransform>();
            float multiplier = childContent.product.texture.height / rect.rect.height;
            rect.sizeDelta = new Vector2(childContent.product.texture.width / multiplier, rect.rect.height);

            uiElementList.Add(element);
        }
        grpProducts.transform.localScale = Vector3.one;
        isLoadingContentElements = false;
        loadingText.SetActive(false);
    }

    /// <summary>
    /// Same steps as LoadCategoryContent but for a supplier's children. Both fill grpProducts, so
    /// the product group shows whichever source was opened last.
    /// </summary>
    IEnumerator LoadSupplierContent(CarouselSupplier content) {
        isLoadingContentElements = true;
        loadingText.SetActive(true);
        contentManager.LoadContentTextures(content);

        while (contentManager.IsLoadingTextures) {
            yield return null;
        }
        grpProducts.transform.localScale = Vector3.zero;

        for (int i = 0; i < content.childContent.Count; i++) {
            GameObject newObj = Instantiate(contentPrefab);
            newObj.transform.parent = grpProducts.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;

            CarouselContent childContent = newObj.GetComponent<CarouselContent>();
            childContent.type = ContentType.Product;
            childContent.product = content.childContent[i] as CarouselProduct;
            newObj.name = childContent.product.name;

            CarouselUIElement element = newObj.GetComponent<CarouselUIElement>();
            Sprite newSprite = Sprite.Create(childContent.product.texture, new Rect(0, 0, childContent.product.texture.width, childContent.product.texture.height), new Vector2(0.5f, 0.5f));
            if (element.contentButton == null) {
                element.contentButton = element.GetComponent<Button>();
            }

            yield return new WaitForEndOfFrame();
            element.contentButton.image.sprite = newSprite;
            RectTransform rect = element.GetComponent<RectTransform>();
            float multiplier = childContent.product.texture.height / rect.rect.height;
            rect.sizeDelta = new Vector2(childContent.product.texture.width / multiplier, rect.rect.height);

            uiElementList.Add(element);
        }
        grpProducts.transform.localScale = Vector3.one;
        isLoadingContentElements = false;
        loadingText.SetActive(false);
    }

    /// <summary>
    /// Loads textures for a product's children and builds variation buttons under grpVariations.
    /// These buttons start a drag rather than opening another level.
    /// </summary>
    IEnumerator LoadProductContent(CarouselProduct content) {
        isLoadingContentElements = true;
        loadingText.SetActive(true);
        contentManager.LoadContentTextures(content);

        while (contentManager.IsLoadingTextures) {
            yield return null;
        }
        grpVariations.transform.localScale = Vector3.zero;

        for (int i = 0; i < content.childContent.Count; i++) {
            GameObject newObj = Instantiate(contentPrefab);
            newObj.transform.parent = grpVariations.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;

            CarouselContent childContent = newObj.GetComponent<CarouselContent>();
            childContent.type = ContentType.Variation;
            childContent.variation = content.childContent[i] as CarouselVariation;
            newObj.name = childContent.variation.name;

            CarouselUIElement element = newObj.GetComponent<CarouselUIElement>();
            Sprite newSprite = Sprite.Create(childContent.variation.texture, new Rect(0, 0, childContent.variation.texture.width, childContent.variation.texture.height), new Vector2(0.5f, 0.5f));
            if (element.contentButton == null) {
                element.contentButton = element.GetComponent<Button>();
            }

            yield return new WaitForEndOfFrame();
            element.contentButton.image.sprite = newSprite;
            RectTransform rect = element.GetComponent<RectTransform>();
            float multiplier = childContent.variation.texture.height / rect.rect.height;
            rect.sizeDelta = new Vector2(childContent.variation.texture.width / multiplier, rect.rect.height);

            uiElementList.Add(element);
        }
        grpVariations.transform.localScale = Vector3.one;
        isLoadingContentElements = false;
        loadingText.SetActive(false);
    }

    /// <summary>
    /// Ignored while a load runs. It clears nav state and dynamic buttons, shows the categories
    /// group and makes it the scroll rect's content. Only these two labels are recoloured, because
    /// DisableNavMenu already resets the other two.
    /// </summary>
    public void CategoriesButtonClick() {
        if (isLoadingContentElements) { return; }
        DisableNavMenu();
        DisableContentMenu();
        grpCategories.gameObject.SetActive(true);
        categoriesNavButton.GetComponentInChildren<Text>().color = selectedColor;
        suppliersNavButton.GetComponentInChildren<Text>().color = deselectedColor;
        scrollRect.content = grpCategories.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Mirror of CategoriesButtonClick for the suppliers group. Switching between the two never
    /// rebuilds buttons, since both are built once in Init.
    /// </summary>
    public void SuppliersButtonClick() {
        if (isLoadingContentElements) { return; }
        DisableNavMenu();
        DisableContentMenu();
        grpSuppliers.gameObject.SetActive(true);
        categoriesNavButton.GetComponentInChildren<Text>().color = deselectedColor;
        suppliersNavButton.GetComponentInChildren<Text>().color = selectedColor;
        scrollRect.content = grpSuppliers.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Rebuilds the product list by replaying the stored source click. It does nothing until a
    /// category or supplier has been opened.
    /// </summary>
    public void ProductsButtonClick() {
        if (isLoadingContentElements) { return; }
        if (currSource != null) {
            ContentButtonClick(currSource);
        }
    }

    /// <summary>
    /// Acts on the clicked element's content type. Category and supplier clicks label the products
    /// nav with the source name and load products. A product click keeps the products nav label
    /// from the earlier source, adds a variations nav and loads variations. A variation click
    /// starts a drag with no rebuild.
    /// </summary>
    public void ContentButtonClick(CarouselUIElement uiElement) {
        switch (uiElement.content.type) {
            case ContentType.Category:
                DisableNavMenu();
                DisableContentMenu();
                productsNavButton.gameObject.SetActive(true);
                productsNavButton.GetComponentInChildren<Text>().color = selectedColor;
                productsNavButton.GetComponentInChildren<Text> ().text = uiElement.content.category.name;
                StartCoroutine(LoadCategoryContent(uiElement.content.category));
                // Set right after StartCoroutine. The coroutine has only run up to its first
                // yield, so the scroll rect points at the product group while its buttons are
                // still being added.
                scrollRect.content = grpProducts.GetComponent<RectTransform>();
                currSource = uiElement;
                break;
            case ContentType.Supplier:
                DisableNavMenu();
                DisableContentMenu();
                productsNavButton.gameObject.SetActive(true);
                productsNavButton.GetComponentInChildren<Text>().color = selectedColor;
                productsNavButton.GetComponentInChildren<Text> ().text = uiElement.content.supplier.name;
                StartCoroutine(LoadSupplierContent(uiElement.content.supplier));
                scrollRect.content = grpProducts.GetComponent<RectTransform>();
                currSource = uiElement;
                break;
            case ContentType.Product:
                DisableNavMenu();
                DisableContentMenu();
                productsNavButton.gameObject.SetActive(true);
                // The products nav is reactivated after DisableNavMenu hid it, but its colour
                // stays deselected. The variations nav is shown as the selected level instead.
                variationsNavButton.gameObject.SetActive(true);
                variationsNavButton.GetComponentInChildren<Text>().text = uiElement.content.product.name;
                variationsNavButton.GetComponentInChildren<Text>().color = selectedColor;
                StartCoroutine(LoadProductContent(uiElement.content.product));
                scrollRect.content = grpVariations.GetComponent<RectTransform>();
                break;
            case ContentType.Variation:
                Debug.Log("Selected model: " + uiElement.content.variation.name);
                currVariation = uiElement;
                BeginDrag(uiElement);
                break;
        }
    }

    public void HideButtonClick(Transform carouselTransform) {
        // isHidden is read before it is flipped. When hidden, both menus are activated again; when
        // shown, both are deactivated.
        navigationMenu.SetActive(isHidden);
        contentMenu.SetActive(isHidden);
        // Mirrors the hide button's local y through its parent's origin on each toggle, for
        // example y = -40 becomes 40 and back again.
        btnHide.transform.localPosition = new Vector3(btnHide.transform.localPosition.x, btnHide.transform.localPosition.y * -1, btnHide.transform.localPosition.z);
        isHidden = !isHidden;
        // The label names the action the next click will perform.
        btnHide.GetComponentInChildren<Text>().text = isHidden ? "Show" : "Hide";
    }

    /// <summary>
    /// Only variations can be dragged. Before a new drag it destroys every inactive object in
    /// instantiatedObjArray. A placeholder with a thumbnail then follows the pointer while
    /// LoadAssetBundle runs.
    /// </summary>
    public void BeginDrag(CarouselUIElement element) {
        if (element.content.type != ContentType.Variation) { return; }
        // Iterates over a ToArray copy because entries are removed from the list inside the loop.
        foreach (GameObject asset in contentManager.instantiatedObjArray.ToArray()) {
            if (!asset.activeSelf) {
                contentManager.instantiatedObjArray.Remove(asset);
                Destroy(asset);
            }
        }

        isDragging = true;
        InputController.instance.manipulationType = ManipulationType.translating;
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Physics.Raycast(ray, out hit);
        initClickPoint = hit.point;
        GameObject newObj = Instantiate(draggableObjPrefab);
        dragObjInstances.Add(newObj);
        curDragObj = newObj;
        element.content.LoadAssetBundle();

        // Copies the variation texture's pixels into a new Texture2D, so resizing the thumbnail
        // leaves the button's texture untouched. GetPixels32 needs a readable source texture.
        Texture2D texture = new Texture2D(element.content.variation.texture.width, element.content.variation.texture.height);
        Color32[] texturePixels = element.content.variation.texture.GetPixels32();
        texture.SetPixels32(texturePixels);
        texture.Apply();

        // Asks for a 100-pixel-high size with the same aspect. For example, a 400x200 texture
        // gives ratio 0.5 and a requested 200x100. The sprite rect below reads the texture's size
        // after this call.
        float ratio = 100.0f / texture.height;

        TextureScale.Bilinear(texture, (int)(texture.width * ratio), 100);

        Sprite spriteThumbnail = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        newObj.GetComponentInChildren<SpriteRenderer>().sprite = spriteThumbnail;
        newObj.name = element.content.variation.name;
        // Placeholders are parented under the content manager's transform.
        newObj.transform.parent = contentManager.transform;
    }

    /// <summary>
    /// Ends a drag. If the pointer is over UI, the placement is cancelled. If the bundle has
    /// already loaded, the loaded object is destroyed; if not, the newest placeholder is destroyed
    /// and cancelAssetLoading is set. If the pointer is off UI, the dragged object stays where it
    /// is and its colliders are switched back on.
    /// </summary>
    public void EndDrag(CarouselUIElement element) {
        if (element.content.type != ContentType.Variation) { return; }
        if (EventSystem.current.IsPointerOverGameObject()) {
            if (!element.content.IsLoadingAssetBundle) {
                contentManager.instantiatedObjArray.Remove(element.content.lastLoadedObj);
                Destroy(element.content.lastLoadedObj);
            } else {
                GameObject dragObj = dragObjInstances[dragObjInstances.Count - 1];
                dragObjInstances.Remove(dragObj);
                Destroy(dragObj);
                element.content.cancelAssetLoading = true;
            }
        } else {
            // Undoes the collider disabling done in AssetFinishedLoading. If loading has not
            // finished, this acts on the placeholder instead.
            Collider[] colliders = curDragObj.GetComponents<Collider>();
            foreach (Collider collider in colliders) {
                collider.enabled = true;
            }
        }
        isDragging = false;
        InputController.instance.manipulationType = ManipulationType.none;
    }

    /// <summary>
    /// Hides the dragged object while the pointer is over UI. Otherwise it shows the object and
    /// moves it to the raycast hit point. When the ray hits nothing, the object keeps its last
    /// position.
    /// </summary>
    private void DragObject() {
        if (!EventSystem.current.IsPointerOverGameObject()) {
            if (!curDragObj.activeSelf) {
                curDragObj.SetActive(true);
            }
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit)) {
                curDragObj.transform.position = hit.point;
            }
        } else {
            if (curDragObj.activeSelf) {
                curDragObj.SetActive(false);
            }
        }

    }

    private void EnableChildrenContent(CarouselUIElement origin, bool bEnable, bool bRecursively) {
        if (origin == null) { return; }
        for (int i = 0; i < origin.childElement.Count; i++) {
            if (bRecursively) {
                EnableChildrenContent(origin.childElement[i], bEnable, bRecursively);
            } else {
                origin.childElement[i].contentButton.gameObject.SetActive(bEnable);
            }
        }
        origin.contentButton.gameObject.SetActive(bEnable);
    }

    /// <summary>
    /// Hides the products and variations nav buttons and resets their colours. The categories and
    /// suppliers nav buttons are left visible.
    /// </summary>
    private void DisableNavMenu() {
        productsNavButton.gameObject.SetActive(false);
        variationsNavButton.gameObject.SetActive(false);
        variationsNavButton.GetComponentInChildren<Text>().color = deselectedColor;
        productsNavButton.GetComponentInChildren<Text>().color = deselectedColor;
    }

    /// <summary>
    /// Product and variation buttons are destroyed with their sprites, not hidden, since each
    /// selection rebuilds them. The group object itself is skipped because GetComponentsInChildren
    /// also returns the root.
    /// </summary>
    private void DisableContentMenu() {
        // Categories and suppliers are only deactivated here, because they are built once in Init
        // and reused.
        grpCategories.gameObject.SetActive(false);
        grpSuppliers.gameObject.SetActive(false);

        foreach (CarouselUIElement content in grpProducts.GetComponentsInChildren<CarouselUIElement>()) {
            if (content == grpProducts) { continue; }
            uiElementList.Remove(content);
            Destroy(content.contentButton.image.sprite);
            Destroy(content.gameObject);
        }
        foreach (CarouselUIElement content in grpVariations.GetComponentsInChildren<CarouselUIElement>()) {
            if (content == grpVariations) { continue; }
            uiElementList.Remove(content);
            Destroy(content.contentButton.image.sprite);
            Destroy(content.gameObject);
        }

        // Turns AutoScrollRect back on; the arrow buttons turn it off.
        if (scrollRect.GetComponent<AutoScrollRect>() != null) {
            scrollRect.GetComponent<AutoScrollRect>().enabled = true;
        }
    }

    /// <summary>
    /// Replaces the newest placeholder with the loaded object at the same position and makes the
    /// loaded object the drag target.
    /// </summary>
    public void AssetFinishedLoading(CarouselContent content) {
        GameObject initialObj = dragObjInstances[dragObjInstances.Count - 1];

        content.lastLoadedObj.transform.position = initialObj.transform.position;
        curDragObj = content.lastLoadedObj;
        dragObjInstances.Remove(initialObj);
        Destroy(initialObj);

        // While the drag continues, the new object's colliders are turned off so the per-frame
        // raycast in DragObject does not hit the object itself. EndDrag turns them back on.
        if (isDragging)
        {
            Collider[] colliders = curDragObj.GetComponents<Collider>();
            foreach (Collider collider in colliders) {
                collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Ends the drag, destroys the newest placeholder and resets the input manipulation mode to
    /// none.
    /// </summary>
    public void AssetLoadCancelled() {
        isDragging = false;
        GameObject deleteObj = dragObjInstances[dragObjInstances.Count - 1];
        dragObjInstances.Remove(deleteObj);
        Destroy(deleteObj);
        InputController.instance.manipulationType = ManipulationType.none;
    }

    /// <summary>
    /// Turns off AutoScrollRect until the next DisableContentMenu. It then pushes the scroll
    /// position just inside the range, for example 0 becomes 0.0001, and sets a velocity of 500 to
    /// the left.
    /// </summary>
    public void OnLeftArrowClick() {
        if(scrollRect.GetComponent<AutoScrollRect>() != null) {
            scrollRect.GetComponent<AutoScrollRect>().enabled = false;
        }
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp(scrollRect.horizontalNormalizedPosition, 0.0001f, 0.9999f);
        scrollRect.velocity = Vector2.left * 500f;
    }

    /// <summary>
    /// Same as OnLeftArrowClick but sets the velocity to the right.
    /// </summary>
    public void OnRightArrowClick() {
        if (scrollRect.GetComponent<AutoScrollRect>() != null) {
            scrollRect.GetComponent<AutoScrollRect>().enabled = false;
        }
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp(scrollRect.horizontalNormalizedPosition, 0.0001f, 0.9999f);
        scrollRect.velocity = Vector2.right * 500f;
    }
}
