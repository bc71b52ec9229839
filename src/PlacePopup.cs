/*
 * Holds the popup's image, name and description fields that occurances fill in.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlacePopup : MonoBehaviour
{
    public Image PPImg;
    public TextMeshProUGUI PPName;
    public TextMeshProUGUI PPDesc;
    public Transform BtnsParent;
}
