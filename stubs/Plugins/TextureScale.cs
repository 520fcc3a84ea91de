// Stands in for the TextureScale helper script; Bilinear resamples a texture's pixels to a new size.
using System;
using UnityEngine;

public static class TextureScale
{
    // Resizes tex in place to newWidth x newHeight, each new pixel blended from the four
    // nearest source pixels (pixel centres aligned, edges clamped), then applies it.
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int w = tex.width, h = tex.height;
        Color32[] src = tex.GetPixels32();
        Color32[] dst = new Color32[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            float sy = Math.Min(Math.Max((y + 0.5f) * h / newHeight - 0.5f, 0f), h - 1);
            int y0 = (int)sy, y1 = Math.Min(y0 + 1, h - 1);
            float ty = sy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float sx = Math.Min(Math.Max((x + 0.5f) * w / newWidth - 0.5f, 0f), w - 1);
                int x0 = (int)sx, x1 = Math.Min(x0 + 1, w - 1);
                float tx = sx - x0;
                Color32 a = src[y0 * w + x0], b = src[y0 * w + x1], c = src[y1 * w + x0], d = src[y1 * w + x1];
                dst[y * newWidth + x] = new Color32(
                    Mix(a.r, b.r, c.r, d.r, tx, ty), Mix(a.g, b.g, c.g, d.g, tx, ty),
                    Mix(a.b, b.b, c.b, d.b, tx, ty), Mix(a.a, b.a, c.a, d.a, tx, ty));
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels32(dst);
        tex.Apply();
    }

    static byte Mix(byte a, byte b, byte c, byte d, float tx, float ty)
    {
        float top = a + (b - a) * tx;
        float bottom = c + (d - c) * tx;
        return (byte)Math.Min(Math.Max(Math.Round(top + (bottom - top) * ty), 0.0), 255.0);
    }
}
