/*
 * Fills one text block with ten entries from Globals.Stats, each followed by a newline. Flagged
 * entries are shown as hundredths.
 */
using UnityEngine;

public class Stats : MonoBehaviour
{
    public TMPro.TextMeshProUGUI StatsNum;
    // Start is called before the first frame update
    void Start()
    {
        StatsNum.text = stat(1, true) + "\n" + stat(2) + "\n" + stat(3) + stat(4) + "\n" + stat(5, true) + stat(6, true) + "\n" + 
             stat(7) + "\n" + stat(8) + stat(9) + "\n" + stat(10);
    }

    string stat(int i, bool convert = false)
    {
        string str = Globals.Stats[i].ToString("00") + "\n";
        if (convert)
        {
            float f = Globals.Stats[i];
            // This gives hundredths with the sign dropped: 1234 becomes 12.34 and -250 becomes
            // 2.50.
            f = Mathf.Abs(f / 100);
            str = f.ToString("0.00") + "\n";
        }
        return str;
    }
}
