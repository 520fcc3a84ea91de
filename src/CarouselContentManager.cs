/*
 * Fetches the carousel catalogue as JSON in a fixed chain started in Awake: variations, then
 * products, then categories, then suppliers, with each coroutine starting the next when it ends.
 * The order matters because products collect their variations by prodID, and categories and
 * suppliers collect products by catID and supID. Each join therefore reads an array the previous
 * step filled. Category and supplier images are downloaded during the chain; other images come
 * later through LoadContentTextures, which scales them to 128 pixels high.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class CarouselContentManager : MonoBehaviour {

    public string url;

    public CarouselCategory[] categories;
    public CarouselSupplier[] suppliers;
    public CarouselProduct[] products;
    public CarouselVariation[] variations;

    CarouselUIManager carouselUiManager;

    bool loadingCategories;
    bool loadingSuppliers;
    bool loadingProducts;
    /// <summary>
    /// Starting true keeps IsLoadingContentData true from the first frame; each later step sets its
    /// own flag before its first yield, so there is no gap between steps.
    /// </summary>
    bool loadingVariations = true; //default value set to true
    bool loadingTextures;

    public List<GameObject> instantiatedObjArray = new List<GameObject>();

    /// <summary>
    /// True until the supplier step ends; if a step throws, the chain stops and this stays true.
    /// </summary>
    public bool IsLoadingContentData {
        get {
            return (loadingCategories || loadingSuppliers || loadingProducts || loadingVariations);
        }
    }

    public bool IsLoadingTextures {
        get {
            return loadingTextures;
        }
    }

    public bool allowLoadFromCache = true;

    void Awake() {
        carouselUiManager = FindObjectOfType<CarouselUIManager>();

        StartCoroutine( GetVariationsData() );
    }

    IEnumerator GetVariationsData() {
        // url is used as a prefix, so it must already end where a query parameter can follow, such
        // as '?'.
        WWW wwwGet = new WWW(this.url + "option=variations");
        yield return wwwGet;

        JSONNode result = JSON.Parse(wwwGet.text) ?? new JSONClass();

        // A failed request or an empty body parses to null, read as an empty answer; a missing
        // "Variations" key gives a count of zero and an empty array, not an error.
        this.variations = new CarouselVariation[result["Variations"].Count];

        for (int i = 0; i < result["Variations"].Count; i++) {
            this.variations[i] = new CarouselVariation();
            this.variations[i].name = (string)result["Variations"][i]["Name"];
            // A missing or non-numeric id makes int.Parse throw, which ends this coroutine before
            // the next step starts.
            this.variations[i].id = int.Parse((string)result["Variations"][i]["VarID"]);
            this.variations[i].prodID = int.Parse((string)result["Variations"][i]["ProdID"]);
            // The bundle path is built from the product id and the variation id: product 5 and
            // variation 12 give .../PROD_5/PRVA_S_12.unity3d. Image paths get the host prefixed.
            this.variations[i].assetBundlePath = "http://welvonia.com/_data/Data/Products/PROD_" + this.variations[i].prodID +"/PRVA_S_" + this.variations[i].id +".unity3d";
            this.variations[i].texturePath = "http://welvonia.com" + (string)result["Variations"][i]["ImageFile"];
        }

        wwwGet.Dispose();

        loadingVariations = false;

        StartCoroutine( GetProductsData() );
    }

    IEnumerator GetProductsData() {
        loadingProducts = true;

        WWW wwwGet = new WWW(this.url + "option=products");
        yield return wwwGet;

        JSONNode result = JSON.Parse(wwwGet.text) ?? new JSONClass();
        this.products = new CarouselProduct[result["Products"].Count];
        for (int i = 0; i < result["Products"].Count; i++) {
            this.products[i] = new CarouselProduct();
            this.products[i].name = (string)result["Products"][i]["Name"];
            this.products[i].id = int.Parse((string)result["Products"][i]["ProdID"]);
            this.products[i].catID = int.Parse((string)result["Products"][i]["CatID"]);
            this.products[i].supID = int.Parse((string)result["Products"][i]["SupID"]);
            this.products[i].description = (string)result["Products"][i]["Description"];
            this.products[i].texturePath = "http://welvonia.com" + (string)result["Products"][i]["ImageFile"];
            //List of variations in PRoducts
            this.products[i].childContent = new List<CarouselContentData>();
            // Variations are matched to the product by prodID; a variation whose product is absent
            // belongs to no product.
            for (int j = 0; j < variations.Length; j++) {
                if (variations[j].prodID == this.products[i].id) {
                    this.products[i].childContent.Add( variations[j] );
                }
            }
        }

        wwwGet.Dispose();

        loadingProducts = false;

        StartCoroutine( GetCategoriesData() );
    }

    IEnumerator GetCategoriesData() {
        loadingCategories = true;

        WWW wwwGet = new WWW(this.url + "option=categories");
        yield return wwwGet;

        JSONNode result = JSON.Parse(wwwGet.text) ?? new JSONClass();
        this.categories = new CarouselCategory[result["Categories"].Count];
        for (int i = 0; i < result["Categories"].Count; i++) {
            this.categories[i] = new CarouselCategory();
            this.categories[i].name = (string)result["Categories"][i]["Name"];
            this.categories[i].id = int.Parse((string)result["Categories"][i]["ID"]);
            this.categories[i].texturePath = "http://welvonia.com" + (string)result["Categories"][i]["ImageFile"];
            //JOIN Categories & Products
            categories[i].childContent = new List<CarouselContentData>();
            // Products are matched by catID; a product can appear both under a category and under
            // its supplier.
            for (int j = 0; j < products.Length; j++) {
                if (products[j].catID == this.categories[i].id) {
                    this.categories[i].childContent.Add( products[j] );
                }
            }

            //TextureGet
            WWW wwwTex = new WWW(categories[i].texturePath);
            yield return wwwTex;
            categories[i].texture = wwwTex.texture;
            wwwTex.Dispose();

        }

        wwwGet.Dispose();

        loadingCategories = false;

        StartCoroutine( GetSuppliersData() );
    }

    IEnumerator GetSuppliersData() {
        loadingSuppliers = true;

        WWW wwwGet = new WWW(this.url + "option=suppliers");
        yield return wwwGet;

        JSONNode result = JSON.Parse(wwwGet.text) ?? new JSONClass();

        this.suppliers = new CarouselSupplier[result["Suppliers"].Count];
        for (int i = 0; i < result["Suppliers"].Count; i++) {
            this.suppliers[i] = new CarouselSupplier();
            this.suppliers[i].name = (string)result["Suppliers"][i]["Name"];
            this.suppliers[i].id = int.Parse((string)result["Suppliers"][i]["ID"]);
            this.suppliers[i].description = (string)result["Suppliers"][i]["Description"];
            this.suppliers[i].telephone = (string)result["Suppliers"][i]["Telephone"];
            this.suppliers[i].website = (string)result["Suppliers"][i]["Website"];
            this.suppliers[i].texturePath = "http://welvonia.com" + (string)result["Suppliers"][i]["ImageFile"];
            //JOIN Suppliers & Products
            suppliers[i].childContent = new List<CarouselContentData>();
            // Products are joined by supID, the same way categories join by catID.
            for (int j = 0; j < products.Length; j++) {
                if (products[j].supID == this.suppliers[i].id) {
                    this.suppliers[i].childContent.Add( products[j] );
                }
            }
            //TextureGet
            WWW wwwTex = new WWW(suppliers[i].texturePath);
            yield return wwwTex;
            suppliers[i].texture = wwwTex.texture;
            wwwTex.Dispose();

        }

        wwwGet.Dispose();

        // Only after suppliers finish does IsLoadingContentData turn false.
        loadingSuppliers = false;
    }

    /// <summary>
    /// Fills the textures of content's direct children on demand; IsLoadingTextures is true from
    /// this call until the coroutine ends.
    /// </summary>
    public void LoadContentTextures(CarouselContentData content) {
        loadingTextures = true;
        StartCoroutine( LoadTextures( content ) );
    }
    IEnumerator LoadTextures(CarouselContentData content) {
        loadingTextures = true;

        for (int i = 0; i < content.childContent.Count; i++) {
            if (content.childContent[i].texture != null) { continue; } //If texture has already been downloaded, don't redownload

            WWW www = new WWW(content.childContent[i].texturePath);
            yield return www;
            // Each read of www.texture decodes a new texture, so it is read once and destroyed
            // once measured.
            Texture2D wwwTexture = www.texture;

            if (wwwTexture.height == 8 && wwwTexture.width == 8 ) { //If we're retrieiving the missing texture, try the next variation. If all variations return this, we're stumped!
                if (content.childContent[i].childContent != null && content.childContent[i].childContent.Count > 0) {
                    // Tries each grandchild's image in turn and stops at the first one whose
                    // height and width both differ from 8; www ends up holding the image that is
                    // used.
                    for (int j = 0; j < content.childContent[i].childContent.Count; j++) {
                        www.Dispose();
                        www = new WWW(content.childContent[i].childContent[j].texturePath);
                        yield return www;
                        // The rejected placeholder is destroyed before the next one replaces it.
                        Destroy(wwwTexture);
                        wwwTexture = www.texture;

                        if (wwwTexture.height != 8 && wwwTexture.width != 8) { break; }
                    }
                }
            }

            float texHeight = 128;

            // Height is fixed at 128 and width keeps the aspect ratio: a 300x200 image gives a
            // multiplier of 0.64 and a 192x128 texture, and an 8x8 placeholder becomes 128x128.
            float multiplier = 128f/wwwTexture.height; //Multiplier for texture width based on the fixed 128p's height
            float texWidth = wwwTexture.width*multiplier;
            Destroy(wwwTexture);
            
            // LoadImageIntoTexture gives the texture the image's own size, so it is scaled after;
            // an uncompressed format lets the scaling write its pixels.
            content.childContent[i].texture = new Texture2D((int)texWidth, (int)texHeight, TextureFormat.RGBA32, false);
            www.LoadImageIntoTexture(content.childContent[i].texture);
            TextureScale.Bilinear(content.childContent[i].texture, (int)texWidth, (int)texHeight);


            // www is disposed only after its bytes are loaded into the new texture.
            www.Dispose();
        }

        loadingTextures = false;
    }
}
