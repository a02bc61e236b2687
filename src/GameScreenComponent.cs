/*
 * Runs one game session on a BubbleBuster.Feld playfield. When the public m_bShowResults flag is
 * set, it overlays a results panel with Restart and Return to Menu buttons. During play, the last
 * tap of each frame goes to the playfield. On the results panel, a button tap first records a new
 * highscore for the current game type if the game is over, then either restarts through NewGame or
 * hides the component. Highscores for the two game types are held only in memory here and are
 * moved in and out through SetHighscore and GetHighscore.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Tetris
{
    public class GameScreenComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;

        Texture2D m_TexturePixel;
        private Texture2D[] m_TextureIcon = new Texture2D[2];

        BubbleBuster.Feld m_Spielfeld;

        Texture2D m_TextureBackground;

        enum GameType
        {
            Normal = 0,
            Continues
        };

        string m_Language;

        SpriteFont MenuFont;
        SpriteFont TitleFont;
        SpriteFont BottomFont;

        /// <summary>
        /// Holds a GameType value as an int; the highscore code checks only for Normal, so any
        /// other value counts as Continues there.
        /// </summary>
        int m_nGameType;

        Color m_DesignColor;
        bool m_bPlaySound;
        /// <summary>
        /// Copied to the playfield only in Initialize, so it must be set before Initialize runs;
        /// Draw also reads it to decide on the black band across the top.
        /// </summary>
        public bool m_bIsTrial;
        public bool m_bShowResults;

        int m_nHighscoreNormal;
        int m_nHighscoreContinues;

        public void SetHighscore(int nGameType, int nHighscore)
        {
            // Any type other than Normal writes the Continues highscore.
            if (nGameType == (int)GameType.Normal)
            {
                m_nHighscoreNormal = nHighscore;
            }
            else
            {
                m_nHighscoreContinues = nHighscore;
            }
        }

        public int GetGameScore()
        {
            return m_Spielfeld.GetScore();
        }

        public int GetHighscore()
        {
            if (m_nGameType == (int)GameType.Normal)
            {
                return m_nHighscoreNormal;
            }

            return m_nHighscoreContinues;
        }

        public int GetHighscore(int nGameType)
        {
            if (nGameType == (int)GameType.Normal)
            {
                return m_nHighscoreNormal;
            }

            return m_nHighscoreContinues;
        }

        public void Disable()
        {
            this.Enabled = false;
            this.Visible = false;
        }

        public void Enable()
        {
            this.Enabled = true;
            this.Visible = true;
        }

        public GameScreenComponent(Game game, string language)
            : base(game)
        {
            m_Language = language;
        }

        public override void Initialize()
        {
            m_Spielfeld = new BubbleBuster.Feld();
            m_Spielfeld.m_bIsTrial = m_bIsTrial;
            // The playfield starts in the mode taken by true, matching the Continues default set
            // below; NewGame reinitializes it with the type chosen later.
            m_Spielfeld.Initialize(true);

            m_nGameType = (int)GameType.Continues;
            m_bPlaySound = true;

            this.Disable();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            m_TextureBackground = Game.Content.Load<Texture2D>("Background1");
            m_TexturePixel = Game.Content.Load<Texture2D>("Pixel");

            m_TextureIcon[0] = Game.Content.Load<Texture2D>("Icons/Menu/MenuIcon0");
            m_TextureIcon[1] = Game.Content.Load<Texture2D>("Icons/Menu/MenuIcon5");

            TitleFont = Game.Content.Load<SpriteFont>("Title");
            MenuFont = Game.Content.Load<SpriteFont>("MenuFont");
            BottomFont = Game.Content.Load<SpriteFont>("Infobar");

            m_Spielfeld.LoadContent(Game.Content);

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            Vector2 touch = Vector2.Zero;
            // Drains every queued gesture so none carry into the next frame and keeps only the
            // last tap; with no tap the point stays at (0,0), which lies outside both results
            // buttons.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    touch = gesture.Position;
                }
            }

            if (!m_bShowResults)
            {
                m_Spielfeld.ProcessEvents(ref touch);
            }
            else
            {
                // A 1 by 1 rectangle at the tap point, so Intersects acts as a point-in-rectangle
                // test.
                Rectangle TouchArea = new Rectangle((int)touch.X, (int)touch.Y, 1, 1);

                for (int i = 0; i < 2; i++)
                {
                    // Row i starts at y = 230 + (3 + i) * 100 and is 70 pixels high: Restart
                    // covers 530 to 600 and Return to Menu 630 to 700, the same rows DrawResults
                    // paints.
                    if (new Rectangle(0, 230 + (3 + i) * 100, 480, 70).Intersects(TouchArea))
                    {
                        // This is the only place the class raises a highscore; a score equal to
                        // the stored one leaves it unchanged.
                        if(m_Spielfeld.m_bGameOver)
                        {
                            if (m_Spielfeld.GetScore() > (m_nGameType == (int)GameType.Normal ? m_nHighscoreNormal : m_nHighscoreContinues))
                            {
                                if (m_nGameType == (int)GameType.Normal)
                                {
                                    m_nHighscoreNormal = m_Spielfeld.GetScore();
                                }
                                else
                                {
                                    m_nHighscoreContinues = m_Spielfeld.GetScore();
                                }
                            }
                        }

                        if (i == 0)
                        {
                            NewGame();
                        }
                        else
                        {
                            this.Disable();
                        }
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            spriteBatch.Draw(m_TextureBackground, Vector2.Zero, m_DesignColor);
            m_Spielfeld.Draw(spriteBatch);

            if (m_bIsTrial)
            {
                // In trial mode an 80-pixel-high black band is drawn over the top of the
                // playfield, using the playfield's own pixel texture.
                spriteBatch.Draw(m_Spielfeld.m_TexturePixel, new Rectangle(0, 0, 480, 80), Color.Black);
            }

                if (m_bShowResults)
            {
                DrawResults();
            }

           

            spriteBatch.End();

            base.Draw(gameTime);
        }

        public void DrawResults()
        {
            // A 480 by 800 black rectangle covers the playfield behind the results.
            spriteBatch.Draw(m_TexturePixel, new Rectangle(0, 0, 480, 800), Color.Black);

            spriteBatch.DrawString(TitleFont, m_Language == "Ger" ? "Ergebnisse" : "Results", new Vector2(40, 120), Color.White);
            spriteBatch.DrawString(MenuFont, m_Language == "Ger" ? "Dein Punktestand:" : "Your Score:", new Vector2(40, 275), Color.White);
            spriteBatch.DrawString(MenuFont, "Highscore:", new Vector2(40, 330), Color.White);

            // Numbers are right-aligned at x = 440 by subtracting their measured width; a score
            // text 60 pixels wide starts at x = 380.
            spriteBatch.DrawString(MenuFont, m_Spielfeld.GetScore().ToString(), new Vector2(440 - MenuFont.MeasureString(m_Spielfeld.GetScore().ToString()).X, 275), Color.White);
            spriteBatch.DrawString(MenuFont, GetHighscore(m_nGameType).ToString(), new Vector2(440 - MenuFont.MeasureString(GetHighscore(m_nGameType).ToString()).X, 330), Color.White);

            string[] strMenu = m_Language == "Ger" ? new string[] { "Neustart", "Zurück ins Menü" } : new string[] { "Restart", "Return to Menu" };

            for (int i = 0; i < 2; i++)
            {
                // Each button is a 70 by 70 square in the design color with its icon drawn over
                // it; m_TextureIcon[i] and strMenu[i] share the row index that Update tests.
                spriteBatch.Draw(m_TexturePixel, new Rectangle(40, 230 + (3 + i) * 100, 70, 70), m_DesignColor);
                spriteBatch.Draw(m_TextureIcon[i], new Rectangle(40, 230 + (3 + i) * 100, 70, 70), Color.White);
                // The label sits half its own height below the row top, less 5 pixels.
                spriteBatch.DrawString(MenuFont, strMenu[i], new Vector2(125, 230 + (3 + i) * 100 + MenuFont.MeasureString(strMenu[i]).Y / 2 - 5), Color.White);
            }
        }

        public void SetSound(bool bPlaySound)
        {
            m_bPlaySound = bPlaySound;
        }

        public void SetGameType(int nGameType)
        {
            m_nGameType = nGameType;
        }

        public void SetDesignColor(Color color)
        {
            m_DesignColor = color;
        }

        public bool IsGameOver()
        {
            return m_Spielfeld.m_bGameOver;
        }

        public void NewGame()
        {
            m_bShowResults = false;
            // Passes true only when m_nGameType equals Continues; any other value starts the
            // playfield with false. Clearing m_bShowResults sends taps back to the playfield from
            // the next Update.
            m_Spielfeld.Initialize(m_nGameType == (int)GameType.Continues ? true : false);
            m_Spielfeld.SetSound(m_bPlaySound);
        }
    }
}
