/*
 * Plays single-player games against the Wizard through the shared host, mostly by tapping cells
 * and reading the printed faces. tap repeats a tap until the stone is seen, and winCube lays a
 * fixed winning line. This lets the tests focus on what follows a move or a win: the score and
 * record saved to player.xml, the redrawn winning stones, level changes, the end of a series and
 * the culture used to read saved dates. Some tests set Player fields, or write player.xml, before
 * startGame so the game starts from a given state.
 */
using System;
using System.Globalization;
using System.IO;
using Quixo.Controller;
using Quixo.Model;
using UnityEngine;
using Xunit;

namespace CubeGame.Tests
{
    public class SinglePlayerTests : HostTest
    {
        /// <summary>Starts a single-player game and waits until the cube has turned to its first view.</summary>
        void startGame()
        {
            Do("click Single Player", "wait 3");
            Assert.Contains("Turn: You", Screen);
        }

        /// <summary>Taps the cell once it is our turn and the cube is still, again until the stone stands
        /// (a tap while the cube turns is not taken), or the game has left the scene.</summary>
        void tap(int layer, int row, int col)
        {
            for (int tries = 0; tries < 20; tries++)
            {
                WaitFor("Turn: You");
                Do("wait 0.2", string.Format("tap {0} {1} {2}", layer, row, col), "wait 0.3");
                // The tap counts once the cell holds our a or A, with or without the parentheses
                // of the latest stone. Leaving the scene also ends the loop, as a series-ending
                // win does.
                if (!Screen.Contains("== MainSinglePlayer") || "aA".Contains(Cell(layer, row, col).Trim(' ', '(', ')')))
                    return;
            }
            // Each of the twenty tries lasts at least half a second, so a tap that is never taken
            // fails the test instead of looping forever.
            Assert.Fail(string.Format("the tap on {0} {1} {2} was not taken", layer, row, col));
        }

        /// <summary>Four in a row on face 1, the fifth over the edge on face 2; the Wizard answers between.</summary>
        void winCube()
        {
            // The winning stones are face 1 row 3 columns 2 to 5, plus face 2 row 3 column 2.
            tap(1, 3, 3);
            tap(1, 3, 2);
            tap(1, 3, 4);
            tap(1, 3, 5);
            tap(2, 3, 2);
        }

        [Fact]
        public void AWonCubeSavesTheScoreRedrawsTheWinnersAndTheNextCubeStarts()
        {
            startGame();
            tap(1, 3, 3);
            WaitFor("Turn: You");
            // The Wizard's reply shows as <b> somewhere on the faces, and our first stone loses
            // its parentheses.
            Assert.Contains("<b>", Faces());
            Assert.Equal(" a ", Cell(1, 3, 3));
            winCube();
            WaitFor("Win 1 : 0 Lost");
            Assert.Contains("You won!", Screen);
            // Winning stones turn to capitals, and the last one placed keeps its parentheses.
            foreach (int col in new[] { 2, 3, 4, 5 })
                Assert.Equal(" A ", Cell(1, 3, col));
            Assert.Equal("(A)", Cell(2, 3, 2));
            PlayerXmlWith("<Win>1</Win>");

            // After the pause the Wizard opens the next cube.
            WaitFor("Turn: You", 12);
            // The new cube holds no stone of ours. Splitting the faces at each "b" leaves one part
            // containing "<" for every marked Wizard stone, so exactly one part means exactly one
            // <b>.
            Assert.DoesNotContain("You won!", Screen);
            Assert.DoesNotContain("A", Faces());
            Assert.Single(Faces().Split("b"), part => part.Contains("<"));

            // After escape the faces show no "<" mark, and Back then leads to the menu.
            Do("key escape");
            Assert.DoesNotContain("<", Faces());
            Assert.Contains("== MainMenu", Do("click Back"));
        }

