/*
 * Shows one ending menu from Menus when the scene starts. The choice depends on Globals.Morality,
 * then on the status of bounty 29. Menu buttons then record Globals.Ending, and optionally a scene
 * name, before changing to that scene.
 */
using InControl;
using UnityEngine;

public class FinalChoice : MonoBehaviour
{
    public GameObject[] Menus;
    private string NextScene = "Outro";

    // Start is called before the first frame update
    private void Start()
    {
        print("The final choice. Morality: " + Globals.Morality);
        // Every menu is hidden first, so exactly one ends up visible: Menus[0] below zero
        // morality, otherwise the one GoodEnding picks.
        foreach (GameObject go in Menus)
            go.SetActive(false);

        if (Globals.Morality < 0)
            Menus[0].SetActive(true);
        else
            GoodEnding();
    }

    public void GoodEnding()
    {
        // Status 2 shows Menus[1], status 0 or 1 shows Menus[2], and any other value shows
        // Menus[3].
        if (Globals.Bounties[29].Status == 2)
            Menus[1].SetActive(true);
        else if (Globals.Bounties[29].Status == 1 || Globals.Bounties[29].Status == 0)
            Menus[2].SetActive(true);
        else
            Menus[3].SetActive(true);
    }

    public void SetEnding(int i)
    {
        Globals.Ending = i;
    }

    public void SetEndingScene(string str)
    {
        NextScene = str;
    }

    public void GoToEnding(int i)
    {
        SetEnding(i);
        // NextScene stays "Outro" unless SetEndingScene was called earlier on this component.
        Standard.ins.ChangeScene(NextScene);
    }
}
