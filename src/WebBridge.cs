/*
 * Connects a hosting web page with the Unity scene, turning asset bundles into placed furniture
 * and wall or floor materials. InitProperty, PlaceProduct, GetPlanData and ClearScene take their
 * input from outside, and the scene calls back into the page through Application.ExternalCall.
 * Bundles are downloaded from rewritten URLs, cached in assetManager under their original URL and
 * passed to InputController. When a plan loads, LoadMyFlooring, LoadMyWallMaterial and
 * LoadMyProduct queue items and raise LoadSaveManager.maxSteps. FixedUpdate then starts one item
 * per step whenever waitPreload is false, and the loaders hold waitPreload true while a download
 * is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SimpleJSON;


public class WebBridge : MonoBehaviour
{
	/// <summary>
	/// Set in Start by the first WebBridge only; PlaceProduct starts its coroutines through it.
	/// </summary>
	public static WebBridge instance;
	/// <summary>
	/// Prefix put before every rewritten bundle path; with the default, a relative path from
	/// urlReplace becomes a file URL.
	/// </summary>
	public string rootPath = "file://";
	/// <summary>
	/// Loaded bundles keyed by the url exactly as passed to the loaders, before urlReplace or
	/// urlPlatform rewrite it, so one original url is downloaded once.
	/// </summary>
	public Dictionary<string,AssetBundle> assetManager;
	/// <summary>
	/// Material taken from each bundle, keyed the same way; PreLoadBundleQueue reads it directly
	/// for bundles already in assetManager, so a material url is expected here once its bundle is.
	/// </summary>
	Dictionary<string, Material> loadedMaterials;
	List<GameObject> goList; 

	/// <summary>
	/// Every model instantiated by LoadModel; HasSameModelOnPlacement prunes destroyed entries and
	/// searches it for duplicates.
	/// </summary>
	List<GameObject> productList = new List<GameObject> ();
	/// <summary>
	/// First-in first-out list of plan items; PreLoadBundleQueue always takes index 0.
	/// </summary>
	List<BundleQueueItem> bundleQueue;
	float waitTime = 0.2f;
	float preloadSec = 2;
	Shader standardShader;

	public bool editorPreview = false;
	/// <summary>
	/// True while a loader coroutine is downloading or building; PreLoadBundleQueue starts no new
	/// item until it is false again.
	/// </summary>
	public bool waitPreload = false;

	// Use this for initialization
	void Awake () {
		assetManager = new Dictionary<string, AssetBundle>();
		loadedMaterials = new Dictionary<string, Material>();
		bundleQueue = new List<BundleQueueItem> ();
	}

	void Start ()
	{
		standardShader = Shader.Find ("Standard");
		// Only the first WebBridge to reach Start becomes instance; later ones still run but are
		// not reached through it.
		if (!instance) 
		{
			instance = this;
		}
		// In editor preview the page is never told that the player is ready.
		if(!editorPreview)
		{
            Invoke("DoUnityReady", 2.0F);
		}
	}

    private void DoUnityReady()
    {
        // Calls the JavaScript function UnityIsReady in the hosting page, with no arguments.
        Application.ExternalCall("UnityIsReady");
    }

	void FixedUpdate () {
		// At most one queue item is started per physics step, so a plan's items are spread over
		// many steps.
		PreLoadBundleQueue ();
	}

	public void ManageError(string error, string url)
	{
		// Only errors whose text contains 404 reach the user; others are only logged by the
		// caller.
		if(error.Contains("404"))
		{
			UIManager.instance.ShowPopupMessage ("Error 404", "Sorry. The file for \""+ url + "\" could not be found."); 
		}
	}

	public IEnumerator LoadModel(string url, ItemDetails itemDetails, Vector3 position, Quaternion rotation, bool goToPlacementMode, float sec)
	{
		// Reset on every call, so it holds only the model from the latest load.
		goList = new List<GameObject> ();
		// Set before the first yield; StartCoroutine runs the body up to that point at once, so
		// PreLoadBundleQueue already sees it set on its next step.
		waitPreload = true;
		if(!assetManager.ContainsKey(url) && url != string.Empty){
			// The platform-specific bundle is tried first, so a url ending in sofa_S.unity3d is
			// requested as sofa_L_windows.unity3d on a Windows player.
			string newUrl = urlPlatform (urlReplace (url));
			// The version is drawn at random from 0 to 9998, so a cached copy is reused only when
			// the same number comes up again for the same URL.
			using (WWW www = WWW.LoadFromCacheOrDownload(rootPath + newUrl, UnityEngine.Random.Range(0, 9999))) {
				yield return www;
				// On failure the generic bundle is requested from the rewritten path without the
				// platform tag; that second request's error is not passed to ManageError.
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.Log ("Platform-specific model not found: "+urlPlatform(url) + "\nDownloading generic model instead");
				    WWW lwww = WWW.LoadFromCacheOrDownload (rootPath + urlReplace (url), UnityEngine.Random.Range (0, 9999));
					yield return lwww;
					// Neither bundle loaded: nothing is stored, so the lookup below is skipped.
					if (lwww.assetBundle != null)
						assetManager.Add (url, lwww.assetBundle);
					lwww.Dispose();
				}
				else
				{
					Debug.Log ("Adding to AssetManager :" + url);
					assetManager.Add (url, www.assetBundle);
				}
				www.Dispose();
			}
		}
		if(assetManager.ContainsKey(url)) {
			AssetBundle bundle = assetManager[url];
			// The model is the first asset name listed in the bundle; if that asset is not a
			// GameObject, goAsset is null and nothing is placed.
			GameObject goAsset = bundle.LoadAsset(bundle.GetAllAssetNames()[0]) as GameObject;
			if(goAsset != null)
		    {
                    Vector3 modelPosition = position;
                    Quaternion modelRotation = rotation;
                    // An instance of the same prefab already within 0.5 units means nothing is
                    // placed, e.g. when a plan product is loaded twice; waitPreload is cleared
                    // before leaving so the queue goes on.
                    if (HasSameModelOnPlacement(goAsset.name, modelPosition))
                    {
                        waitPreload = false;
                        yield break;
                    }
                    GameObject go = Instantiate(goAsset, modelPosition, modelRotation) as GameObject;
                    // The prefab needs a Rigidbody; making it kinematic and gravity-free keeps
                    // placed furniture from moving under physics or being pushed apart where
                    // models overlap.
                    go.GetComponent<Rigidbody>().isKinematic = true;
                    go.GetComponent<Rigidbody>().useGravity = false;
                    go.GetComponent<Rigidbody>().maxDepenetrationVelocity = 0.0F;
                    go.GetComponent<Rigidbody>().maxAngularVelocity = 0.0F;
                    goList.Add(go);
                    productList.Add(go);
                    go.layer = LayerMask.NameToLayer("Products");
				
                    // A myFloor of -1 means no floor was chosen; index 10 is used then and written
                    // back into the details. InputController.floors must have an entry at the
                    // chosen index.
                    int myFloor = 10; //frontbackground
                    if(itemDetails.myFloor != -1){
                        myFloor = itemDetails.myFloor;
                    } else {
                        itemDetails.myFloor = 10;
                    }

				go.AddComponent<Furniture>().myDetails = itemDetails;
				foreach(Renderer rend in go.GetComponentsInChildren<Renderer>()){
					// The parent is set inside the renderer loop, so a model with no Renderer gets
					// no floor parent.
					go.transform.parent = InputController.instance.floors [myFloor].floorHolderGO.transform;
					if (rend.sharedMaterial != null) {						
						// Shared materials are edited here, so replacing an empty shader with
						// Standard changes every renderer that uses the same material.
						if (rend.sharedMaterial.shader.name == string.Empty || rend.sharedMaterial.shader.name == null) {							
							rend.sharedMaterial.shader = Shader.Find ("Standard");
						}
					}

					for(int i = 0; i < rend.sharedMaterials.Length; i++){
						Material mat = rend.sharedMaterials[i];
						if (mat != null) {						
							if (mat.shader.name == string.Empty || mat.shader.name == null) {														
								mat.shader = Shader.Find ("Standard");
								rend.sharedMaterials[i] = mat;
							}
						}
					}
				}


                // Only an item named exactly Plant has all its materials moved to the
                // soft-occlusion leaves shader, whatever shader they had.
                if (itemDetails.name == "Plant")
                {
                    foreach (Renderer rend in go.GetComponentsInChildren<Renderer>())
                    {
                        go.transform.parent = InputController.instance.floors[myFloor].floorHolderGO.transform;
                        if (rend.sharedMaterial != null)
                        {
                            rend.sharedMaterial.shader = Shader.Find("Nature/Tree Soft Occlusion Leaves");
                            rend.sharedMaterial.SetFloat("_Occlusion", 3);
                        }
                        for (int i = 0; i < rend.sharedMaterials.Length; i++)
                        {
                            Material mat = rend.sharedMaterials[i];
                            if (mat != null)
                            {
                                mat.shader = Shader.Find("Nature/Tree Soft Occlusion Leaves");
                                mat.SetFloat("_Occlusion", 3);
                                rend.sharedMaterials[i] = mat;
                            }
                        }
                    }
                }

                // Projectors in the model are switched off, and each light gets double its
                // authored range.
                foreach (Projector proj in go.GetComponentsInChildren<Projector>())
                {
                    proj.enabled = false;
                }

                foreach (Light light in go.GetComponentsInChildren<Light>())
                {
                    light.range *= 2;
                }

                // Only PlaceProduct passes true; queued plan products stay at their saved pose
                // without entering placement mode.
                if (goToPlacementMode) {
                    InputController.instance.selectedItemDetails = itemDetails;
                    InputController.instance.usageMode = UsageMode.placingModel;
                    InputController.instance.selectedModel = go;
			
                    RotateToFaceCamera(go);
                }
		    }
		}
        // Also reached when the bundle never loaded or held no GameObject, so a failed load does
        // not stall the queue.
        waitPreload = false;
	}

	public bool HasSameModelOnPlacement(string goName, Vector3 pos)
	{
		// Destroyed objects compare equal to null in Unity, so deleted products are dropped before
		// the search.
		productList.RemoveAll (prod => prod == null);
		foreach(GameObject prod in productList)
		{
			// Instantiate names copies with a (Clone) suffix, e.g. Sofa(Clone); stripping it
			// matches the prefab name Sofa.
			if (prod.name == goName || prod.name.Replace ("(Clone)", string.Empty) == goName)
			{
				if (Vector3.Distance (pos, prod.transform.position) < 0.5F) 
				{
					return true;
				}

			}
		}

		return false;
	}

	void RotateToFaceCamera (GameObject go)
	{
		GameObject cam = UIManager.instance.camSettings.gameObject;
		// Turns the model's forward toward the camera's backward direction, so its front faces the
		// viewer.
		go.transform.LookAt(go.transform.position + cam.transform.rotation * Vector3.back, cam.transform.rotation * Vector3.up);

	//Project on ground
		Vector3 finalRotation = go.transform.rotation.eulerAngles;
		// Zeroing pitch and roll keeps only the yaw, so a camera tilted down 30 degrees still
		// leaves the model upright.
		finalRotation.x = 0;
		finalRotation.z = 0;
		go.transform.eulerAngles = finalRotation;
	}

	public IEnumerator LoadMaterial(string url, ItemDetails itemDetails)
	{
		goList = new List<GameObject> ();
		// Unlike LoadModel, no platform-specific bundle is tried and waitPreload is not changed.
		if(!assetManager.ContainsKey(url) && url != string.Empty){
			using (WWW www = WWW.LoadFromCacheOrDownload(rootPath + urlReplace(url), UnityEngine.Random.Range(0, 9999))) {
				yield return www;
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.Log (www.error);
					ManageError(www.error, url);
				}
				else
				{
					assetManager.Add (url, www.assetBundle);
				}
				www.Dispose();
			}
		}

		if(assetManager.ContainsKey(url)) {
			AssetBundle bundle = assetManager[url];
			Material mat = null;
			// A first load stores even a null result, so a bundle whose first asset is not a
			// Material stays null for that url.
			if(loadedMaterials.ContainsKey(url)){
				mat = loadedMaterials[url];
			} else {
				mat = bundle.LoadAsset(bundle.GetAllAssetNames()[0]) as Material;
				loadedMaterials.Add(url, mat);
			}

			if (mat != null) {
				// Every loaded material is set to Standard with occlusion off, on the shared asset
				// itself.
				mat.shader = Shader.Find ("Standard");
				mat.SetFloat ("_OcclusionStrength",0);

				// Floor materials also go into selectedWallMaterial, so only the usage mode tells
				// wall from floor; other item types load the material but change no mode.
				if (itemDetails.type == ItemType.material) {					
					InputController.instance.usageMode = UsageMode.applyingWallMaterial;
					InputController.instance.selectedWallMaterial = mat;
					InputController.instance.selectedItemDetails = itemDetails;
				} else if (itemDetails.type == ItemType.floorMaterial) {
					InputController.instance.usageMode = UsageMode.applyingFloorMaterial;
					InputController.instance.selectedWallMaterial = mat;
					InputController.instance.selectedItemDetails = itemDetails;
				}					
			}
		}
	}
		
	public IEnumerator ReturnMaterialToArea(string url, AreaDef area)
	{		
		// waitPreload is raised only around a download, not when the bundle is already cached.
		if(!assetManager.ContainsKey(url) && url != string.Empty){
			using (WWW www = WWW.LoadFromCacheOrDownload(rootPath + urlReplace(url), UnityEngine.Random.Range(0, 9999))) {
				waitPreload = true;
				yield return www;
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.Log (www.error);
					ManageError(www.error, url);
				}
				else
				{
					assetManager.Add (url, www.assetBundle);
				}
				waitPreload = false;
				www.Dispose();
			}
		} else if(url == string.Empty){
			area.myFloorMaterial = InputController.instance.floorMaterial;
		}

		if(assetManager.ContainsKey(url)) {
			AssetBundle bundle = assetManager[url];
			Material mat = null;
			if(loadedMaterials.ContainsKey(url)){
				mat = loadedMaterials[url];
			} else {
				mat = bundle.LoadAsset(bundle.GetAllAssetNames()[0]) as Material;
				loadedMaterials.Add(url, mat);
			}

			if (mat != null) {
				mat.shader = Shader.Find ("Standard");
				mat.SetFloat ("_OcclusionStrength",0);
				// Floors also get zero glossiness, which walls do not.
				mat.SetFloat ("_Glossiness",0);
                area.myFloorMaterial = mat;			
			} else {
				area.myFloorMaterial = InputController.instance.floorMaterial;
			}
		} else {
			area.myFloorMaterial = InputController.instance.floorMaterial;
		}
	}
	/// <summary>
	/// Side 0 writes materialA and any other value writes materialB; an empty url, failed download
	/// or non-material asset leaves that side with defaultWallMaterial.
	/// </summary>
	public IEnumerator ReturnMaterialToWall(string url, WallDef wall, int side)
	{		
		if(!assetManager.ContainsKey(url) && url != string.Empty){
			using (WWW www = WWW.LoadFromCacheOrDownload(rootPath + urlReplace(url), UnityEngine.Random.Range(0, 9999))) {
				waitPreload = true;
				yield return www;
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.Log (www.error);
					ManageError(www.error, url);
				}
				else
				{
					assetManager.Add (url, www.assetBundle);
				}
				waitPreload = false;
				www.Dispose();
			}
		} else if(url == string.Empty){
			if (side == 0) {
				wall.materialA = InputController.instance.defaultWallMaterial;
			} else {
				wall.materialB = InputController.instance.defaultWallMaterial;
			}
		}

		if(assetManager.ContainsKey(url)) {
			AssetBundle bundle = assetManager[url];
			Material mat = null;
			if(loadedMaterials.ContainsKey(url)){
				mat = loadedMaterials[url];
			} else {
				mat = bundle.LoadAsset(bundle.GetAllAssetNames()[0]) as Material;
				loadedMaterials.Add(url, mat);
			}

			if (mat != null) {
				mat.shader = Shader.Find ("Standard");
				mat.SetFloat ("_OcclusionStrength",0);

				if (side == 0) {
					wall.materialA = mat;
				} else {
					wall.materialB = mat;
				}
			} else {
				if (side == 0) {
					wall.materialA = InputController.instance.defaultWallMaterial;
				} else {
					wall.materialB = InputController.instance.defaultWallMaterial;
				}
			}
		} else {
			if (side == 0) {
				wall.materialA = InputController.instance.defaultWallMaterial;
			} else {
				wall.materialB = InputController.instance.defaultWallMaterial;
			}
		}
	}

	/// <summary>
	/// Area, then wall, then product is checked, so an item with more than one of these set is
	/// handled only as the first.
	/// </summary>
	public void PreLoadBundleQueue()
	{
		if(bundleQueue.Count > 0 && !waitPreload)
		{
			BundleQueueItem item = bundleQueue [0];
			if (item.area != null) {				
				// Each started item raises curStep by one, matching the maxSteps increments made
				// when items were queued, so progress reaches maxSteps as the queue drains.
				LoadSaveManager.instance.curStep++;
				// A bundle not yet loaded is downloaded by the coroutine, which assigns the
				// material later; a loaded one is read from loadedMaterials at once; an empty name
				// loads nothing and keeps the current material.
				if (item.area.flooring.assetBundleName != string.Empty && !assetManager.ContainsKey (item.area.flooring.assetBundleName)) {
					StartCoroutine (ReturnMaterialToArea (item.area.flooring.assetBundleName, item.area));
				} else if (item.area.flooring.assetBundleName != string.Empty) {
					item.area.myFloorMaterial = loadedMaterials [item.area.flooring.assetBundleName];
				}
			
				// When a download was just started, this runs before it completes and so changes
				// the material already assigned, not the new one.
				if (item.area.myFloorMaterial != null) {
					item.area.myFloorMaterial.shader = standardShader;			
				}
			} else if (item.wall != null) {
				LoadSaveManager.instance.curStep++;
				if (item.side == 0) {
					if (item.wall.productA.assetBundleName != string.Empty && !assetManager.ContainsKey (item.wall.productA.assetBundleName)) {
						StartCoroutine (ReturnMaterialToWall (item.wall.productA.assetBundleName, item.wall, item.side));
					} else if (item.wall.productA.assetBundleName != string.Empty) {
						item.wall.materialA = loadedMaterials [item.wall.productA.assetBundleName];
					}
				
					if (item.wall.materialA != null) {
						item.wall.materialA.shader = standardShader;				
					}
				} else {
					if (item.wall.productB.assetBundleName != string.Empty && !assetManager.ContainsKey (item.wall.productB.assetBundleName)) {
						StartCoroutine (ReturnMaterialToWall (item.wall.productB.assetBundleName, item.wall, item.side));
					} else if (item.wall.productB.assetBundleName != string.Empty) {
						item.wall.materialB = loadedMaterials [item.wall.productB.assetBundleName];
					}
				
					if (item.wall.materialB != null) {
						item.wall.materialB.shader = standardShader;				
					}
				}
			} else if (item.itm != null) {
				LoadSaveManager.instance.curStep++;
				StartCoroutine (LoadModel (item.itm.assetBundleName, item.itm, item.pos, item.rot, false, 0.1F));
			}

			// The item is removed as soon as its load starts; the loader's waitPreload holds back
			// the next item.
			bundleQueue.RemoveAt (0);

			if(bundleQueue.Count == 0)
			{
				// Areas are drawn once the last item has been started, which can be before its
				// download completes.
				InputController.instance.DrawAreas ();
			}
		}
	}

	public void LoadMyFlooring(AreaDef area)
	{
		BundleQueueItem nextItem = new BundleQueueItem ();
		nextItem.area = area;
		if(!editorPreview)
			nextItem.url = area.flooring.assetBundleName.Replace ("_S", "_L");

		bundleQueue.Add (nextItem);
		LoadSaveManager.instance.maxSteps++;
	}

	public void LoadMyWallMaterial(WallDef wall) {
		BundleQueueItem nextItem = new BundleQueueItem ();
		nextItem.wall = wall;
		if(!editorPreview)
			nextItem.url = wall.productA.assetBundleName.Replace ("_S", "_L");
		nextItem.side = 0;
		bundleQueue.Add (nextItem);

		BundleQueueItem nextItem2 = new BundleQueueItem ();
		nextItem2.wall = wall;
		if(!editorPreview)
			nextItem2.url = wall.productB.assetBundleName.Replace ("_S", "_L");
		nextItem2.side = 1;
		bundleQueue.Add (nextItem2);
		// Two steps, one per wall side.
		LoadSaveManager.instance.maxSteps += 2;
	}

	public void LoadMyProduct(JSONNode node)
	{				
		Vector3 nextPos = new Vector3(node["position"]["x"].AsFloat, node["position"]["y"].AsFloat, node["position"]["z"].AsFloat);
		// Rotation is stored in the plan as Euler angles in degrees.
		Quaternion nextRot = Quaternion.Euler( node["rotation"]["x"].AsFloat, node["rotation"]["y"].AsFloat, node["rotation"]["z"].AsFloat);
		ItemDetails iDetails = new ItemDetails ();
		// Fills a fresh ItemDetails from the node's itemDetails object with Unity's JsonUtility;
		// fields absent from that JSON keep their defaults.
		JsonUtility.FromJsonOverwrite(node ["itemDetails"].ToString(), iDetails);	

		// In the web viewer, outside editor preview, every _S in the bundle name becomes _L, e.g.
		// chair_S.unity3d becomes chair_L.unity3d, which also changes the assetManager key.
		if (InputController.instance.applicationMode == ApplicationMode.webViewer  && !editorPreview) {			
			iDetails.assetBundleName = iDetails.assetBundleName.Replace ("_S", "_L");
		}

		BundleQueueItem nextItem = new BundleQueueItem ();
		nextItem.itm = iDetails;
		nextItem.pos = nextPos;
		nextItem.rot = nextRot;
		bundleQueue.Add (nextItem);
		LoadSaveManager.instance.maxSteps++;
	}					

	public void InitProperty(string json)
	{
		Debug.Log ("InitProperty Called");
        Debug.Log(json);
		JSONNode someNode = JSON.Parse (json);
		// The plan and companion file names for both slots, plus PlseID and ListID, go to
		// LoadSaveManager before the UI object is activated.
		string Plan = someNode ["PlanFile"].Value;
		string Reid = someNode ["ReidFile"].Value;
		string Plan2 = someNode ["PlanFile2"].Value;
		string Reid2 = someNode ["ReidFile2"].Value;
		LoadSaveManager.instance.PlseID = someNode ["PlseID"].AsInt;
		LoadSaveManager.instance.ListID = someNode ["ListID"].AsInt;
		LoadSaveManager.instance.LoadAPlanFile(Plan, Reid, Plan2, Reid2, true);
        UIManager.instance.gameObject.SetActive(true);
    }

	public void PlaceProduct(string json)
	{
		JSONNode someNode = JSON.Parse (json);
		string urlString = someNode ["URL"].Value;

		ItemDetails iDetails = new ItemDetails ();
		iDetails.name = someNode["ProdName"].Value;
		iDetails.id = someNode["ProdID"].Value;
		iDetails.supplierID = someNode["SuppID"].Value;
		iDetails.variationID = someNode["PrvaID"].Value;
		iDetails.assetBundleName = urlString;
		// Each placement flag is true only when its value is exactly 1.
		iDetails.allowedOnCeiling = someNode ["CeilingFlag"].AsInt == 1;
		iDetails.allowedOnWall = someNode ["WallFlag"].AsInt == 1;
		iDetails.allowedOnFloor = someNode ["FloorFlag"].AsInt == 1;
		iDetails.allowedOnModel = someNode ["ModelFlag"].AsInt == 1;
		iDetails.showDetails = someNode ["ShowDetails"].AsBool;
		// New products go on the floor currently selected in InputController.
		iDetails.myFloor = InputController.instance.currentFloor;
		int ProdType = someNode ["ProdType"].AsInt;
		// ProdType 0 places a model, 1 loads a wall material or, when RGB is given, selects a
		// paint colour with no download, and 2 loads a floor material; any other value does
		// nothing.
		if (ProdType == 0) {
			iDetails.type = ItemType.model;
			StartCoroutine (instance.LoadModel (urlString, iDetails, Vector3.zero, Quaternion.identity, true, 0));
		} else if (ProdType == 1) {
			string stRGB = someNode ["RGB"].Value;
			if (stRGB == string.Empty) {
				iDetails.type = ItemType.material;
				StartCoroutine (instance.LoadMaterial (urlString, iDetails));
			} else {
				iDetails.type = ItemType.paintcolor;
				iDetails.paintcolor = WebOverlay.HexToColor (stRGB);
				InputController.instance.selectedItemDetails = iDetails;
				InputController.instance.usageMode = UsageMode.applyingWallPaint;
				InputController.instance.selectedPaintColor = WebOverlay.HexToColor (stRGB);
			}
		} else if (ProdType == 2) {
			iDetails.type = ItemType.floorMaterial;
			StartCoroutine (instance.LoadMaterial (urlString, iDetails));
		}
	}

	public string urlReplace(string url)
	{	
		// Editor preview swaps only the viewer host for the studio host. Otherwise the hosts map
		// to the relative ../../_data folder and every _S becomes _L, so a viewer-host url ending
		// in x/sofa_S.unity3d becomes ../../_data/x/sofa_L.unity3d.
		if (editorPreview) {
			return url.Replace ("https://app.viewer.example", "http://app.studio.example");
		} else {
			url = url.Replace ("https://app.viewer.example", "../../_data").Replace("_S","_L");
			url = url.Replace ("http://app.studio.example", "../../_data");

			//new repo
			url = url.Replace ("http://data.studio.example", "../../_data");
            return url;
        }
	}

	public string urlPlatform (string originalUrl)
	{
		// Inserts a platform tag before .unity3d, e.g. sofa_L.unity3d on WebGL becomes
		// sofa_L_webgl.unity3d; the Windows editor and player share one tag, and unlisted
		// platforms such as the macOS editor keep the name unchanged.
		switch (Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
			return originalUrl.Replace (".unity3d", "_windows.unity3d");
		case RuntimePlatform.WindowsPlayer:
			return originalUrl.Replace (".unity3d", "_windows.unity3d");
		case RuntimePlatform.OSXPlayer:
			return originalUrl.Replace (".unity3d", "_mac.unity3d");
		case RuntimePlatform.WebGLPlayer:
			return originalUrl.Replace (".unity3d", "_webgl.unity3d");
		case RuntimePlatform.Android:
			return originalUrl.Replace (".unity3d", "_android.unity3d");
		case RuntimePlatform.IPhonePlayer:
			return originalUrl.Replace (".unity3d", "_ios.unity3d");
		}
		return originalUrl;
	}

	public void GetPlanData(String arg)
	{
		// Calls the page's JavaScript function named by arg, passing it the plan as JSON built by
		// LoadSaveManager.
		Application.ExternalCall (arg, LoadSaveManager.BuildJSONFromPlan ());
	}

	public void ClearScene()
	{
		// Reloads the scene at build index 0, which recreates the objects in that scene.
		Application.LoadLevel (0);
	}
}
