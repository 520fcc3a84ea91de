/*
 * Defines the carousel's data tree, in which categories, suppliers and products hold child entries
 * in childContent. It also defines a component that fetches a variation's AssetBundle,
 * instantiates its first asset and prepares it as furniture. Bundles already held in WebBridge's
 * assetManager are reused; others are downloaded and then unloaded once the asset is loaded. The
 * outcome goes to CarouselUIManager as AssetFinishedLoading or AssetLoadCancelled, and
 * cancelAssetLoading lets a caller discard a load in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CarouselVariation : CarouselContentData {
    public int prodID;
    public string assetBundlePath; //Need this for AssetBundles 
}

[System.Serializable]
public class CarouselProduct : CarouselContentData {
    public int catID;
    public int supID;
    public string description;
}

[System.Serializable]
public class CarouselSupplier : CarouselContentData {
    public string description;
    public string telephone;
    public string website;
}

[System.Serializable]
public class CarouselCategory : CarouselContentData {

}

/// <summary>
/// Shared base: childContent holds the next level down, such as a product's variations, and texture
/// stays null until it is downloaded.
/// </summary>
[System.Serializable]
public class CarouselContentData {
    public string name;
    public int id;
    public string texturePath;
    public Texture2D texture;
    public List<CarouselContentData> childContent;
}

[System.Serializable]
public class CarouselContent : MonoBehaviour {
    /// <summary>
    /// type tells which of the four data fields below applies; the load code reads only variation.
    /// </summary>
    public ContentType type;

    //Content Data
    public CarouselVariation variation;
    public CarouselProduct product;
    public CarouselSupplier supplier;
    public CarouselCategory category;

    CarouselContentManager contentManager;

    /// <summary>
    /// Set to true to drop the result of the load in progress; the coroutine resets it to false
    /// when it discards that result.
    /// </summary>
    public bool cancelAssetLoading = false;

    private bool loadingAssetBundle;

    /// <summary>
    /// True from the start of LoadAssetBundleAsync until it finishes or gives up.
    /// </summary>
    public bool IsLoadingAssetBundle {
        get {
            return loadingAssetBundle;
        }
    }

    public GameObject lastLoadedObj;
    WebBridge webBridge;

    void Start() {
        contentManager = FindObjectOfType<CarouselContentManager>();
        webBridge = FindObjectOfType<WebBridge>();
    }

    public void LoadAssetBundle() {
        StartCoroutine( LoadAssetBundleAsync() ); //AssetBundle GET
    }

    IEnumerator LoadAssetBundleAsync() { //Using AssetBundles.

		loadingAssetBundle = true; //set loadingAssetBundle flag to true
		
		bool isCached = false;
        // A cached key must end its file name in "_", the variation id and ".unity3d" (PRVA_S_12 or
        // PRVA_L_12 for id 12, not PRVA_S_112); the lookup below matches the same way.
        foreach (KeyValuePair<string, AssetBundle> entry in webBridge.assetManager) {
            if (entry.Key.Contains( ("_" + this.variation.id.ToString() + ".unity3d") )) {
                isCached = true;
            }
        }
        {
            AssetBundle bundle = null;
            if (isCached) {
                // If more than one key matches, the last one enumerated is used.
                foreach (KeyValuePair<string, AssetBundle> entry in webBridge.assetManager) {
                    if (entry.Key.Contains( ("_" + this.variation.id.ToString() + ".unity3d") )) {
                        bundle = webBridge.assetManager[entry.Key];
                    }
                }
            } else {
                WWW www;
                if (contentManager.allowLoadFromCache) {
                    // With the version fixed at 1, a bundle already cached for this URL is reused
                    // rather than fetched again.
                    www = WWW.LoadFromCacheOrDownload(variation.assetBundlePath, 1);
                } else {
                    www = new WWW(variation.assetBundlePath);
                }
                yield return www;
                bundle = www.assetBundle;
                www.Dispose();
            }
            if (bundle != null ) {
                // Only the first asset name in the bundle is loaded, as a GameObject.
                AssetBundleRequest request = bundle.LoadAssetAsync(bundle.GetAllAssetNames()[0], typeof(GameObject));
                yield return request;

                if (!isCached) {
                    // Unload(false) frees a downloaded bundle but keeps the asset just loaded;
                    // bundles from assetManager stay loaded for later reuse.
                    bundle.Unload( false );
                }

                if (!cancelAssetLoading) {
                    if (request.asset == null) {
                        Debug.Log( "AssetBundle is empty: " + variation.assetBundlePath );
                        FindObjectOfType<CarouselUIManager>().AssetLoadCancelled();
                        loadingAssetBundle = false;
                        yield break;
                    }

                    lastLoadedObj = GameObject.Instantiate( request.asset ) as GameObject;

                    ModelSetup( lastLoadedObj ); //Modify costumes, shaders, and add component, mostly a visual thing that can be customizable

                    FindObjectOfType<CarouselUIManager>().AssetFinishedLoading( this ); //Tell the UIManager that the asset has finished loading
                } else {
                    // A cancelled load is not instantiated and reports nothing to the UI manager.
                    cancelAssetLoading = false;
                }

            } else {
                Debug.Log("AssetBundle doesn't exist: " + variation.assetBundlePath );
                FindObjectOfType<CarouselUIManager>().AssetLoadCancelled();
            }
		}

		loadingAssetBundle = false; //set loadingAssetBundle flag to false if we're done loading the AssetBundle.
    }

    /// <summary>
    /// Expects a Rigidbody on the root object, since its settings are written directly; the body is
    /// made kinematic with no gravity so physics does not move the model.
    /// </summary>
    void ModelSetup(GameObject obj) { //Add components to the object that was just instantiated
        obj.GetComponent<Rigidbody>().isKinematic = true;
        obj.GetComponent<Rigidbody>().useGravity = false;
        obj.GetComponent<Rigidbody>().maxDepenetrationVelocity = 0;
        obj.GetComponent<Rigidbody>().maxAngularVelocity = 0;
        obj.layer = LayerMask.NameToLayer( "Products" );

        Renderer[] iterator = obj.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < iterator.Length; i++) {
            if (iterator[i].sharedMaterial != null) {
                // Materials whose shader has no name get the Standard shader.
                if (iterator[i].sharedMaterial.shader.name == string.Empty || iterator[i].sharedMaterial.shader.name == null) {
                    iterator[i].sharedMaterial.shader = Shader.Find( "Standard" );
                }
            }
            for (int j = 0; j < iterator[i].sharedMaterials.Length; j++) {
                Material temp = iterator[i].sharedMaterials[j];
                if (temp != null) {
                    if (temp.shader.name == string.Empty || temp.shader.name == null) {
                        temp.shader = Shader.Find( "Standard" );
                        iterator[i].sharedMaterials[j] = temp;
                    }
                }
            }
        }
        // Plant models get the leaves shader with _Occlusion 3 on every material; these are shared
        // materials, so the change reaches every object using them.
        if (obj.name.Contains( "Plant" )) {
            Renderer[] plantRenderers = obj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < plantRenderers.Length; i++) {
                Renderer rend = plantRenderers[i];
                if (rend.sharedMaterial != null) {
                    rend.sharedMaterial.shader = Shader.Find( "Nature/Tree Soft Occlusion Leaves" );
                    rend.sharedMaterial.SetFloat( "_Occlusion", 3.0f );
                }
                for (int j = 0; j < rend.sharedMaterials.Length; j++) {
                    Material temp = rend.sharedMaterials[j];
                    if (temp != null) {
                        temp.shader = Shader.Find("Nature/Tree Soft Occlusion Leaves");
                        temp.SetFloat("_Occlusion", 3.0f);
                        rend.sharedMaterials[j] = temp;
                    }
                }
            }
        }

        // Projectors inside the model are switched off and every light's range is doubled, for
        // example 5 to 10.
        Projector[] proj = obj.GetComponentsInChildren<Projector>();
        for (int i = 0; i < proj.Length; i++) {
            proj[i].enabled = false;
        }
        Light[] light = obj.GetComponentsInChildren<Light>();
        for (int i = 0; i < light.Length; i++) {
            light[i].range*=2;
        }
        // The Furniture component carries this variation's name, id and bundle path, not anything
        // read from the model.
        ItemDetails thisDetails = new ItemDetails();
        thisDetails.name = variation.name;
        thisDetails.id = variation.id.ToString();
        thisDetails.assetBundleName = variation.assetBundlePath;

        Furniture furniture = obj.AddComponent<Furniture>();
        furniture.myDetails = thisDetails;
    }
}
