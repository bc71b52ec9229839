/*
 * Drives the Boot scene through two checks. Tapping the mouse on the start screen and waiting 1.5
 * seconds must land on Language before SessionsRun is set, and on Menu once it is 1. The music
 * volume read when the scene opens picks either the wind stinger or the main theme.
 */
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

    [Fact]
    public void MusicVolumeZeroPlaysTheWindStingerInsteadOfTheTheme()
    {
        PlayerPrefs.SetInt("Options_VolumeMusic", 0);
        Open("Boot");
        Assert.True(GameObject.Find("StingerWind").GetComponent<AudioSource>().isPlaying);
        Assert.False(GameObject.Find("MusicMainTheme").GetComponent<AudioSource>().isPlaying);

        // Boot is opened a second time after Scenes.Start(), this time with volume 3, and the
        // expected playing states are the reverse of the first half.
        Scenes.Start();
        PlayerPrefs.SetInt("Options_VolumeMusic", 3);
        Open("Boot");
        Assert.False(GameObject.Find("StingerWind").GetComponent<AudioSource>().isPlaying);
        Assert.True(GameObject.Find("MusicMainTheme").GetComponent<AudioSource>().isPlaying);
    }
}
