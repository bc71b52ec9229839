using UnityEngine;

/// <summary>
/// Pushes its nonzero fields into the shared localisation parameters; zero or null means leave the
/// shared value as it is.
/// </summary>
public class SetLocParam : MonoBehaviour
{
    public float Time;
    public float Num;
    public float Gold;
    public string Item;
    public bool ContinuousUpdate;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Re-applies every frame so changes made in the inspector or by animation reach the
        // translations.
        if (ContinuousUpdate)
            SetParam();
    }

    public void SetParam()
    {
        if (Time != 0)
            Standard.ins.LocParam.Time = Time;
        if (Num != 0)
            Standard.ins.LocParam.Num = Num;
        if (Gold != 0)
           Standard.ins.LocParam.Gold = Gold;
        if (Item != null)
            Standard.ins.LocParam.Item = GlobFunc.LocString(Item);

    }
}
