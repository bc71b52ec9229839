using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On the "FadeToBlack" prefab: fades the screen out over FadeTime real seconds, then loads
/// Destination and has the next scene's Standard fade in.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public string Destination;
    public float FadeTime = 1;
    float FadeTimer;

    void Update()
    {
        FadeTimer += Time.unscaledDeltaTime;
        if (FadeTimer >= FadeTime)
        {
            Globals.FadeIn = true;
            SceneManager.LoadScene(Destination);
            enabled = false;
        }
    }
}
