/*
 * Loads, shows, rebinds and saves the input bindings held in Globals.actions. Start builds the
 * default bindings, applies any saved ones from PlayerPrefs and refreshes the labels. SetKey
 * disables MenuInteract and listens for a replacement binding. Update waits for any key press,
 * then re-enables the menu after a short delay. SaveBindings rebuilds the Left and Right defaults
 * before it serializes everything to PlayerPrefs.
 */
using TMPro;
using UnityEngine;
using System.Collections;

public class Controls : MonoBehaviour
{
    MenuInteract MI;
    public Transform[] Buttons;
    string binding;
    string saveData;
    bool SettingBind = false;
    float bindtimer;

    // Start is called before the first frame update
    void Start()
    {
        // The actions object must exist before LoadBindings, because Load is called on it.
        Globals.actions = MyCharacterActions.CreateWithDefaultBindings();
        LoadBindings();
        MI = GetComponent<MenuInteract>();
        UpdateBindListing();
    }

    // Update is called once per frame
    void Update()
    {
        if (SettingBind)
        {
            // The coroutine re-enables MenuInteract after 0.1 s of unscaled time, so the delay
            // still runs when timeScale is zero.
            if (Input.anyKeyDown)
            {
                StartCoroutine(SetBinding());
                SettingBind = false;
            }
        }
        else
            UpdateBindListing();
    }

    public void SaveBindings()
    {
        print("saving ctrls...");
        Globals.actions.Left.ClearBindings();
        Globals.actions.Right.ClearBindings();
        Globals.actions.Left.AddDefaultBinding(InControl.Key.A);
        Globals.actions.Right.AddDefaultBinding(InControl.Key.D);
        // Left and Right always get keys A and D, plus the left-stick or right-stick directions
        // chosen by Options_Thumbstick; the default "Horizontal" picks the left stick.
        if (PlayerPrefs.GetString("Options_Thumbstick", "Horizontal") == "Horizontal")
        {
            Globals.actions.Left.AddDefaultBinding(InControl.InputControlType.LeftStickLeft);
            Globals.actions.Right.AddDefaultBinding(InControl.InputControlType.LeftStickRight);
        }
        else
        {
            Globals.actions.Left.AddDefaultBinding(InControl.InputControlType.RightStickLeft);
            Globals.actions.Right.AddDefaultBinding(InControl.InputControlType.RightStickRight);
        }
        saveData = Globals.actions.Save();
        PlayerPrefs.SetString("Bindings", saveData);
    }

    void LoadBindings()
    {
        if (PlayerPrefs.HasKey("Bindings"))
        {
            print("loading ctrls...");
            saveData = PlayerPrefs.GetString("Bindings");
            Globals.actions.Load(saveData);
        }
    }

    public void ResetBindings()
    {
        Globals.actions.Reset();
    }

    IEnumerator SetBinding()
    {
        yield return new WaitForSecondsRealtime(.1f);
        MI.enabled = true;
    }

    public void SetKey(int i)
    {
        MI.ButtonsParent[MI.ButtonsCollumn].transform.GetChild(MI.IndNum).GetChild(0).GetComponent<TextMeshProUGUI>().text = "_";
        // Column 1 replaces the action's second binding and column 2 its first; any other column
        // only changes the label, but it still disables the menu and waits for a key.
        if (MI.ButtonsCollumn == 1)
        {
            Globals.actions.Actions[i].ListenForBindingReplacing(Globals.actions.Actions[i].Bindings[1]);
        }
        if (MI.ButtonsCollumn == 2)
        {
            Globals.actions.Actions[i].ListenForBindingReplacing(Globals.actions.Actions[i].Bindings[0]);
        }
        print("listen to prompt");
        MI.enabled = false;
        SettingBind = true;
    }

    void UpdateBindListing()
    {
        // Only the first binding of Left and Right is shown, on buttons 9 and 10, and it is
        // refreshed every frame while no rebind is pending.
        Buttons[9].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = Globals.actions.Left.Bindings[0].Name;
        Buttons[10].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = Globals.actions.Right.Bindings[0].Name;
    }
}
