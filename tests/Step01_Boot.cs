/*
 * Boots the game from its registered build list and expects the logo, loading and main-menu scenes
 * to load in that order, the loading bar to end full, and the menu to hold one GameButtons with no
 * errors logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Step01_Boot : GameTest
{
    [Fact]
    public void J01_Boot()
    {
        var loaded = new List<string>();
        Image bar = null;
        Scenes.Register();
        Host.SceneLoaded += scene =>
        {
            loaded.Add(scene.name);
            if (scene.name == Scenes.Loading) bar = GameObject.Find("LoadingBar").GetComponent<Image>();
        };
        Host.LoadFirstScene();

        Assert.True(Host.RunUntil(() => loaded.Last() == Scenes.MainMenu, 10f));
        Host.RunSeconds(1f);

        Assert.Equal(new[] { Scenes.Logo, Scenes.Loading, Scenes.MainMenu }, loaded);
        Assert.Equal(1f, bar.fillAmount);
        // SingleOrDefault throws on two or more and gives null on none, so together with NotNull
        // this demands exactly one.
        Assert.NotNull(Object.FindObjectsOfType<GameButtons>().SingleOrDefault());
        Assert.Empty(Host.Errors);
    }
}
