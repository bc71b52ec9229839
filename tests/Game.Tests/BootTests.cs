using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : TestScene
{
    [Fact]
    public void GoOnTheStartScreenLeadsToLanguageOnAFirstRunAndToMenuAfter()
    {
        Open("Boot");
        Tap(KeyCode.Mouse0);
        Host.Run(1.5f);
        Assert.Equal("Language", SceneManager.GetActiveScene().name);

        PlayerPrefs.SetInt("SessionsRun", 1);
        Open("Boot");
        Tap(KeyCode.Mouse0);
        Host.Run(1.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}
