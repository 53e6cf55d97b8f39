/*
 * Plays each card scene against the Game harness with a fixed card. Play sets the player's state
 * and waits until the card's symbols are laid out, then Scenes.Scratch uncovers every cell. The
 * asserts check the popup, the credit and the log entries, and that the scene asks the server for
 * a new card of the same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardTests
{
    /// <summary>
    /// Only row1 has matching symbols (3,3), so its revenue of 5 is this card's win. WINNING is
    /// replaced in each test, so the same rows serve both a win and a loss.
    /// </summary>
    const string Card001 = "{\"row1\":{\"data\":[3,3],\"revenue\":5},\"row2\":{\"data\":[0,10],\"revenue\":1},\"row3\":{\"data\":[1,2],\"revenue\":2},"
        + "\"row4\":{\"data\":[4,5],\"revenue\":10},\"row5\":{\"data\":[6,7],\"revenue\":20},\"winning\":WINNING}";
    const string Card004 = "{\"data\":[5,5,5,1,2,3,4,6,16],\"revenue\":10,\"winning\":WINNING}";

    /// <summary>
    /// Scene 3 is Card001 and scene 4 is Card004 in Scenes.All. The player's state is set after the
    /// Game constructor, which replaces Global.Player, and before RunUntil runs the first frame.
    /// </summary>
    static Game Play(int scene, string card, long credit)
    {
        Game game = new Game(scene, card);
        Global.Player.SetUID("u1");
        Global.Player.SetToken("t1");
        Global.Player.SetCredit(credit);
        string net = scene == 3 ? "Scratch001Net" : "Scratch004Net";
        game.RunUntil(() => game.Under(net).Count > 0);
        return game;
    }

    static void AssertOpensAgain(Game game, string lotteryType)
    {
        // There are two requests to /api/games/: the one that dealt the card, and a second one
        // that the scene makes once the card is finished.
        game.RunUntil(() => game.Posted("/api/games/").Count == 2);
        Assert.All(game.Posted("/api/games/"), card => Assert.Equal(lotteryType, (string)card["lottery_type"]));
    }

    static void AssertEnded(Game game, string action, string credit)
    {
        // The lottery type is the action's text from index 2: "001" gives "1", and "004" gives
        // "4".
        AssertOpensAgain(game, action.Substring(2));
        JObject log = Assert.Single(game.Posted("/api/log/"));
        Assert.Equal(("u1", action, credit, "JWT t1"), ((string)log["uid"], (string)log["action"], (string)log["credit"], (string)log["authorization"]));
    }

    [Fact]
    public void Card001LaysOutItsRowsAndAWinAddsToTheCredit()
    {
        using Game game = Play(3, Card001.Replace("WINNING", "5"), 0);
        string[] laid = { "obj4(Clone)@150,138", "obj4(Clone)@202,138", "obj1(Clone)@150,74", "obj11(Clone)@202,74", "obj2(Clone)@150,9", "obj3(Clone)@202,9",
            "obj5(Clone)@150,-56", "obj6(Clone)@202,-56", "obj7(Clone)@150,-120", "obj8(Clone)@202,-120",
            "rev5(Clone)@342,138", "rev1(Clone)@342,74", "rev2(Clone)@342,9", "rev10(Clone)@342,-56", "rev20(Clone)@342,-120" };
        Assert.Equal(laid.OrderBy(s => s), game.Under("Scratch001Net", true).OrderBy(s => s));

        Scenes.Scratch(Engine.Frame);
        Assert.Contains("WinPopup(Clone)", game.Under("Canvas"));
        Assert.Equal("$5", GameObject.Find("WinText").GetComponent<Text>().text);
        Assert.Equal(5, Global.Player.GetCredit());
        AssertEnded(game, "001", "5");
    }

    [Fact]
    public void Card001LostShowsTheLosePopupAndLeavesTheCredit()
    {
        using Game game = Play(3, Card001.Replace("WINNING", "0"), 3);
        Scenes.Scratch(Engine.Frame);
        Assert.Contains("LosePopup(Clone)", game.Under("Canvas"));
        Assert.DoesNotContain("WinPopup(Clone)", game.Under("Canvas"));
        Assert.Equal(3, Global.Player.GetCredit());
        AssertEnded(game, "001", "3");
    }

    [Fact]
    public void Card004TakesACreditLaysOutItsSymbolsAndAWinAddsToTheCredit()
    {
        using Game game = Play(4, Card004.Replace("WINNING", "10"), 12);
        string[] laid = { "obj5(Clone)@133,50", "obj5(Clone)@244,50", "obj5(Clone)@353,50", "obj1(Clone)@133,-32", "obj2(Clone)@244,-32", "obj3(Clone)@353,-32",
            "obj4(Clone)@133,-115", "obj6(Clone)@244,-115", "obj16(Clone)@353,-115" };
        Assert.Equal(laid.OrderBy(s => s), game.Under("Scratch004Net", true).OrderBy(s => s));

        Scenes.Scratch(Engine.Frame);
        Assert.Contains("WinPopup(Clone)", game.Under("Canvas"));
        // The player starts with 12 credits and one is taken for the card; the 10 won with the
        // three 5s then gives 21, the credit that is logged below.
        Assert.Equal(12 - 1 + 10, Global.Player.GetCredit());
        AssertEnded(game, "004", "21");
    }

    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    public void CardTheServerCannotDealLogsTheErrorAndIsNotParsed(int scene)
    {
        using Game game = new Game(scene);
        // This is set after the constructor pointed it at the listener. Requests sent from now on
        // go to port 1, where they are expected to fail with a connection error.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
        game.RunUntil(() => game.Log.Contains("Response: "));
        Assert.Contains("Error: ", game.Log);
        Assert.DoesNotContain("Exception", game.Log);
    }

    [Fact]
    public void Card004WithNoCreditShowsNoMoneyAndOpensAgain()
    {
        using Game game = Play(4, Card004.Replace("WINNING", "0"), 0);
        Scenes.Scratch(Engine.Frame);
        Assert.Contains("NoMoneyPopup(Clone)", game.Under("Canvas"));
        Assert.Equal(0, Global.Player.GetCredit());
        AssertOpensAgain(game, "4");
        Assert.Empty(game.Posted("/api/log/"));
    }
}
