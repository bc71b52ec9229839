/*
 * SetupMap copies the territory's fog texture into a new Mask that every other method reads or
 * writes, so it must run before MakeHole, CheckPixel or RevealMap. ToPixel maps a world point onto
 * that mask. MakeHole and RevealMap set pixels to alpha 1 and apply them, and CheckPixel reads one
 * pixel back.
 */
using UnityEngine;

/// <summary>
/// The fog mask over the map, a texture centred on this object at pixelsPerUnit: alpha 1 is
/// cleared, 0 is fogged. SetupMap starts a fresh mask from the territory's fogOfWarTexture.
/// </summary>
public class FogOfWar : MonoBehaviour
{
    public Texture2D fogOfWarTexture;
    public float pixelsPerUnit = 100;
    Texture2D Mask;

    public void SetupMap()
    {
        Mask = new Texture2D(fogOfWarTexture.width, fogOfWarTexture.height);
        Mask.SetPixels(fogOfWarTexture.GetPixels());
        Mask.Apply();
    }

    Vector2 ToPixel(Vector2 worldPos)
    {
        Vector2 local = transform.InverseTransformPoint(worldPos);
        // Local units times pixelsPerUnit, shifted by half the texture size so the object's own
        // position lands on the mask's centre: local (1, 0) on a 512-wide mask gives x = 100 + 256
        // = 356.
        return local * pixelsPerUnit + new Vector2(Mask.width, Mask.height) * 0.5f;
    }

    public void MakeHole(Vector2 position, float radius)
    {
        Vector2 center = ToPixel(position);
        // The world radius is divided by the x scale because ToPixel already undoes the object's
        // scale, so the hole keeps its world size. For example, radius 2 at scale 1 gives r = 200
        // pixels.
        float r = radius / transform.lossyScale.x * pixelsPerUnit;
        for (int y = Mathf.RoundToInt(center.y - r); y <= center.y + r; y++)
        {
            for (int x = Mathf.RoundToInt(center.x - r); x <= center.x + r; x++)
            {
                if (Vector2.Distance(new Vector2(x, y), center) <= r)
                    Mask.SetPixel(x, y, new Color(0, 0, 0, 1));
            }
        }
        Mask.Apply();
    }

    public Color CheckPixel(Vector2 worldPos)
    {
        Vector2 p = ToPixel(worldPos);
        return Mask.GetPixel(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y));
    }

    public void RevealMap()
    {
        Color[] pixels = Mask.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = new Color(0, 0, 0, 1);
        Mask.SetPixels(pixels);
        Mask.Apply();
    }
}
