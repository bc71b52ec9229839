/*
 * Each frame, casts a zero-length ray at its own position to record the terrain collider on LM and
 * any collider on the "Viz" layer; Anim sets the Animator's integer "state".
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
	public bool IsVisible;
	public RaycastHit2D TerrainHit;
	public RaycastHit2D VizHit;
	public LayerMask LM;
	private LayerMask VizLayer;
	public Animator AC;

	private void Start() => VizLayer = 1 << LayerMask.NameToLayer("Viz");

	private void Update()
	{
		TerrainHit = Physics2D.Raycast(transform.position, Vector2.zero, 1000f, LM.value);
		VizHit = Physics2D.Raycast(transform.position, Vector2.zero, 1000f, VizLayer);
	}

	public void Anim(int a) => AC.SetInteger("state", a);
}
