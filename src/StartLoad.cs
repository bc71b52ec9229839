using UnityEngine;
using TMPro;

public class StartLoad : MonoBehaviour 
{
    void Start()
    {
        Standard.ins.MBP.ShowBtns("");

        

        // Music volume 0 plays only the wind stinger; an unset option counts as 10.
        if (PlayerPrefs.GetInt("Options_VolumeMusic", 10) == 0) 
        {
            GameObject.Find("StingerWind").GetComponent<AudioSource>().Play();
        }
        else
        {
            GameObject.Find("MusicMainTheme").GetComponent<AudioLoop>().Play();
        }

        GameObject.Find("copyright").GetComponent<TextMeshProUGUI>().text = "";

        if (Globals.SpecialBuild == "demo")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "English";
        }

        Cursor.visible = false;
    }


    private void Update()
    {
        if (Globals.actions.Go.WasPressed == true)
        {
            GoToMenu();
        }
    }

    public void GoToMenu()
    {
        // No SessionsRun key means a first run, which goes to language selection before the menu.
        if (PlayerPrefs.HasKey("SessionsRun") == false)
        {
            Standard.ins.ChangeScene("Language"); 
        }
        else
        {
            Standard.ins.ChangeScene("Menu");
        }
    }
}
