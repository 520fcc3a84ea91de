using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WebUtilities : MonoBehaviour
{

    public static void RenderMaterial(MeshRenderer mr,  Texture2D tex)
    {
        if (mr != null)
        {
            mr.material.mainTexture = tex;
        }
    }

    public static void RenderUI(UnityEngine.UI.Image img, Texture2D tex)
    {
        Sprite spr = new Sprite();
        // The sprite covers the whole texture with its pivot at the bottom-left.
        spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        if (img!=null)
        {
            img.sprite = spr;
        }

    }


    public static IEnumerator Get(string url, System.Action<WWW> tFunction)
    {
        WWW www = new WWW(url);
        while(!www.isDone){
            yield return www;
            tFunction(www);
        }
        www.Dispose();
	}
}
