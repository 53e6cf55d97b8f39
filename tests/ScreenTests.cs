/*
 * Tests that walk the app's screens. They cover the Loader taking uid, token and credit from app
 * messages and then loading the home scene, and the buttons that switch between build indexes.
 * They also check that returning home resets the scratch card statics and the winnings, and which
 * free-cash prefab appears for a given credit. Scene changes only show up after game.Frames, so
 * every click is followed by a frame before the active build index is checked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void LoaderTakesTheAppsPlayerAndLoadsHome()
    {
        using Game game = new Game(0);
        Loader loader = GameObject.Find("Loader").GetComponent<Loader>();
        // Hidden first so the later check proves the loader itself turned it on.
        loader.loadingScreen.SetActive(false);
        game.Send("Loader", "SetUid", "u1");
        game.Send("Loader", "SetToken", "t1");
        game.Send("Loader", "SetCredit", "12");
        // The credit string "12" is stored as the number 12.
        Assert.Equal(("u1", "t1", 12L), (Global.Player.GetUID(), Global.Player.GetToken(), Global.Player.GetCredit()));

        // The first frame shows the loading screen with the slider full, and the second frame has
        // scene 1 active.
        game.Frames(1);
        Assert.True(loader.loadingScreen.activeSelf);
        Assert.Equal(1f, loader.slider.value);
        game.Frames(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AnEmptyTokenIsLogged()
    {
        using Game game = new Game(0);
        game.Send("Loader", "SetToken", "");
        Assert.Contains("Token empty", game.Log);
    }

    [Fact]
    public void ButtonsMoveBetweenScreensAndHomeClearsTheCards()
    {
        using Game game = new Game(2);
        // Every scratch card static is set away from its starting value, so the reset on the way
        // home can be seen.
        Scratch001Effect.checker.Add(1);
        Scratch001Effect.isFirst = false;
        Scratch001Effect.isEnded = Scratch001Effect.didWin = Scratch001Effect.toCanvas = true;
        Scratch001Effect.scale = 1;
        Scratch004Effect.checker.Add(1);
        Scratch004Effect.isFirst = false;
        Scratch004Effect.isEnded = Scratch004Effect.didWin = Scratch004Effect.toCanvas = true;
        Scratch004Effect.scale = 1;
        Global.Player.SetWinning(5);

        game.Send("BtnManager", "OnClick");
        game.Frames(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal((0f, false, true, false, false, 0), (Scratch001Effect.scale, Scratch001Effect.isEnded, Scratch001Effect.isFirst, Scratch001Effect.didWin, Scratch001Effect.toCanvas, Scratch001Effect.checker.Count));
        Assert.Equal((0f, false, true, false, false, 0), (Scratch004Effect.scale, Scratch004Effect.isEnded, Scratch004Effect.isFirst, Scratch004Effect.didWin, Scratch004Effect.toCanvas, Scratch004Effect.checker.Count));
        Assert.Equal(0, Global.Player.GetWinning());

        // Each entry is the object, its method and the build index expected afterwards; the test
        // goes back home between the two lottery scenes.
        foreach ((string name, string method, int scene) in new[] { ("BtnManager", "OnClickCreditBtn", 2), ("BtnManager", "OnClick", 1), ("EnterLottery", "OnClickScene1", 3), ("BtnManager", "OnClick", 1), ("EnterLottery", "OnClickScene4", 4) })
        {
            game.Send(name, method);
            game.Frames(1);
            Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Theory]
    [InlineData(9, "FreeMenu(Clone)")]
    [InlineData(10, "FreeLocked(Clone)")]
    public void FreeCashOpensUnderTenCredits(long credit, string shown)
    {
        using Game game = new Game(1);
        Global.Player.SetCredit(credit);
        game.Frames(1);
        // The names carry Unity's "(Clone)" suffix because the prefabs are instantiated under
        // FreeCash.
        Assert.Equal(new List<string> { shown }, game.Under("FreeCash"));
    }
}
