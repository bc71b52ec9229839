/*
 * On key release, Escape loads the Menu scene and R reloads the current scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SecretScene : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape)){ SceneManager.LoadScene("Menu"); }
        if (Input.GetKeyUp(KeyCode.R)) { SceneManager.LoadScene(SceneManager.GetActiveScene().name); }
    }
}
