/*
 * Hosts the game. It sets up a full-screen 480x800 back buffer and picks German or English text
 * from the current culture. It registers the menu screen and the review prompt as game components,
 * plus the purchase prompt and the ad strip in trial mode only. Each Update reads the menu
 * component's game state, so it can return from a finished game to the menu and show or hide ads
 * in trial mode. The Back button steps back through results, options and the menu, or exits.
 * Quitting an unfinished game goes through an asynchronous confirmation box, whose callback does
 * the return to the menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.Globalization;
using Tetris;

using Sorting_Blocks_Pro;

namespace Bubbles
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Only initialized, updated and drawn in trial mode, because only then is it added to
        /// Components; every call into it below is guarded by m_bIsTrial.
        /// </summary>
        AdManager m_AdManager;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        AutoReviewRequest m_AutoReviewRequest;
        AutoPurchaseRequest m_AutoPurchaseRequest;

        /// <summary>
        /// Read once at construction and copied to the menu and game screens; nothing shown here
        /// updates it later.
        /// </summary>
        bool m_bIsTrial;

        string m_Language;

        MenuScreenComponent m_MenuScreen;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 480;
            graphics.PreferredBackBufferHeight = 800;
            graphics.PreferredBackBufferFormat = SurfaceFormat.Color;
            graphics.IsFullScreen = true;
            graphics.ApplyChanges();

            m_bIsTrial = Guide.IsTrialMode;

            // Computed before the AdManager constructor runs, and that constructor may switch the
            // thread cultures to en-US, so this choice uses the culture as it was at startup.
            m_Language = ((CultureInfo.CurrentCulture.Name == "de-DE")
                ? "Ger" : "Eng");

            m_AdManager = new AdManager(this);

            m_AutoReviewRequest = new AutoReviewRequest(this, m_Language);
            m_AutoPurchaseRequest = new AutoPurchaseRequest(this, m_Language);

            m_MenuScreen = new MenuScreenComponent(this, m_Language);
            m_MenuScreen.m_bIsTrial = m_bIsTrial;
            m_MenuScreen.m_GameScreen.m_bIsTrial = m_bIsTrial;
            this.Components.Add(m_MenuScreen);

            this.Components.Add(m_AutoReviewRequest);

            // Components that are not added never receive Initialize, Update or Draw calls, so the
            // full version runs without ads or the purchase prompt.
            if (m_bIsTrial)
            {
                this.Components.Add(m_AutoPurchaseRequest);
                this.Components.Add(m_AdManager);
            }

            this.IsFixedTimeStep = false;
            Guide.IsScreenSaverEnabled = true;
            // 333333 ticks of 100 ns each is about 33.3 ms, a target of 30 frames per second.
            this.TargetElapsedTime = TimeSpan.FromTicks(333333);

            // While the game is inactive, the loop sleeps one second between frames.
            this.InactiveSleepTime = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.Hold | GestureType.FreeDrag;

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Callback for the return-to-menu box. EndShowMessageBox yields null when the box is
        /// dismissed without a choice, and 0 for the first button, which is Yes or Ja.
        /// </summary>
        void QuestionReturnToMenu(IAsyncResult ar)
        {
            int? result = Guide.EndShowMessageBox(ar);

            if (result != null)
            {
                // Only a Yes answer leaves the game: it records the screen's highscore under the
                // current game type, then switches back to the menu; No or cancel keeps the game
                // running.
                if ((result == 0) && result.HasValue)
                {
                    m_MenuScreen.m_HighscoreScreen.SetHighscore(m_MenuScreen.m_OptionsScreen.GetGameType(), m_MenuScreen.m_GameScreen.GetHighscore());
                    m_MenuScreen.m_nGameState = (int)MenuScreenComponent.GameState.Menu;
                    m_MenuScreen.m_GameScreen.Disable();
                    m_MenuScreen.Enable();
                    if (m_bIsTrial == true)
                    {
                        m_AdManager.Disable();
                    }
                }
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // A game screen that turns itself off while Playing marks the end of a round, and this
            // returns to the menu on the next frame without any Back press.
            if (m_MenuScreen.m_nGameState == (int)MenuScreenComponent.GameState.Playing)
            {
                if (m_MenuScreen.m_GameScreen.Enabled == false)
                {
                    m_MenuScreen.m_nGameState = (int)MenuScreenComponent.GameState.Menu;
                    m_MenuScreen.m_HighscoreScreen.SetHighscore(m_MenuScreen.m_OptionsScreen.GetGameType(), m_MenuScreen.m_GameScreen.GetHighscore());
                    m_MenuScreen.Enable();
                    if (m_bIsTrial == true)
                    {
                        m_AdManager.Disable();
                    }
                }
                else
                {
                    // Keeps the ad strip enabled for as long as a game is played in trial mode;
                    // each path back to the menu disables it again.
                    if (m_bIsTrial == true)
                    {
                        if (!m_AdManager.IsEnabled())
                        {
                            m_AdManager.Enable();
                        }
                    }
                }
            }

            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                // Back while playing has three stages: an unfinished game asks for confirmation, a
                // finished one first shows results, and a second Back records the score and
                // returns to the menu.
                if (m_MenuScreen.m_nGameState == (int)MenuScreenComponent.GameState.Playing)
                {
                    if (m_MenuScreen.m_GameScreen.Enabled == true)
                    {
                        if (m_MenuScreen.m_GameScreen.IsGameOver() == false)
                        {
                            List<string> buttons = new List<string>();
                            buttons.Add((m_Language == "Ger") ? "Ja" : "Yes");
                            buttons.Add((m_Language == "Ger") ? "Nein" : "No");

                            string strReturnToMenuQuestion = (m_Language == "Ger") ? "Bist du sicher? Dein aktueller Spielfortschritt geht dadurch verloren." : "Are you sure? All your current progress will be lost.";
                            // The box opens asynchronously, so Update keeps running and the answer
                            // arrives later in QuestionReturnToMenu; index 0 makes Yes the default
                            // button.
                            Guide.BeginShowMessageBox((m_Language == "Ger") ? "Zurück ins Menü" : "Return to Menu", strReturnToMenuQuestion, buttons, 0, MessageBoxIcon.None, QuestionReturnToMenu, null);
                        }
                        else
                        {
                            if (m_MenuScreen.m_GameScreen.m_bShowResults == false)
                            {
                                m_MenuScreen.m_GameScreen.m_bShowResults = true;
                            }
                            else
                            {
                                // Stores the larger of the round's score and the stored highscore:
                                // a score of 1200 against 900 saves 1200, while 800 against 900
                                // keeps 900.
                                if (m_MenuScreen.m_GameScreen.GetGameScore() > m_MenuScreen.m_GameScreen.GetHighscore())
                                {
                                    m_MenuScreen.m_HighscoreScreen.SetHighscore(m_MenuScreen.m_OptionsScreen.GetGameType(), m_MenuScreen.m_GameScreen.GetGameScore());
                                }
                                else
                                {
                                    m_MenuScreen.m_HighscoreScreen.SetHighscore(m_MenuScreen.m_OptionsScreen.GetGameType(), m_MenuScreen.m_GameScreen.GetHighscore());
                                }
                                m_MenuScreen.m_nGameState = (int)MenuScreenComponent.GameState.Menu;
                                m_MenuScreen.m_GameScreen.Disable();
                                m_MenuScreen.Enable();
                                if (m_bIsTrial == true)
                                {
                                    m_AdManager.Disable();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // In Options with the options screen disabled, Back re-enables that screen
                    // instead of leaving Options.
                    if ((m_MenuScreen.m_nGameState == (int)MenuScreenComponent.GameState.Options) && (m_MenuScreen.m_OptionsScreen.Enabled == false))
                    {
                        m_MenuScreen.m_OptionsScreen.Enable();
                    }
                    else
                    {
                        // Any other state apart from the menu returns to the menu, and Back on the
                        // menu itself exits the game.
                        if (m_MenuScreen.m_nGameState != (int)MenuScreenComponent.GameState.Menu)
                        {
                            m_MenuScreen.m_nGameState = (int)MenuScreenComponent.GameState.Menu;
                            m_MenuScreen.Enable();
                        }
                        else
                        {
                            this.Exit();
                        }
                    }
                }
            }

            base.Update(gameTime);
        }

        protected override void OnExiting(object sender, EventArgs args)
        {
            // Saves each component's data before the base exit handling runs.
            m_MenuScreen.SaveData();
            m_AutoReviewRequest.SaveData();
            m_AutoPurchaseRequest.SaveData();

            base.OnExiting(sender, args);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clears to black before the components draw over it in base.Draw.
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
