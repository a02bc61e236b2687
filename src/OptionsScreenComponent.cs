/*
 * Shows the options menu and hands off to the design and sensitivity sub-screens. Each of the four
 * rows maps by index to a parameterless handler in optionshandler. The handlers toggle sound, flip
 * the game type, or disable this screen and enable one of the two sub-screens that the constructor
 * creates and registers with the game. Sound and game type are loaded from save files in
 * Initialize, read through getters, and written back with the sub-screens' data by SaveData.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using XnaUtilities;

namespace Tetris
{
    public class OptionsScreenComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;

        SpriteFont MenuFont;
        SpriteFont TitleFont;
        SpriteFont BottomFont;

        string m_Language;
        bool m_bPlaySound;
        /// <summary>
        /// Indexed like the rows in Update and Draw; Draw loops a fixed 4 times over two 4-entry
        /// arrays, so adding an option means extending this array and both name arrays.
        /// </summary>
        del[] optionshandler;

        enum GameType
        {
            Normal = 0,
            Continues
        };

        int m_nGameType;

        DesignScreenComponent m_DesignScreen;
        SensibilityScreenComponent m_SensibilityScreen;

        public OptionsScreenComponent(Game game, string language)
            : base(game)
        {
            m_Language = language;

            // Added to Game.Components so the game updates and draws the sub-screens like any
            // other component, while this screen switches them on and off.
            m_DesignScreen = new DesignScreenComponent(game, language);
            m_SensibilityScreen = new SensibilityScreenComponent(game, language);
            m_nGameType = (int)GameType.Continues;
            Game.Components.Add(m_DesignScreen);
            Game.Components.Add(m_SensibilityScreen);
        }

        public override void Initialize()
        {
            optionshandler = new del[]
            {
                delegate() {
                    m_bPlaySound = !m_bPlaySound;
                },
                delegate()
                {
                    // Normal flips to Continues, and any other value, including an unexpected
                    // saved one, flips to Normal.
                    m_nGameType = (int)(m_nGameType == (int)GameType.Normal ? GameType.Continues : GameType.Normal);
                },
                delegate()
                {
                    Disable();
                    m_DesignScreen.Enable();
                },
                delegate()
                {
                    Disable();
                    m_SensibilityScreen.Enable();
                }
            };

            // These defaults apply when no save file exists: sound on, and the game type stays at
            // the Continues value set in the constructor.
            m_bPlaySound = true;

            if (Utilities.FileExist("SoundEffects.save"))
            {
                // Only the exact text On turns sound on; any other content turns it off.
                m_bPlaySound = (Utilities.LoadStringFromFile("SoundEffects.save") == "On" ? true : false);
            }

            if (Utilities.FileExist("GameType.save"))
            {
                // Draw shows any loaded value other than Normal as Continues.
                m_nGameType = Utilities.LoadFromFile("GameType.save");
            }

            this.Disable();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            MenuFont = Game.Content.Load<SpriteFont>("MenuFont");
            TitleFont = Game.Content.Load<SpriteFont>("Title");
            BottomFont = Game.Content.Load<SpriteFont>("Infobar");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            Vector2 touch = Vector2.Zero;
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    touch = gesture.Position;
                }
            }

            // With no tap the point stays at (0,0), above the first row at y = 230, so no handler
            // runs.
            Rectangle TouchArea = new Rectangle((int)touch.X, (int)touch.Y, 1, 1);

            for (int i = 0; i < optionshandler.Length; i++)
            {
                // Row i is 100 pixels high from y = 230 + i * 120, leaving 20-pixel gaps: 230 to
                // 330, 350 to 450, 470 to 570 and 590 to 690. Since the rows do not overlap, a tap
                // runs at most one handler.
                if (new Rectangle(0, 230 + i * 120, 480, 100).Intersects(TouchArea))
                {
                    optionshandler[i]();
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            spriteBatch.DrawString(TitleFont, m_Language == "Ger" ? "Optionen" : "Options", new Vector2(40, 120), Color.White);

            string[] strOptionName = m_Language == "Ger" ? new string[] { "Soundeffekte", "Spielart", "Design", "Empfindlichkeit" } : new string[] { "Soundeffects", "Game Type", "Design", "Sensibility" };
            // Values are built in the same order as the names and handlers; the design and
            // sensitivity entries are fetched from the sub-screens on every frame.
            string[] strOptionType = m_Language == "Ger" ? new string[] { m_bPlaySound ? "An" : "Aus", m_nGameType == (int)GameType.Normal ? "Normal" : "Fortlaufend", m_DesignScreen.GetDesignColorName(), m_SensibilityScreen.GetSensibilityName() } :
                                                    new string[] { m_bPlaySound ? "On" : "Off", m_nGameType == (int)GameType.Normal ? "Normal" : "Continues", m_DesignScreen.GetDesignColorName(), m_SensibilityScreen.GetSensibilityName() };

            for (int i = 0; i < 4; i++)
            {
                // The name sits at the row top plus half its height, less 5; a 40-pixel-high name
                // in row 0 lands at y = 245.
                spriteBatch.DrawString(MenuFont, strOptionName[i], new Vector2(40, 230 + i * 120 + MenuFont.MeasureString(strOptionName[i]).Y / 2 - 5), Color.White);

                // The value goes one full name height lower, at y = 285 in the same example, in
                // white scaled by 0.5 so it draws at half intensity and opacity.
                spriteBatch.DrawString(BottomFont, strOptionType[i], new Vector2(40, 230 + i * 120 + MenuFont.MeasureString(strOptionName[i]).Y * 3 / 2 - 5), Color.White * 0.5f);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        public bool PlaySound()
        {
            return m_bPlaySound;
        }

        public Color GetDesignColor()
        {
            return m_DesignScreen.GetDesignColor();
        }

        public int GetGameType()
        {
            return m_nGameType;
        }

        public void Disable()
        {
            this.Enabled = false;
            this.Visible = false;
        }

        public void Enable()
        {
            // Both sub-screens are disabled first, so returning from either leaves only the
            // options screen active.
            m_DesignScreen.Disable();
            m_SensibilityScreen.Disable();
            this.Enabled = true;
            this.Visible = true;
        }

        /// <summary>
        /// Sound is saved as On or Off, and the game type as its integer, which Initialize reads
        /// back with LoadFromFile.
        /// </summary>
        public void SaveData()
        {
            Utilities.SaveToFile(m_bPlaySound ? "On" : "Off", "SoundEffects.save");
            Utilities.SaveToFile(m_nGameType.ToString(), "GameType.save");
            m_DesignScreen.SaveData();
            m_SensibilityScreen.SaveData();
        }
    }
}
