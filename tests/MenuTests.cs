using System;
using System.Text.RegularExpressions;
using Quixo.Model;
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
            Player.Valid = "1/2/2000";
            Player.DataToken = Factory.Instance.getDiscountDataToken(0);
            Assert.Contains("PRICE: $1.99", Do("click Multi Player"));
            Assert.Contains("Product purchase failed", Do("click Buy"));
            Assert.DoesNotContain("[ad]", Printed.ToString());
            Do("click Ok");
            Assert.Contains("[ad] a video is shown", Printed.ToString());
            Assert.Contains("== MainMultiPlayer", Screen);
            Assert.Equal("1/2/2000", Player.Valid);
            Assert.Equal(1, Factory.Instance.getDiscountCounterFromToken(Player.DataToken));
            PlayerXmlWith("<DataToken>" + Player.DataToken + "</DataToken>");
        }

        [Fact]
        public void APurchaseReportedByTheStoreUnlocksWithoutTheBuyWindowNextTime()
        {
            Assert.Contains("PRICE: $1.99", Do("click Multi Player"));
            GoogleIAB.reportPurchase("unlimited1");
            string today = PlayerTime.TimeToText(DateTime.Now);
            Assert.Equal(today, Player.Valid);
            PlayerXmlWith("<Valid>" + today + "</Valid>");
            Assert.Contains("== MainMultiPlayer", Do("click Cancel"));

            Do("click Back", "wait 0.1");
            Assert.Contains("== MainMultiPlayer", Do("click Multi Player"));
            Assert.Single(Regex.Matches(Printed.ToString(), @"\[ad\]"));
        }
    }
}
