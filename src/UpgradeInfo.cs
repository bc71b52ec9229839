using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Holds description text for an upgrade, edited in the inspector.
/// </summary>
public class UpgradeInfo : MonoBehaviour
{
    [TextArea] public string Info;

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
