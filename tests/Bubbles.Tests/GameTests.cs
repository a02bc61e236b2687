using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BubbleBuster;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Tetris;
using Xunit;

namespace Bubbles.Tests
{
    // Playing a game, driven through Game1's frames, taps and Back.
    public class GameTests
    {
        // Taps Start in the menu; the new field gets the given bottom rows (FeldTests.Arrange), filled above them.
        static Feld Play(GameDriver game, params string[] rows)
        {
            // (200, 260) is Start in the menu. Arranging afterwards replaces the field the game
            // dealt.
            game.Tap(200, 260);
            Feld feld = GameDriver.Get<Feld>(game.Menu.m_GameScreen, "m_Spielfeld");
            FeldTests.Arrange(feld, true, rows);
            return feld;
        }

        // A tap on bubble (x, y), below the trial's ad strip.
        static void TapBubble(GameDriver game, int x, int y)
        {
            game.Tap(33 + x * 46, 163 + y * 46);
        }

        // The sound effects that are playing now, oldest first.
        static SoundEffect[] Playing()
        {
            // The pool type and its static list are internal to MonoGame, so both are looked up by
            // name. Each instance's _effect field holds the SoundEffect it plays.
            var pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            var instances = (List<SoundEffectInstance>)pool.GetField("_playingInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return instances.Select(i => GameDriver.Get<SoundEffect>(i, "_effect")).ToArray();
        }

        /// <summary>
        /// These fill rows 12 and 13 across the whole width. Three Ys sit at the bottom left and
        /// three Rs next to them. The B at (3, 12) touches no other B, and neither does the G above
        /// it.
        /// </summary>
        static readonly string[] Groups = { "YRRBYRBYRB", "YYRYRBYRBY" };

        [Fact]
        public void StartOpensAFullFieldInTheGameTypeDesignSoundAndHighscoreOfTheOptions()
        {
            GameDriver game = new GameDriver();
            // Index 1 of the table is the highscore the new game screen is expected to show.
            game.Menu.m_HighscoreScreen.SetHighscore(1, 77);
            game.Tap(200, 260);
            GameScreenComponent screen = game.Menu.m_GameScreen;
            Feld feld = GameDriver.Get<Feld>(screen, "m_Spielfeld");
            Assert.True(screen.Enabled && !game.Menu.Enabled);
            Assert.Equal((int)MenuScreenComponent.GameState.Playing, game.Menu.m_nGameState);
            Assert.True(feld.m_bContinous);
            Assert.True(GameDriver.Get<bool>(feld, "m_bPlaySound"));
            Assert.Equal(game.Menu.m_OptionsScreen.GetDesignColor(), GameDriver.Get<Color>(screen, "m_DesignColor"));
            Assert.Equal(77, screen.GetHighscore());
            Assert.All(FeldTests.Show(feld, 14, 10), row => Assert.DoesNotContain('.', row));
        }

        [Fact]
        public void TapSelectsAGroupAnotherGroupInsteadNothingForALoneBubbleAndClearsOutside()
        {
            GameDriver game = new GameDriver();
            Feld feld = Play(game, Groups);
            // Each tap moves the selection: first the Y group, then the R group instead, and then
            // the lone B clears it.
            TapBubble(game, 0, 13);
            Assert.Equal(new[] { "yRRBYRBYRB", "yyRYRBYRBY" }, FeldTests.Show(feld, 2, 10));
            TapBubble(game, 1, 12);
            Assert.Equal(new[] { "YrrBYRBYRB", "YYrYRBYRBY" }, FeldTests.Show(feld, 2, 10));
            TapBubble(game, 3, 12);
            Assert.Equal(Groups, FeldTests.Show(feld, 2, 10));
            TapBubble(game, 0, 13);
            // (240, 120) lies above the field, so this tap only clears the selection.
            game.Tap(240, 120);
            Assert.Equal(Groups, FeldTests.Show(feld, 2, 10));
        }

        [Fact]
        public void TapOnTheSelectedGroupBurstsItAndUndoGivesItBack()
        {
            GameDriver game = new GameDriver();
            Feld feld = Play(game, Groups);
            TapBubble(game, 0, 13);
            TapBubble(game, 0, 13);
            Assert.Equal(6, feld.GetScore());
            // Column 0 drops two rows, which brings the checkerboard's P to the bottom. Column 1's
            // R falls onto row 13.
            Assert.Equal("PRRYRBYRBY", FeldTests.Show(feld, 1, 10)[0]);

            // While the ad strip is shown, the undo button sits at (415, 105).
            game.Tap(415, 105);
            Assert.Equal(0, feld.GetScore());
            Assert.Equal(Groups, FeldTests.Show(feld, 2, 10));
        }

        [Fact]
        public void GameOverThenBackShowsTheResultsAndBackAgainKeepsTheNewHighscoreAfterExit()
        {
            GameDriver game = new GameDriver();
            // With no rows given, the whole field is the groupless checkerboard. The next frames
            // therefore end the game, and the score set here is its result.
            Feld feld = Play(game);
            feld.SetScore(100000);
            game.Frames();
            Assert.True(feld.m_bGameOver);
            // The first Back shows the results. The second returns to the menu and enters the
            // score into the table.
            game.Back();
            Assert.True(game.Menu.m_GameScreen.m_bShowResults);
            game.Back();
            Assert.True(game.Menu.Enabled && !game.Menu.m_GameScreen.Enabled);
            Assert.Equal(100000, game.Menu.m_HighscoreScreen.GetHighscore(1));
            game.Exit();
            Assert.Equal(100000, new GameDriver(false).Menu.m_HighscoreScreen.GetHighscore(1));
        }

        [Fact]
        public void UndoAfterGameOverGivesTheGameBackAndBackAsksAgain()
        {
            GameDriver game = new GameDriver();
            // The R pair in column 9 is the only group, so bursting it ends the game.
            Feld feld = Play(game, "YBYBYBYBYR", "BYBYBYBYBR");
            TapBubble(game, 9, 13);
            TapBubble(game, 9, 13);
            Assert.True(feld.m_bGameOver);
            game.Tap(415, 105);
            Assert.False(feld.m_bGameOver);
            // Once undo has revived the game, Back asks the Return to Menu question instead of
            // showing results, and answer 1 keeps playing. WaitForAnswer lets the callback run
            // before the frames.
            GameDriver.Answer("1");
            game.Back();
            GameDriver.WaitForAnswer();
            game.Frames();
            Assert.False(game.Menu.m_GameScreen.m_bShowResults);
            Assert.Contains("[Return to Menu]", game.Output.ToString());
        }

        [Fact]
        public void ResultsRestartStartsANewFieldAndReturnToMenuGoesToTheMenu()
        {
            GameDriver game = new GameDriver();
            Feld feld = Play(game);
            feld.SetScore(30);
            game.Frames();
            game.Back();
            // (200, 565) on the results is Restart. The same Feld starts again at score 0, with 30
            // as its best.
            game.Tap(200, 565);
            Assert.False(game.Menu.m_GameScreen.m_bShowResults || feld.m_bGameOver);
            Assert.Equal(0, feld.GetScore());
            Assert.Equal(30, game.Menu.m_GameScreen.GetHighscore());

            // Arranging no rows makes the new field groupless, so it ends at once. (200, 665) on
            // its results then goes to the menu.
            FeldTests.Arrange(feld, true);
            game.Frames();
            game.Back();
            game.Tap(200, 665);
            Assert.True(game.Menu.Enabled && !game.Menu.m_GameScreen.Enabled);
            Assert.Equal(30, game.Menu.m_HighscoreScreen.GetHighscore(1));
        }

        [Fact]
        public void BackDuringAGameAsksAndOnlyYesReturnsToTheMenu()
        {
            GameDriver game = new GameDriver();
            game.Menu.m_HighscoreScreen.SetHighscore(1, 77);
            Feld feld = Play(game, Groups);
            // Answer 1 and an empty line, which parses to no button, both keep the game and its
            // field. Only 0 returns to the menu, and the stored 77 is left as it was.
            foreach (string answer in new[] { "1", "" })
            {
                GameDriver.Answer(answer);
                game.Back();
                GameDriver.WaitForAnswer();
                game.Frames();
                Assert.True(game.Menu.m_GameScreen.Enabled && !game.Menu.Enabled);
                Assert.Equal(Groups, FeldTests.Show(feld, 2, 10));
            }
            GameDriver.Answer("0");
            game.Back();
            GameDriver.WaitForAnswer();
            game.Frames();
            Assert.True(game.Menu.Enabled && !game.Menu.m_GameScreen.Enabled);
            Assert.Equal(77, game.Menu.m_HighscoreScreen.GetHighscore(1));
        }

        [Fact]
        public void SelectingAndBurstingPlayTheirSoundsOnlyWithSoundOn()
        {
            // Row 11 starts with an R pair, and rows 12 and 13 hold one group of eighteen Ys.
            string[] rows = { "RRBRBRBRBR", "YYYYYYYYYY", "YYYYYYYBYB" };
            GameDriver game = new GameDriver();
            Feld feld = Play(game, rows);
            TapBubble(game, 0, 11);
            // Selecting plays SoundSelect and bursting two plays SoundDelete. Bursting the
            // eighteen plays SoundBigDelete.
            Assert.Same(GameDriver.Get<SoundEffect>(feld, "SoundSelect"), Playing().Last());
            TapBubble(game, 0, 11);
            Assert.Same(GameDriver.Get<SoundEffect>(feld, "SoundDelete"), Playing().Last());
            TapBubble(game, 5, 12);
            TapBubble(game, 5, 12);
            Assert.Same(GameDriver.Get<SoundEffect>(feld, "SoundBigDelete"), Playing().Last());

            game = new GameDriver();
            // This opens Options, taps its first line to switch sound effects off, and goes back
            // to the menu.
            game.Tap(200, 360);
            game.Tap(200, 280);
            game.Back();
            feld = Play(game, rows);
            TapBubble(game, 0, 11);
            TapBubble(game, 0, 11);
            // The score shows that the pair burst, yet neither sound was started.
            Assert.Equal(2, feld.GetScore());
            Assert.Empty(Playing().Intersect(new[] { "SoundSelect", "SoundDelete" }.Select(name => GameDriver.Get<SoundEffect>(feld, name))));
        }
    }
}
