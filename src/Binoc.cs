/*
 * Once See is called, every checkInterval seconds this clears a hole of radius sightDistance in
 * the fog at this object's position and sets the first child's circle collider to the same radius.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Binoc : MonoBehaviour
{
    public FogOfWar fogOfWar;
    [Range(0f, 5f)]
    public float sightDistance;
    public float checkInterval;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void See()
    {
        StartCoroutine(CheckFogOfWar(checkInterval));
    }

    IEnumerator CheckFogOfWar(float checkInterval)
    {
        while (true)
        {
            fogOfWar.MakeHole(transform.position, sightDistance);
            transform.GetChild(0).GetComponent<CircleCollider2D>().radius = sightDistance;
            yield return new WaitForSeconds(checkInterval);
        }
    }
}
