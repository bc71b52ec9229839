using UnityEngine;

public class LangSelect : MonoBehaviour
{
    public RectTransform SelectIndicator;
    public RectTransform CurrentLang;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Moves the current language marker to where the select indicator sits.
    /// </summary>
    public void Point()
    {
        CurrentLang.anchoredPosition = SelectIndicator.anchoredPosition;
    }
}
