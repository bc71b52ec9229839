/*
 * Shows the child prompts whose names occur in a string of prompt names and hides the rest. The
 * string is kept so that single prompts can later be added or removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBtnPrompts : MonoBehaviour
{
    private string activeBtns;

    public void ShowBtns(string s)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Matching is by substring, so with s = "SelectBack", children named Select and Back
            // both show.
            if (!s.Contains(transform.GetChild(i).name + ""))
                transform.GetChild(i).gameObject.SetActive(false);
            if (s.Contains(transform.GetChild(i).name + ""))
                transform.GetChild(i).gameObject.SetActive(true);
        }

        activeBtns = s;
    }

    public void BtnsAdd(string s)
    {
        // Adding a name already present, or removing one that is absent, leaves the string as it
        // was, but the prompts are still redrawn.
        if (!activeBtns.Contains(s))
            activeBtns += s;

        ShowBtns(activeBtns);
    }

    public void BtnsRemove(string s)
    {
        if (activeBtns.Contains(s))
            activeBtns = activeBtns.Replace(s, "");

        ShowBtns(activeBtns);
    }

    public void AddClickFunction(string s)
    {
        GameObject.Find("Camp").GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
