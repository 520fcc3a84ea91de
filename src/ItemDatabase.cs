/*
 * Holds item catalogues for furnishings, wall coverings and floorings, and drives a sliding panel
 * that lists them. PopulateList filters a catalogue by name into searchedItems and builds one
 * button per match on the current page, each named with its match index. ClickItem reads that
 * index back to change the shared InputController state or start a model load. Update eases the
 * panel toward destPos, which the show, hide and click methods point at positions recorded in
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ItemDetails {
    public string name = string.Empty;
    public string id = string.Empty;
    public Sprite image;
    public string assetBundleName = string.Empty;
    /// <summary>
    /// Excluded from Unity serialization, so inspector data never supplies the prefab or material.
    /// </summary>
    [System.NonSerialized]
    public GameObject prefab;
    [System.NonSerialized]
    public Material material;
    public ItemType type;
    public Color paintcolor = Color.white;
    public string supplierID = string.Empty;
    public string variationID = string.Empty;
    public bool allowedOnFloor = true;
    public bool allowedOnWall;
    public bool allowedOnCeiling;
    public bool allowedOnModel;
    public bool showDetails = true;
    public int myFloor = -1;

    /// <summary>
    /// Copies every field into a new instance; image, prefab and material are references, so the
    /// copy shares those objects with the original.
    /// </summary>
    public ItemDetails Clone() {
        return new ItemDetails() {
            allowedOnCeiling = allowedOnCeiling,
            allowedOnFloor = allowedOnFloor,
            allowedOnModel = allowedOnModel,
            allowedOnWall = allowedOnWall,
            assetBundleName = assetBundleName,
            showDetails = showDetails,
            id = id,
            image = image,
            material = material,
            name = name,
            paintcolor = paintcolor,
            prefab = prefab,
            supplierID = supplierID,
            type = type,
            variationID = variationID,
            myFloor = myFloor
        };
    }
}

public class ItemDatabase : MonoBehaviour {
    public Text windowTitleText;
    public ItemDetails[] furnishings;
    public ItemDetails[] wallCoverings;
    public ItemDetails[] floorings;
    public GameObject ItemSelectionBox;
    public GameObject gridLayout;
    public ItemDetails[] activeList;
    /// <summary>
    /// Matches from the last PopulateList call; button indices and page bounds refer to this array,
    /// not to activeList.
    /// </summary>
    private ItemDetails[] searchedItems;
    public string currentSearch = string.Empty;
    public Vector3 destPos;
    public Vector3 inPos;
    public Vector3 outPos;
    public int currentPage;
    public Text pageNumber;

    /// <summary>
    /// Builds the furnishings list while the panel is still in view and records that spot as inPos.
    /// It then shifts the panel 3000 units along its local x axis and makes that both outPos and
    /// destPos, so the panel starts hidden.
    /// </summary>
    private void Start() {
        inPos = transform.position;
        PopulateList(furnishings, string.Empty);
        transform.Translate(new Vector3(3000, 0, 0));
        outPos = transform.position;
        destPos = transform.position;

        pageNumber.text = (currentPage + 1).ToString();
    }

    public void ClickItem(string txt) {
        // The button name set in PopulateList is the index into searchedItems as it stood when the
        // buttons were built.
        int ID = int.Parse(txt);
        // Picking any item slides the panel off-screen.
        destPos = outPos;

        InputController.instance.audioSource.PlayOneShot(InputController.instance.chimeSound);

        if (searchedItems[ID].type == ItemType.paintcolor) {
            InputController.instance.usageMode = UsageMode.applyingWallPaint;
            InputController.instance.selectedPaintColor = searchedItems[ID].paintcolor;
        }
        else if (searchedItems[ID].type == ItemType.model) {
            StartCoroutine(WebBridge.instance.LoadModel(searchedItems[ID].assetBundleName, searchedItems[ID], Vector3.zero, Quaternion.identity, true, 0f));
        }
        else if (searchedItems[ID].type == ItemType.material) {
            InputController.instance.usageMode = UsageMode.applyingWallMaterial;
            InputController.instance.selectedWallMaterial = searchedItems[ID].material;
        }
        else if (searchedItems[ID].type == ItemType.floorMaterial) {
            InputController.instance.usageMode = UsageMode.applyingFloorMaterial;
            InputController.instance.selectedWallMaterial = searchedItems[ID].material;
        }
    }

    public void PopulateList(ItemDetails[] items, string search) {
        currentSearch = search;

        // Delete any existing items
        foreach (Transform t in gridLayout.transform) {
            Destroy(t.gameObject);
        }

        List<ItemDetails> searched = new List<ItemDetails>();

        for (int i = 0; i < items.Length; i++) {
            // Case-insensitive substring match; an empty search keeps every item.
            if (items[i].name.ToUpper().Contains(search.ToUpper()))
                searched.Add(items[i]);
        }

        searchedItems = searched.ToArray();

        // Page window of 20: with 45 matches on page 2, start is 40 and end is Clamp(59, 0, 44) =
        // 44, so five boxes are built.
        int startterms = Mathf.Clamp(currentPage * 20, 0, searchedItems.Length - 1);
        int endterms = Mathf.Clamp(startterms + 19, 0, searchedItems.Length - 1);
        // With no matches this keeps end below start, so the loop builds nothing.
        if (searchedItems.Length == 0)
            endterms = startterms - 1;

        for (int i = startterms; i <= endterms; i++) {
            GameObject box = Instantiate(ItemSelectionBox);
            box.transform.parent = gridLayout.transform;

            box.GetComponentInChildren<Text>().text = searchedItems[i].name;
            // Entries without a sprite show a blank image tinted with paintcolor.
            if (searchedItems[i].image != null)
                box.transform.GetChild(1).GetComponent<Image>().sprite = searchedItems[i].image;
            else {
                box.transform.GetChild(1).GetComponent<Image>().sprite = null;
                box.transform.GetChild(1).GetComponent<Image>().color = searchedItems[i].paintcolor;

            }

            Button btn = box.GetComponent<Button>();
            // The index is stored in the button name and read back by the listener, since
            // ClickItem takes a string.
            btn.name = i.ToString();
            btn.onClick.AddListener(() => ClickItem(btn.name));
        }

        pageNumber.text = (currentPage + 1).ToString();
        // Remembered so that search and paging rebuild from the same catalogue.
        activeList = items;
    }

    public void ShowFlooring() {
        currentPage = 0;
        PopulateList(floorings, string.Empty);
        ShowList();
        windowTitleText.text = "Flooring > All";
    }

    public void ShowWallCovering() {
        currentPage = 0;
        PopulateList(wallCoverings, string.Empty);
        ShowList();
        windowTitleText.text = "Paint > All";
    }

    public void ShowFurniture() {
        currentPage = 0;
        PopulateList(furnishings, string.Empty);
        ShowList();
        windowTitleText.text = "Furnishings > All";
    }

    /// <summary>
    /// Starts again from page one of the current catalogue with the new text, which later paging
    /// keeps through currentSearch.
    /// </summary>
    public void Search(string text) {
        currentPage = 0;
        pageNumber.text = (currentPage + 1).ToString();
        PopulateList(activeList, text);
        InputController.instance.audioSource.PlayOneShot(InputController.instance.chimeSound);
    }

    /// <summary>
    /// Only moves the panel in and resets the page label; callers rebuild the list first.
    /// </summary>
    public void ShowList() {
        destPos = inPos;
        currentPage = 0;
        pageNumber.text = (currentPage + 1).ToString();
    }

    public void HideList() {
        destPos = outPos;
    }

    // Update is called once per frame
    void Update() {
        // Covers 10% of the remaining distance each frame, so the speed depends on frame rate and
        // the panel only approaches destPos.
        transform.position = Vector3.Lerp(transform.position, destPos, 0.1f);
    }

    public void FirstPage() {
        InputController.instance.audioSource.PlayOneShot(InputController.instance.clickSound);
        currentPage = 0;
        PopulateList(activeList, currentSearch);
    }

    public void PrevPage() {
        InputController.instance.audioSource.PlayOneShot(InputController.instance.clickSound);
        currentPage--;
        // Last page is (Length - 1) / 20 in integer division, so exactly 40 items give pages 0
        // and 1, and no matches give page 0.
        currentPage = Mathf.Clamp(currentPage, 0, Mathf.FloorToInt((searchedItems.Length - 1) / 20));
        PopulateList(activeList, currentSearch);
    }

    public void NextPage() {
        InputController.instance.audioSource.PlayOneShot(InputController.instance.clickSound);
        currentPage++;
        // Clamps to the last page, so NextPage on the final page rebuilds the same page.
        currentPage = Mathf.Clamp(currentPage, 0, Mathf.FloorToInt((searchedItems.Length - 1) / 20));
        PopulateList(activeList, currentSearch);
    }

    public void LastPage() {
        InputController.instance.audioSource.PlayOneShot(InputController.instance.clickSound);
        // Jumps straight to the last page index; with 41 matches that is 40 / 20 = 2.
        currentPage = Mathf.FloorToInt((searchedItems.Length - 1) / 20);
        PopulateList(activeList, currentSearch);
    }
}
