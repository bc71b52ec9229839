/*
 * Hides the system cursor and, in mouse mode, moves a UI image to the mouse position measured from
 * the screen centre; in other modes it hides the image.
 */
using UnityEngine;

public class CursorCode : MonoBehaviour
{
	public RectTransform CursorViz;

	private void Start() => Cursor.visible = false;

	private void Update()
	{
		if (Globals.CtrlType == "Mouse")
		{
			CursorViz.gameObject.SetActive(true);
			var vector = new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2));
			CursorViz.anchoredPosition = (Vector2)Input.mousePosition - vector;
			return;
		}
		CursorViz.gameObject.SetActive(false);
	}
}
