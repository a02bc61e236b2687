/*
 * Lets the player pick one of five touch sensitivity levels and keeps the chosen index between
 * runs. Initialize sets the default level 2 and the localized names, then hides the component.
 * LoadContent restores a saved index and falls back to 2 when the value is above 4. Each Update
 * maps a tap to a row, and Draw lists the names with the chosen one highlighted. GetSensibility
 * turns the index into a multiplier from 0.5 to 0.9, and SaveData writes the index back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tetris
{
    public class SensibilityScreenComponent : DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private Texture2D m_TexturePixel;
        private SpriteFont MenuFont;
        private SpriteFont TitleFont;
        private SpriteFont BottomFont;
		private string m_Language;
        private int m_nSensibility;
        /// <summary>
        /// Multiplier per level, indexed in the same order as the names; index 0 gives 0.5f and
        /// index 4 gives 0.9f.
        /// </summary>
        private float[] m_fSensibilities = new float[]
        {
            0.5f, 0.6f, 0.7f, 0.8f, 0.9f
        };
        private string[] m_SensibilityName;

        public SensibilityScreenComponent(Game game, string language)
            : base(game)
        {
			m_Language = language;
        }

        public override void Initialize()
        {
            // Default index 2 is "Medium"/"Normal", a multiplier of 0.7f.
            m_nSensibility = 2;
            m_SensibilityName = m_Language == "Ger" ? new string[] { "Sehr Niedrig", "Niedrig", "Normal", "Hoch", "Sehr Hoch" } : new string[] { "Very Low", "Low", "Medium", "High", "Very High" };

            // Hidden and not updated until Enable is called.
            this.Disable();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.Game.GraphicsDevice);
            m_TexturePixel = base.Game.Content.Load<Texture2D>("Pixel");
            MenuFont = base.Game.Content.Load<SpriteFont>("MenuFont");
            TitleFont = base.Game.Content.Load<SpriteFont>("Title");
            BottomFont = base.Game.Content.Load<SpriteFont>("Infobar");

            if (Utilities.FileExist("Sensibility.save"))
            {
                m_nSensibility = Utilities.LoadFromFile("Sensibility.save");
                // An index above 4 would go past the five entries, so it is reset to the default
                // of 2.
                if (m_nSensibility > 4)
                {
                    m_nSensibility = 2;
                }
            }

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            Vector2 touchPos = Vector2.Zero;
            // All queued gestures are consumed and the last tap wins; with no tap the point (0,0)
            // lies above the first row, so the level is unchanged.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    touchPos = gesture.Position;
                }
            }
            
            Rectangle touchRect = new Rectangle((int)touchPos.X, (int)touchPos.Y, 1, 1);

            // The bands are 70 tall with no gaps and cover y 350 to 700; a tap at y 500 falls in
            // band 2 (490 to 560) and selects Medium.
            for (int i = 0; i < 5; ++i)
            {
                if (new Rectangle(0, (350 + i * 70), 480, 70).Intersects(touchRect))
                {
                    m_nSensibility = i;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
			base.GraphicsDevice.Clear(Color.Black);
			
            spriteBatch.Begin();
            spriteBatch.DrawString(TitleFont, (m_Language == "Ger" ? "Empfindlichkeit" : "Sensibility"), new Vector2(40, 120), Color.White);

            string sText = m_Language == "Ger" ? "Stelle die Empfindlichkeit des" : "Set the sensibility of";
            string sText2 = m_Language == "Ger" ? "Touchscreens ein:" : "the touchscreen:";
            spriteBatch.DrawString(BottomFont, sText, new Vector2(40, 230), Color.White);
            spriteBatch.DrawString(BottomFont, sText2, new Vector2(40, 230 + BottomFont.MeasureString("H").Y + 10), Color.White);

            string[] SensibilityName = m_Language == "Ger" ? new string[] { "Sehr Niedrig", "Niedrig", "Normal", "Hoch", "Sehr Hoch" } : new string[] { "Very Low", "Low", "Medium", "High", "Very High" };
            for (int i = 0; i < 5; ++i )
            {
                // The text is placed at each row's top plus half its height minus 5; the selected
                // level is drawn full white and the others at half intensity.
                spriteBatch.DrawString(MenuFont, SensibilityName[i], new Vector2(40, 350 + i * 70 + MenuFont.MeasureString(SensibilityName[i]).Y / 2 - 5), i == m_nSensibility ? Color.White : Color.White * 0.5f);
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        public float GetSensibility()
        {
            // Depends on m_nSensibility staying within 0 to 4, which Update and the check in
            // LoadContent keep for taps and high saved values.
            return m_fSensibilities[m_nSensibility];
        }

        public string GetSensibilityName()
        {
            return m_SensibilityName[m_nSensibility];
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

        public void SaveData()
        {
            // The index is written as text to the file LoadContent reads back.
            Utilities.SaveToFile(m_nSensibility.ToString(), "Sensibility.save");
        }
    }
}
