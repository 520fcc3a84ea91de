/*
 * Wraps one Texture2D, created as 4x4 DXT5 without mipmaps.
 */
using UnityEngine;

public class WebTexture {

    public Texture2D tex = new Texture2D(4,4, TextureFormat.DXT5, false);

}
