/*
 * Shows the cursor only when ShowCursor is set and the control type is "Mouse". EndIntro moves to
 * the Agency scene and fades out the theme music.
 */
using UnityEngine;

public class StoryScene : MonoBehaviour 
{
    public bool ShowCursor;

    void Start() {
    }


    void Update() 
    {
        if (ShowCursor == true)
        {
            if (Globals.CtrlType != "Mouse")
            {
                Cursor.visible = false;
            }
            else
            {
                Cursor.visible = true;
            }
        }
        else
        {
            Cursor.visible = false;
        }
    }

    public void EndIntro()
    {
        Standard.ins.ChangeScene("Agency");
        GameObject.Find("EdwardTheme").GetComponent<AudioLoop>().FadeOut();
    }
}
