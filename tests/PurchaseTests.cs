/*
 * Tests that drive the in-app purchase and credit-buying objects by sending messages to named
 * scene objects, then check the player's credit, the log text and the JSON bodies posted to
 * /api/log/. Shop sets a known uid and token before any purchase so the tests can match them in
 * the posted logs. Log posts are checked only after RunUntil sees the expected count, so the tests
 * wait for them instead of reading right after the click.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests
{
    static Game Shop()
    {
        Game game = new Game(2);
        Global.Player.SetUID("u1");
        Global.Player.SetToken("t1");
        // One frame lets the purchaser finish setting up; the decline test shows a click before
        // this frame logs "Not initialized".
        game.Frames(1);
        return game;
    }

    [Fact]
    public void PaidPacksAddTheirCreditsAndPostBuyLogs()
    {
        using Game game = Shop();
        // Makes the test store complete payments, so the two packs add 100 + 250 = 350.
        UnityPurchasing.paysInTests = true;
        game.Send("InAppPurchaser", "OnClick100");
        game.Send("InAppPurchaser", "OnClick250");
        Assert.Equal(350, Global.Player.GetCredit());
        game.RunUntil(() => game.Posted("/api/log/").Count == 2);
        // Posts may arrive in either order, so credits are sorted before comparing.
        Assert.Equal(new[] { "100", "250" }, game.Posted("/api/log/").Select(log => (string)log["credit"]).OrderBy(c => c));
        // The authorization field is the token behind a "JWT " prefix.
        Assert.All(game.Posted("/api/log/"), log => Assert.Equal(("u1", "buy", "JWT t1"), ((string)log["uid"], (string)log["action"], (string)log["authorization"])));
    }

    [Fact]
    public void TheStoresDeclineAndFailedBuysLeaveTheCredit()
    {
        using Game game = new Game(2);
        game.Send("InAppPurchaser", "OnClick100");
        Assert.Contains("BuyProductID FAIL. Not initialized.", game.Log);
        game.Frames(1);
        // Not a known pack, so the purchaser refuses it before contacting the store.
        game.Send("InAppPurchaser", "BuyProductID", "999Credits");
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", game.Log);
        game.Send("InAppPurchaser", "OnClick3000");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: '3000Credits', PurchaseFailureReason: PaymentDeclined", game.Log);
        // None of the three attempts may change the credit.
        Assert.Equal(0, Global.Player.GetCredit());
    }

    [Fact]
    public void RestoreRunsOnApplePlatformsOnly()
    {
        using Game game = Shop();
        game.Send("InAppPurchaser", "RestorePurchase");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, game.Log);
        // Switching to iPhone makes the same call proceed.
        Application.platform = RuntimePlatform.IPhonePlayer;
        game.Send("InAppPurchaser", "RestorePurchase");
        Assert.Contains("RestorePurchases continuing: True.", game.Log);
    }

    [Fact]
    public void APurchaseReportedByTheAppAddsItsCreditsAndPostsABuyLog()
    {
        using Game game = Shop();
        Global.Player.SetCredit(12);
        // The credit arrives as a JSON string and is added to the existing 12, giving 512.
        game.Send("BuyCredit", "OnPurchase", "{\"credit\": \"500\"}");
        Assert.Equal(512, Global.Player.GetCredit());
        game.RunUntil(() => game.Posted("/api/log/").Count == 1);
        Newtonsoft.Json.Linq.JObject log = game.Posted("/api/log/")[0];
        Assert.Equal(("u1", "500", "buy", "JWT t1"), ((string)log["uid"], (string)log["credit"], (string)log["action"], (string)log["authorization"]));
    }
}
