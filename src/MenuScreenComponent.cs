/*
 * Main menu screen that draws a title and five icon-labelled entries and turns a tap on an entry
 * into a state change that shows the matching screen. The constructor creates the options, info,
 * help, highscore and game screens and adds them to the game's components, so they are updated and
 * drawn alongside the menu. The menu switches screens by enabling the chosen one and disabling
 * itself. Starting a game copies sound, colour, game type and that type's highscore from the
 * options and highscore screens into the game screen before a new game begins.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tetris
{
    public class MenuScreenComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        /// <summary>
        /// Holds a GameState value as an int; a menu tap sets it to entry index plus one, so entry
        /// 0 (Start) gives Playing and entry 4 (Info) gives Info.
        /// </summary>
        public int m_nGameState;
        private SpriteFont MenuFont;
        private SpriteFont TitleFont;
        private SpriteFont BottomFont;
		private string m_Language;
        private Texture2D m_TexturePixel;
        /// <summary>
        /// One icon per menu entry; LoadContent fills indexes 0 to 4 from MenuIcon0 to MenuIcon4.
        /// </summary>
        private Texture2D[] m_TextureMenuIcon = new Texture2D[5];

        public bool m_bIsTrial;

        public OptionsScreenComponent m_OptionsScreen;
        public InfoScreenComponent m_InfoScreen;
        public HelpScreenComponent m_HelpScreen;
        public HighscoreScreenComponent m_HighscoreScreen;
        public GameScreenComponent m_GameScreen;

        public MenuScreenComponent(Game game, string language)
            : base(game)
        {
			m_Language = language;
			
            m_bIsTrial = true;

            m_HighscoreScreen = new HighscoreScreenComponent(game, m_Language);
            m_OptionsScreen = new OptionsScreenComponent(game, m_Language);
            m_InfoScreen = new InfoScreenComponent(game, m_Language);
            m_HelpScreen = new HelpScreenComponent(game, m_Language);
            m_GameScreen = new GameScreenComponent(game, m_Language);

            Game.Components.Add(m_OptionsScreen);
            Game.Components.Add(m_InfoScreen);
            Game.Components.Add(m_HelpScreen);
            Game.Components.Add(m_HighscoreScreen);
            Game.Components.Add(m_GameScreen);
        }

        public override void Initialize()
        {
            // Enable turns off the options, info, help and highscore screens and shows the menu,
            // so they don't start active alongside it.
            this.Enable();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.Game.GraphicsDevice);
            m_TexturePixel = base.Game.Content.Load<Texture2D>("Pixel");
            for (int i = 0; i < 5; ++i )
			{
                m_TextureMenuIcon[i] = base.Game.Content.Load<Texture2D>("Icons/Menu/MenuIcon" + i);
			}
            TitleFont = base.Game.Content.Load<SpriteFont>("Title");
            MenuFont = base.Game.Content.Load<SpriteFont>("MenuFont");
            BottomFont = base.Game.Content.Load<SpriteFont>("Infobar");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
			this.ProcessEvents();
			
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
			base.GraphicsDevice.Clear(Color.Black);
			
            spriteBatch.Begin();
            string[] MenuOptions = m_Language == "Ger" ? new string[] { "Start", "Optionen", "Highscore", "Hilfe", "Info" } : new string[] { "Start", "Options", "Highscore", "Help", "Info" };
            spriteBatch.DrawString(TitleFont, "Bubbles 7", new Vector2(40, 120), Color.White);
            spriteBatch.DrawString(BottomFont, "Pro", new Vector2(40 + TitleFont.MeasureString("Bubbles 7").X + 15, 120 + 6), Color.White);

            // Each entry is a 70x70 box at y = 230 + i*100, filled with the options screen's
            // design colour and overlaid with its icon; for example, entry 2 (Highscore) sits at y
            // 430, with its label 85 pixels to the right.
            for(int i = 0; i < MenuOptions.Length; ++i)
            {
                spriteBatch.Draw(m_TexturePixel, new Rectangle(40, 230 + i * 100, 70, 70), m_OptionsScreen.GetDesignColor());
                spriteBatch.Draw(m_TextureMenuIcon[i], new Rectangle(40, 230 + i * 100, 70, 70), Color.White);
                spriteBatch.DrawString(MenuFont, MenuOptions[i], new Vector2(40 + 85, 230 + i * 100 + MenuFont.MeasureString(MenuOptions[i]).Y / 2 - 5), Color.White);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        private void ProcessEvents()
        {
            Vector2 touchPos = Vector2.Zero;
            // Drains every pending gesture each frame and keeps only the last tap's position; with
            // no tap, touchPos stays at (0,0), above every entry's hit box, so nothing is
            // selected.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    touchPos = gesture.Position;
                }
            }

            Rectangle touchRect = new Rectangle((int)touchPos.X, (int)touchPos.Y, 1, 1);
            if (m_nGameState == (int)GameState.Menu)
            {
                for (int i = 0; i < 5; ++i)
                {
                    // Hit boxes span the full 480-pixel width and the same rows as the icons; for
                    // example, entry 1 covers y 330 to 400, so a tap at y 350 picks Options.
                    if (new Rectangle(0, 230 + i * 100, 480, 70).Intersects(touchRect))
                    {
                        m_nGameState = i + 1;
                        if (m_nGameState == (int)GameState.Info)
                        {
                            m_InfoScreen.Enable();
                        }
                        if (m_nGameState == (int)GameState.Help)
                        {
                            m_HelpScreen.Enable();
                        }
                        if (m_nGameState == (int)GameState.Highscore)
                        {
                            m_HighscoreScreen.Enable();
                        }
                        if (m_nGameState == (int)GameState.Options)
                        {
                            m_OptionsScreen.Enable();
                        }
                        if (m_nGameState == (int)GameState.Playing)
                        {
                            StartGame();
                        }
                        this.Disable();
                    }
                }
            }
        }

        public void StartGame()
        {
            m_nGameState = (int)GameState.Playing;
            m_GameScreen.SetSound(m_OptionsScreen.PlaySound());
            m_GameScreen.SetDesignColor(m_OptionsScreen.GetDesignColor());
            m_GameScreen.SetGameType(m_OptionsScreen.GetGameType());
            // The highscore is looked up for the game type currently chosen in the options screen,
            // so the game screen gets that mode's record.
            m_GameScreen.SetHighscore(m_OptionsScreen.GetGameType(), m_HighscoreScreen.GetHighscore(m_OptionsScreen.GetGameType()));
            m_GameScreen.NewGame();
            m_GameScreen.Enable();
        }

        public void SaveData()
        {
            // Only options and highscores are persisted here.
            m_OptionsScreen.SaveData();   
            m_HighscoreScreen.SaveData();
        }

        public void Disable()
        {
            this.Enabled = false;
            this.Visible = false;
        }

        public void Enable()
        {
            //Deaktiviere alle Bildschirme
            m_OptionsScreen.Disable();
            // The game screen is not disabled here, only these four screens.
            m_InfoScreen.Disable();
            m_HelpScreen.Disable();
            m_HighscoreScreen.Disable();

            this.Enabled = true;
            this.Visible = true;
        }
       

        /// <summary>
        /// Order matters: menu entries map to values 1 to 5 by position, so reordering Playing
        /// through Info changes which screen each entry opens.
        /// </summary>
        public enum GameState
        {
            Menu, Playing, Options, Highscore, Help, Info, DesignOptions, SensibilityOptions
        };
    }
}
