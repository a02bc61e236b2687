/*
 * Checks the menu's other screens and the trial's prompts through Game1, with Guide.IsTrialMode
 * left true. Several tests exit and start a GameDriver again with bClearSaves false, either to
 * count starts or to read saved state. Each message box gets its line from GameDriver.Answer
 * before the step that opens it.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Advertising.Mobile.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Sorting_Blocks_Pro;
using Tetris;
using Xunit;

namespace Bubbles.Tests
{
    // Highscore, Help, Info, the trial's ads and the review and purchase questions, driven through Game1.
    public class ScreensTests
    {
        [Fact]
        public void ClearingTheHighscoresAsksAndOnlyYesClearsThemForGood()
        {
            GameDriver game = new GameDriver();
            HighscoreScreenComponent highscore = game.Menu.m_HighscoreScreen;
            highscore.SetHighscore(0, 40);
            highscore.SetHighscore(1, 70);
            // 460 in the menu opens the highscores. (240, 730) there is the clear button, which
            // asks first.
            game.Tap(200, 460);
            Assert.True(highscore.Visible);
            // Answer 1 keeps both highscores. Answer 0 below clears them, and the restart shows
            // that the clearing was saved.
            GameDriver.Answer("1");
            game.Tap(240, 730);
            GameDriver.WaitForAnswer();
            Assert.Equal(40 + 70, highscore.GetHighscore(0) + highscore.GetHighscore(1));
            Assert.Contains("Clear Highscores", game.Output.ToString());

            GameDriver.Answer("0");
            game.Tap(240, 730);
            GameDriver.WaitForAnswer();
            game.Back();
            game.Exit();
            highscore = new GameDriver(false).Menu.m_HighscoreScreen;
            Assert.Equal(0, highscore.GetHighscore(0) + highscore.GetHighscore(1));
        }

        [Fact]
        public void HelpShowsThePictureOfTheLanguage()
        {
            GameDriver game = new GameDriver();
            game.Tap(200, 560);
            Assert.True(game.Menu.m_HelpScreen.Visible);
            // The help picture follows the process culture, which this test takes not to be
            // German.
            Assert.Equal("HelpEng", GameDriver.Get<Texture2D>(game.Menu.m_HelpScreen, "m_TextureHelp").Name);
        }

        [Fact]
        public void InfoInTheTrialOpensTheMarketplaceWithBuy()
        {
            GameDriver game = new GameDriver();
            game.Tap(200, 660);
            Assert.True(game.Menu.m_InfoScreen.Visible);
            // (240, 730) on the info screen is Buy, which in the trial leads to
            // Guide.ShowMarketplace.
            game.Tap(240, 730);
            Assert.Contains("Marketplace: would open the page of this game", game.Output.ToString());
        }

        [Fact]
        public void BackFromEachScreenReturnsToTheMenuAndBackThereEndsTheGameSavingAll()
        {
            GameDriver game = new GameDriver();
            // Opens Highscore, Help and Info in turn. Back from each must leave the menu as the
            // only visible screen.
            foreach (int y in new[] { 460, 560, 660 })
            {
                game.Tap(200, y);
                Assert.False(game.Menu.Visible);
                game.Back();
                Assert.True(game.Menu.Visible && !game.Menu.m_HighscoreScreen.Visible && !game.Menu.m_HelpScreen.Visible && !game.Menu.m_InfoScreen.Visible);
            }
            game.Exit();
            // Exit from the menu must leave each of these save files behind.
            foreach (string file in new[] { "SoundEffects.save", "HighscoreNormal.save", "ReviewInfo.save", "PurchaseInfo.save" })
            {
                Assert.True(Utilities.FileExist(file), file);
            }
        }

        [Fact]
        public void TrialShowsTheHouseAdAsksForAdsEvery15SecondsAndItsTapOpensTheMarketplace()
        {
            GameDriver game = new GameDriver();
            AdManager ads = game.Game.Components.OfType<AdManager>().Single();
            Assert.Contains(game.Game.Components, c => c is AutoPurchaseRequest);
            DrawableAd banner = GameDriver.Get<DrawableAd>(ads, "bannerAd");
            Assert.True(!ads.IsEnabled() && !banner.Visible);

            game.Tap(200, 260);
            Assert.True(ads.IsEnabled() && banner.Visible && GameDriver.Get<bool>(ads, "bRequestFailed"));
            Assert.Equal(80, GameDriver.Get<int>(GameDriver.Get<BubbleBuster.Feld>(game.Menu.m_GameScreen, "m_Spielfeld"), "StartHeight"));
            // From a timer of 0, ten seconds only add up. Six more pass 15 seconds, and the timer
            // drops back to 0 for a new request.
            GameDriver.Set(ads, "AdRequestTimer", 0f);
            ads.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(10)));
            Assert.Equal(10f, GameDriver.Get<float>(ads, "AdRequestTimer"));
            ads.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(6)));
            Assert.Equal(0f, GameDriver.Get<float>(ads, "AdRequestTimer"));

            // A tap on the strip, after the failed request, opens the app page.
            game.Tap(240, 40);
            Assert.Contains("page of the app YOUR_MARKETPLACE_APP_ID", game.Output.ToString());
        }

        [Fact]
        public void ReviewIsAskedOnceAtTheThirdStart()
        {
            // Two starts and exits with fresh saves come first. The third start asks for a review
            // and answer 0 opens its page; the fourth asks no more.
            new GameDriver().Exit();
            new GameDriver(false).Exit();
            GameDriver.Answer("0");
            GameDriver game = new GameDriver(false);
            // The constructor waits for the box, so its callback has run by this point.
            Assert.Contains("Marketplace: would open the review page", game.Output.ToString());
            game.Exit();
            game = new GameDriver(false);
            Assert.DoesNotContain("Review application", game.Output.ToString());
        }

        [Fact]
        public void FullVersionIsOfferedOnceAtTheEighthStart()
        {
            // Seven starts, the first with cleared saves. The eighth offers the full version and
            // answer 0 opens the Marketplace; the ninth offers it no more.
            for (int i = 0; i < 7; i++)
            {
                new GameDriver(i == 0).Exit();
            }
            GameDriver.Answer("0");
            GameDriver game = new GameDriver(false);
            Assert.Contains("[Full version]", game.Output.ToString());
            Assert.Contains("Marketplace: would open the page of this game", game.Output.ToString());
            game.Exit();
            game = new GameDriver(false);
            Assert.DoesNotContain("[Full version]", game.Output.ToString());
        }

        [Fact]
        public void GermanCultureGivesGermanTexts()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is German only while Game1 starts and picks its texts. It is set back
            // before any assertion can fail.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            GameDriver game = new GameDriver();
            CultureInfo.CurrentCulture = culture;
            Assert.Equal("HelpGer", GameDriver.Get<Texture2D>(game.Menu.m_HelpScreen, "m_TextureHelp").Name);
            game.Tap(200, 260);
            game.Back();
            // No Answer is set here. The wait only lets the German Return to Menu box close before
            // the test ends.
            GameDriver.WaitForAnswer();
            Assert.Contains("[Zurück ins Menü] Bist du sicher?", game.Output.ToString());
            Assert.Contains("0: Ja", game.Output.ToString());
        }
    }
}