        [Fact]
        public void LevelUpAndDownRestartTheCubeAndAWinAboveTheRecordIsShown()
        {
            startGame();
            tap(1, 1, 3);
            // UP moves to level 2 and restarts the cube, clearing our stone. The new level is
            // saved.
            Do("click UP");
            Assert.Contains("Level: 2 as Intermediate", Screen);
            Assert.DoesNotContain("a", Faces());
            PlayerXmlWith("<CurrentLevel>2</CurrentLevel>");
            Do("wait 2");

            winCube();
            // A win at level 2 beats the fresh player's record: recIcon is shown and RecordLevel 2
            // is saved.
            WaitFor("texture recIcon");
            Assert.Contains("You won!", Screen);
            PlayerXmlWith("<RecordLevel>2</RecordLevel>");
            // The record button has an empty caption, so it is clicked by the number the screen
            // gives it. Its window shows today's date in PlayerTime's text form and the level
            // name.
            Do("click " + ButtonNumber(""));
            Assert.Contains("window", Screen);
            Assert.Contains("YOUR RECORD / Date: " + PlayerTime.TimeToText(DateTime.Now) + " / Level: Intermediate", Screen);
            Do("click Ok");
            Assert.DoesNotContain("window", Screen);

            Do("click DOWN");
            Assert.Contains("Level: 1 as Beginner", Screen);
            PlayerXmlWith("<CurrentLevel>1</CurrentLevel>");

            Do("click UP");
            GameObject.Find("Main Camera").GetComponent<GameControllerSinglePlayer>().resetGame();
            Assert.Contains("Level: 1 as Beginner", Do("wait 0.1"));
        }

        [Fact]
        public void ALevelChangeWhileTheWizardThinksStartsTheCubeAsANewGameDoes()
        {
            // The level-4 game gives the reference faces: our stone at 1 3 2 and the Wizard's
            // reply on a fresh cube.
            Player.CurrentLevel = 4;
            startGame();
            tap(1, 3, 2);
            WaitFor("Turn: You");
            string fresh = Faces();
            Do("click Back");

            Player.CurrentLevel = 5;
            startGame();
            // At level 5 the tap sets the Wizard thinking, and DOWN comes before it answers. After
            // that restart, the same move at level 4 must produce exactly the reference faces.
            Do("tap 1 3 3", "click DOWN", "wait 3");
            tap(1, 3, 2);
            WaitFor("Turn: You");
            Assert.Equal(fresh, Faces());
        }

        [Fact]
        public void APlayerXmlWrittenMonthFirstIsReadInADayFirstCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The dates are written month first: 7/13/2015 can only be read that way, since
                // there is no thirteenth month, while en-GB reads dates day first.
                File.WriteAllText(Path.Combine(DataDir, "player.xml"), "<PlayerData><CurrentLevel>3</CurrentLevel><When>7/13/2015</When><RecordLevel>2</RecordLevel>"
                    + "<IsRecRegistered>true</IsRecRegistered><Valid>1/1/2000</Valid><Score><Win>4</Win><Lost>1</Lost></Score></PlayerData>");
                // Setting the static field to null, instead of to a new PlayerData as HostTest
                // does, makes the game take the player from the file written above.
                typeof(PlayerDataStore).GetField("data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                CultureInfo.CurrentCulture = new CultureInfo("en-GB");
                startGame();
                Assert.Contains("Level: 3", Screen);
                Do("click " + ButtonNumber(""));
                Assert.Contains("YOUR RECORD / Date: 7/13/2015 / Level: Intermediate", Screen);
            }
            finally
            {
                // CurrentCulture belongs to the thread, so restoring it keeps later tests on this
                // thread from running in en-GB.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TheSixteenthCubeEndsTheSeriesBackToTheMenuWhichMovesOnToMultiplayer()
        {
            // With 15 wins already, this win is the sixteenth cube: the score goes back to 0, a
            // video ad plays and the game moves to MainMultiPlayer.
            Player.Score.Win = 15;
            startGame();
            winCube();
            WaitFor("== MainMultiPlayer");
            Assert.Equal(0, Player.Score.Win);
            PlayerXmlWith("<Win>0</Win>");
            Assert.Contains("[ad] a video is shown", Printed.ToString());
        }

        [Fact]
        public void TheCubeTurnsByHandAndGoesOnTurningAfterRelease()
        {
            startGame();
            string before = Rotation();
            // A swipe turns the cube, and it keeps turning after release, as the reading 0.05 s
            // later shows. After a further second it is taken as still.
            Do("swipe 600 0");
            string released = Rotation();
            Assert.NotEqual(before, released);
            Do("wait 0.05");
            Assert.NotEqual(released, Rotation());
            Do("wait 1");
            string still = Rotation();

            // twist and drag each turn the cube further, and none of these gestures places a
            // stone.
            Do("twist 90");
            Assert.NotEqual(still, Rotation());
            still = Rotation();
            Do("drag 200 100");
            Assert.NotEqual(still, Rotation());
            Assert.DoesNotContain("a", Faces());
        }
    }
}
