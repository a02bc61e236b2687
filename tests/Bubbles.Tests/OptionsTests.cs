/*
 * Checks the option screens through Game1. Options taps the menu's Options line, and each test
 * then taps lines on that screen or on the Design and Sensibility screens it opens. The choice is
 * checked in the next game, or after Exit and a new GameDriver that keeps the saves.
 */
using BubbleBuster;
using Microsoft.Xna.Framework;
using Tetris;
using Xunit;

namespace Bubbles.Tests
{
    // Options, Design and Sensibility, driven through Game1's frames, taps and Back.
    public class OptionsTests
    {
        // From the menu to Options, its lines at y 280, 400, 520 and 640.
        static OptionsScreenComponent Options(GameDriver game)
        {
            game.Tap(200, 360);
            return game.Menu.m_OptionsScreen;
        }

        [Fact]
        public void SoundeffectsAndGameTypeSwitchForTheNextGame()
        {
            GameDriver game = new GameDriver();
            OptionsScreenComponent options = Options(game);
            Assert.True(options.Enabled && !game.Menu.Enabled);
            // 280 switches sound effects off, and 400 switches the game type from continuous to 0.
            // The next game then plays without continuous mode and without sound.
            game.Tap(200, 280);
            game.Tap(200, 400);
            Assert.False(options.PlaySound());
            Assert.Equal(0, options.GetGameType());
            game.Back();
            Assert.True(game.Menu.Enabled && !options.Enabled);

            game.Tap(200, 260);
            Feld feld = GameDriver.Get<Feld>(game.Menu.m_GameScreen, "m_Spielfeld");
            Assert.False(feld.m_bContinous || GameDriver.Get<bool>(feld, "m_bPlaySound"));
        }

        [Fact]
        public void DesignColourIsChosenOnItsScreenAndBackReturnsToOptions()
        {
            GameDriver game = new GameDriver();
            OptionsScreenComponent options = Options(game);
            DesignScreenComponent design = GameDriver.Get<DesignScreenComponent>(options, "m_DesignScreen");
            // 520 opens Design over Options, and 585 there picks Orange. Two Backs return through
            // Options to the menu, and the next game screen uses (255, 125, 0).
            game.Tap(200, 520);
            Assert.True(design.Visible && !options.Visible);
            game.Tap(200, 585);
            Assert.Equal("Orange", design.GetDesignColorName());
            game.Back();
            Assert.True(options.Visible && !design.Visible);
            game.Back();
            game.Tap(200, 260);
            Assert.Equal(new Color(255, 125, 0), GameDriver.Get<Color>(game.Menu.m_GameScreen, "m_DesignColor"));
        }

        [Fact]
        public void SettingsAreSavedOnExitAndReadAtTheNextStart()
        {
            GameDriver game = new GameDriver();
            Options(game);
            game.Tap(200, 280);
            game.Tap(200, 400);
            game.Tap(200, 520);
            // 685 on the Design screen picks the colour read back as (0, 255, 0).
            game.Tap(200, 685);
            game.Back();
            game.Back();
            // Two Backs climb to the menu, where Exit ends the game and saves the options.
            // GameDriver(false) keeps the saves, so the new start reads them.
            game.Exit();

            OptionsScreenComponent options = new GameDriver(false).Menu.m_OptionsScreen;
            Assert.False(options.PlaySound());
            Assert.Equal(0, options.GetGameType());
            Assert.Equal(new Color(0, 255, 0), options.GetDesignColor());
        }

        [Fact]
        public void SensibilityOpensFromOptionsAndIsKeptAcrossStarts()
        {
            GameDriver game = new GameDriver();
            OptionsScreenComponent options = Options(game);
            SensibilityScreenComponent sensibility = GameDriver.Get<SensibilityScreenComponent>(options, "m_SensibilityScreen");
            // 640 opens Sensibility, and 665 there picks Very High. The choice outlives Exit and
            // the next start.
            game.Tap(200, 640);
            Assert.True(sensibility.Visible && !options.Visible);
            game.Tap(200, 665);
            game.Back();
            Assert.True(options.Visible && !sensibility.Visible);
            Assert.Equal("Very High", sensibility.GetSensibilityName());
            game.Back();
            game.Exit();

            sensibility = GameDriver.Get<SensibilityScreenComponent>(new GameDriver(false).Menu.m_OptionsScreen, "m_SensibilityScreen");
            Assert.Equal("Very High", sensibility.GetSensibilityName());
        }
    }
}
