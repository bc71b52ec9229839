using UnityEngine;

/// <summary>
/// Holds a reference to the SFCode found on the scene object named "Code".
/// </summary>
public class MapCode : MonoBehaviour
{
    SFCode SFC;

    // Start is called before the first frame update
    void Start()
    {
        SFC = GameObject.Find("Code").GetComponent<SFCode>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnMouseDown()
    {
    }
}
