/*
 * Checks that a new GameDriver starts on an enabled, visible trial menu with an AdManager
 * registered.
 */
using Tetris;
using Xunit;

namespace Bubbles.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMenuInTheTrial()
        {
            GameDriver game = new GameDriver();
            Assert.True(game.Menu.Enabled && game.Menu.Visible);
            // m_nGameState is compared as a number, so the enum member is cast to int first.
            Assert.Equal((int)MenuScreenComponent.GameState.Menu, game.Menu.m_nGameState);
            Assert.True(game.Menu.m_bIsTrial);
            Assert.Contains(game.Game.Components, c => c is AdManager);
        }
    }
}
