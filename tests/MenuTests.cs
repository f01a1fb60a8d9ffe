/*
 * Drives the main menu and each scene it opens by sending text commands to the host, then reads
 * the printed screen and the captured console log. Every test starts on MainMenu with the fresh
 * player that HostTest sets up. Some tests seed state first, such as a promotion catalog or an
 * expired Valid date with a discount token. They then look for "[open url]" and "[ad]" lines in
 * the log, and for player.xml once the background save has written the expected text.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using AppPromotion;
using Quixo.Model;
using UnityEngine;
using Xunit;

namespace CubeGame.Tests
{
    public class MenuTests : HostTest
    {
        [Fact]
        public void MenuButtonsReachTheirScenesAndBackReturns()
        {
            Assert.Contains("== MainMenu", Screen);
            Assert.Contains("[log] Factory Version = 1", Printed.ToString());
            // Single Player and More Games open at once. Multi Player is checked after the loop
            // because it first shows a buy window that needs Cancel, and then a wait before Match
            // Maker appears.
            foreach (string[] target in new[] { new[] { "Single Player", "MainSinglePlayer" }, new[] { "More Games", "About" } })
            {
                Assert.Contains("== " + target[1], Do("click " + target[0]));
                Assert.Contains("== MainMenu", Do("click Back"));
            }
            Do("click Multi Player", "click Cancel");
            Assert.Contains("== MainMultiPlayer", WaitFor("Match Maker"));
            Assert.Contains("== MainMenu", Do("click Back"));
            Do("click Exit");
            Assert.True(Host.HasQuit);
        }

        [Fact]
        public void ADragOfTheAppListLiftedOverATileOpensNothingButATapThereDoes()
        {
            // Every app reuses one manual image, Base64-encoded, as its icon, and the length of
            // that text is passed as the last argument.
            string icon = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/IXSAVEX/ManualImages/manImg_1.png")));
            PromotionCollection catalog = new PromotionCollection();
            for (int i = 1; i <= 6; i++)
                catalog.Apps.Add(new AppPromo(i, "example.app" + i, "App " + i, icon, "app.png", icon.Length));
            // Announces the catalog as available before the scene opens, so More Games can list
            // all six apps. Waiting for App 6 waits until the last tile is on screen.
            new PromoDataStoreNotification().callCatalogIsAvailable(catalog);
            Do("click More Games");
            WaitFor("button \"App 6\"");

            // One finger drags the list to the left and lifts over a tile; that release is no tap.
            for (int frame = 0; frame <= 11; frame++)
            {
                // Frame 0 begins the touch, frames 1 to 10 each move it 30 pixels left (300 in
                // all), and frame 11 ends it.
                TouchPhase phase = frame == 0 ? TouchPhase.Began : frame == 11 ? TouchPhase.Ended : TouchPhase.Moved;
                Vector2 delta = new Vector2(phase == TouchPhase.Moved ? -30 : 0, 0);
                Input.touchList = new[] { new Touch { phase = phase, position = new Vector2(640, 300), deltaPosition = delta, deltaTime = Time.deltaTime } };
                // Only the release frame reports a press on the App 2 caption, as a finger lifting
                // over that tile would.
                GUI.pressCaption = phase == TouchPhase.Ended ? "App 2" : null;
                Host.Frame();
            }
            // Emptying the touch list means later frames see no finger.
            Input.touchList = new Touch[0];
            Assert.DoesNotContain("[open url]", Printed.ToString());
            // After a one-second wait, a plain click on the same tile opens the market URL built
            // from its package name.
            Do("wait 1", "click App 2");
            Assert.Contains("[open url] market://details?id=example.app2", Printed.ToString());
        }

        [Fact]
        public void ManualShowsBothTextsAndTheThreeExamples()
        {
            Do("click Game Manual");
            Assert.Contains("== GameManual", Screen);
            Assert.Contains("label \"You play a tic tac toe on a whole cube.", Screen);
            Assert.Contains("label \"Enjoy the game!", Screen);
            for (int i = 1; i <= 3; i++)
                Assert.Contains("texture manImg_" + i + " 256x256", Screen);
            Assert.Contains("== MainMenu", Do("click Back"));
        }

        [Fact]
        public void UnpaidUnlockGoesThroughTheFailedPurchaseAndTheVideoAndCountsADiscount()
        {
            // A long-past Valid date together with a token whose discount count is 0 makes Multi
            // Player ask for payment.
            Player.Valid = "1/2/2000";
            Player.DataToken = Factory.Instance.getDiscountDataToken(0);
            Assert.Contains("PRICE: $1.99", Do("click Multi Player"));
            // Buy fails in the host, and the video ad only plays after the failure message is
            // dismissed with Ok.
            Assert.Contains("Product purchase failed", Do("click Buy"));
            Assert.DoesNotContain("[ad]", Printed.ToString());
            Do("click Ok");
            Assert.Contains("[ad] a video is shown", Printed.ToString());
            Assert.Contains("== MainMultiPlayer", Screen);
            // The unlock lets the player in without moving Valid. Instead it is counted in the
            // token, which goes from 0 to 1 and is then saved to player.xml.
            Assert.Equal("1/2/2000", Player.Valid);
            Assert.Equal(1, Factory.Instance.getDiscountCounterFromToken(Player.DataToken));
            PlayerXmlWith("<DataToken>" + Player.DataToken + "</DataToken>");
        }

        [Fact]
        public void APurchaseReportedByTheStoreUnlocksWithoutTheBuyWindowNextTime()
        {
            Assert.Contains("PRICE: $1.99", Do("click Multi Player"));
            // The store reports the purchase while the buy window is still open. Valid becomes
            // today's date in PlayerTime's text form and is saved.
            GoogleIAB.reportPurchase("unlimited1");
            string today = PlayerTime.TimeToText(DateTime.Now);
            Assert.Equal(today, Player.Valid);
            PlayerXmlWith("<Valid>" + today + "</Valid>");
            Assert.Contains("== MainMultiPlayer", Do("click Cancel"));

            // Back, then Multi Player again, goes straight to MainMultiPlayer with no buy window.
            Do("click Back", "wait 0.1");
            Assert.Contains("== MainMultiPlayer", Do("click Multi Player"));
            // Only one "[ad]" line may appear in the whole log, so the visit after the purchase
            // plays no video.
            Assert.Single(Regex.Matches(Printed.ToString(), @"\[ad\]"));
        }
    }
}
