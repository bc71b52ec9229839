using UnityEngine;

/// <summary>
/// Clears the fog around its object every checkInterval seconds while enabled, like Binoc; the
/// secondary fog circle shows the sight radius at a fifth of its size. The interval is read each
/// frame, so a shorter one set by the owner (Spy, on leaving cleared ground) takes effect at once.
/// </summary>
public class ClearFog : MonoBehaviour
{
    public FogOfWar fogOfWar;
    public Transform secondaryFogOfWar;
    public float sightDistance;
    public float checkInterval;
    float SinceCheck = float.MaxValue;

    void Update()
    {
        SinceCheck += Time.deltaTime;
        if (SinceCheck >= checkInterval)
        {
            fogOfWar.MakeHole(transform.position, sightDistance);
            secondaryFogOfWar.localScale = new Vector2(sightDistance, sightDistance) * 0.2f;
            SinceCheck = 0;
        }
    }
}
