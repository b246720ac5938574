/*
 * Turns sprites into standalone textures and rescales textures on the CPU, through static methods
 * that need no component instance. TextureFromSprite crops a sprite's region out of its sheet when
 * needed, then passes the result to ResizeTexture if a scale other than 1 is given. ResizeTexture
 * averages a box of source pixels for each output pixel, and Clone copies a texture's pixel block.
 * Each new texture is filled with SetPixels and then Apply, which uploads the pixels to the GPU.
 */
using UnityEngine;
using UnityEngine.UI;

//
// Extension to Unity3D's Texture2D.
//
// Enables getting textures from sprites and resizing textures at runtime.
//
public class Texture2DUtility : MonoBehaviour
{

    // create a new texture from the supplied sprite
    public static Texture2D TextureFromSprite (Sprite sprite, float scale = 1)
    {
        Texture2D croppedTexture = sprite.texture;

        // Cropping happens only when the sprite's size differs from its sheet's. Otherwise the sheet's
        // own texture is returned, not a copy, so changing the result changes the shared sheet.
        if (sprite.rect.width != sprite.texture.width || sprite.rect.height != sprite.texture.height) {
            Texture2D newText = new Texture2D ((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels ((int)sprite.textureRect.x, 
                (int)sprite.textureRect.y,
                (int)sprite.textureRect.width,
                (int)sprite.textureRect.height);
            newText.SetPixels (newColors);
            newText.Apply ();
            croppedTexture = newText;
        }

        // A scale of exactly 1 skips resizing, so an uncropped sprite still yields its sheet's own
        // texture.
        if (scale != 1.0f) {
            croppedTexture = ResizeTexture (croppedTexture, scale);
        }

        return croppedTexture;
    }

    // no implementation currently
    public static Sprite[] SpritesFromTexture (Texture2D texture, float scale = 1)
    {
        return null;
    }

    // no implementation currently
    public static string SpriteAssetPath (Sprite sprite)
    {
        return null;
    }

    // resize the supplied texture
    public static Texture2D ResizeTexture (Texture2D pSource, float pScale)
    {

        int i;

        //*** Variables
        Color[] texColors = pSource.GetPixels (0);
        Vector2 sourceSize = new Vector2 (pSource.width, pSource.height);

        // Sizes are rounded to whole pixels but kept as floats, so the ratios and the index split
        // below use float division.
        float newWidth = Mathf.RoundToInt (pSource.width * pScale);
        float newHeight = Mathf.RoundToInt (pSource.height * pScale);


        //*** New Texture
        var result = new Texture2D ((int)newWidth, (int)newHeight, TextureFormat.RGBA32, false);

        var totalLength = (int)newWidth * (int)newHeight;
        Color[] newTexColors = new Color[totalLength];

        var ratioX = sourceSize.x / newWidth;
        var ratioY = sourceSize.y / newHeight;

        var twoRatio = new Vector2 (ratioX, ratioY);
        Vector2 sourceCoordinate;

        sourceCoordinate = new Vector2 ();

        // Output pixels are walked row by row, with x and y taken from a float modulo and floored
        // float division of the flat index. Example: a 4x4 source at scale 0.5 gives a 2x2 result
        // with ratio 2, and i=3 maps to x=1, y=1, source point (2,2) and box columns 1..2, rows
        // 1..2, averaging four pixels.
        for (i = 0; i < totalLength; i++) {

            var x = i % newWidth;
            var y = Mathf.Floor (i / newWidth);

            sourceCoordinate.x = (x / newWidth) * sourceSize.x;
            sourceCoordinate.y = (y / newHeight) * sourceSize.y;

            // The box spans one ratio around the source point and is clamped to the texture, so at
            // i=0 it shrinks to pixel (0,0). Because the point lies below the source size and the
            // ratio is positive, the box always holds at least one pixel.
            var x1 = (int)Mathf.Max (Mathf.Floor (sourceCoordinate.x - twoRatio.x * 0.5f), 0f);
            var x2 = (int)Mathf.Min (Mathf.Ceil (sourceCoordinate.x + twoRatio.x * 0.5f), sourceSize.x);

            var y1 = (int)Mathf.Max (Mathf.Floor (sourceCoordinate.y - twoRatio.y * 0.5f), 0f);
            var y2 = (int)Mathf.Min (Mathf.Ceil (sourceCoordinate.y + twoRatio.y * 0.5f), sourceSize.y);

            Color col;
            col = new Color ();
            float div = 0;

            for (int yy = y1; yy < y2; yy++) {

                for (int xx = x1; xx < x2; xx++) {
                    // Both pixel arrays are row-major, so row yy starts at yy times the source
                    // width.
                    col += texColors [(int)(yy * sourceSize.x + xx)];
                    div++;
                }

            }

            newTexColors [i] = col / div;
        }

        result.SetPixels (newTexColors);
        result.Apply ();

        return result;
    }

    // Clone the supplied texture
    public static Texture2D Clone (Texture2D target)
    {

        var sourceRect = new Rect (0, 0, target.width, target.height);

        var x = Mathf.FloorToInt (sourceRect.x);
        var y = Mathf.FloorToInt (sourceRect.x);
        var width = Mathf.FloorToInt (sourceRect.width);
        var height = Mathf.FloorToInt (sourceRect.height);
        // The rect starts at the origin, so this reads the whole texture.
        var pix = target.GetPixels (x, y, width, height);

        var result = new Texture2D (width, height);
        result.SetPixels (pix);
        result.Apply ();
        return result;
    }
}
