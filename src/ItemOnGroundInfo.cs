using UnityEngine;

/// <summary>
/// Data for an item lying on the map; the scene object named "Code" must carry SFCode.
/// </summary>
public class ItemOnGroundInfo : MonoBehaviour
{
    public int Type;
    public string Name;
    public string Description;

    public bool Used;

    public Item ObjectToFind;


    SFCode SFC;
    // Start is called before the first frame update
    void Start()
    {
        SFC = GameObject.Find("Code").GetComponent<SFCode>();
    }
}
