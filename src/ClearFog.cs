using UnityEngine;

/// <summary>
/// Clears the fog around its object every checkInterval seconds while enabled, like Binoc; the
/// secondary fog circle shows the sight radius at a fifth of its size.
/// </summary>
public class ClearFog : MonoBehaviour
{
    public FogOfWar fogOfWar;
    public Transform secondaryFogOfWar;
    public float sightDistance;
    public float checkInterval;
    float CheckTimer;

    void Update()
    {
        CheckTimer -= Time.deltaTime;
        if (CheckTimer <= 0)
        {
            fogOfWar.MakeHole(transform.position, sightDistance);
            secondaryFogOfWar.localScale = new Vector2(sightDistance, sightDistance) * 0.2f;
            CheckTimer = checkInterval;
        }
    }
}
