/*
 * Shows a full-screen picker of four design colors, each a swatch with its name in the game's
 * language, and keeps the chosen index between runs. Initialize sets the default index and names
 * and hides the component, and LoadContent then replaces the index with a saved one if the save
 * file exists. Each Update reads taps and selects the row that was hit. Draw highlights the
 * selected row. Other code reads the choice through GetDesignColor and GetDesignColorName and
 * stores it with SaveData.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tetris
{
    public class DesignScreenComponent : DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private Texture2D m_TexturePixel;
        private SpriteFont MenuFont;
        private SpriteFont TitleFont;
        private SpriteFont BottomFont;
		private string m_Language;
        private int m_nDesignColor;
        /// <summary>
        /// Palette indexed 0 to 3 in the same order as the names, so one index picks both the color
        /// and its label.
        /// </summary>
        private Color[] DesignColor = new Color[]
        {
            new Color(30, 150, 255), new Color(100, 100, 100), new Color(255, 125, 0), new Color(0, 255, 0)
        };
        private string[] DesignColorName;

        public DesignScreenComponent(Game game, string language)
            : base(game)
        {
			m_Language = language;
        }

        public override void Initialize()
        {
            m_nDesignColor = 0;
            // Names are fixed here once for GetDesignColorName, in German when the language is
            // "Ger" and in English otherwise.
            DesignColorName = m_Language == "Ger" ? new string[] { "Blau", "Grau", "Orange", "Grün" } : new string[] { "Blue", "Gray", "Orange", "Green" };

            // The component starts neither updated nor drawn until Enable is called.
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

            // LoadContent runs after Initialize, so a saved index overrides the default of 0.
            if (Utilities.FileExist("DesignColor.save"))
            {
                m_nDesignColor = Utilities.LoadFromFile("DesignColor.save");
            }

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            Vector2 touchPos = Vector2.Zero;
            // All pending gestures are consumed and the last tap wins; with no tap the point stays
            // at (0,0), above the first row at y 350, so the selection is kept.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    touchPos = gesture.Position;
                }
            }
            
            Rectangle touchRect = new Rectangle((int)touchPos.X, (int)touchPos.Y, 1, 1);

            for (int i = 0; i < 4; ++i)
            {
                // Row i is a full-width band 70 tall from y 350+i*100; a tap at y 470 falls in
                // band 1 (450 to 520) and picks Gray, while y 430 lies in a gap and picks nothing.
                if (new Rectangle(0, (350 + i * 100), 480, 70).Intersects(touchRect))
                {
                    m_nDesignColor = i;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
			base.GraphicsDevice.Clear(Color.Black);
			
            spriteBatch.Begin();
            spriteBatch.DrawString(TitleFont, "Design", new Vector2(40, 120), Color.White);

            string sText = m_Language == "Ger" ? "Wähle deine gewünschte" : "Choose your favorite";
            string sText2 = m_Language == "Ger" ? "Design-Farbe:" : "design color:";
            spriteBatch.DrawString(BottomFont, sText, new Vector2(40, 230), Color.White);
            // The second line sits one capital-letter height plus 10 pixels below the first.
            spriteBatch.DrawString(BottomFont, sText2, new Vector2(40, 230 + BottomFont.MeasureString("H").Y + 10), Color.White);

            string[] DesignColorName = m_Language == "Ger" ? new string[] { "Blau", "Grau", "Orange", "Grün" } : new string[] { "Blue", "Gray", "Orange", "Green" };
            for (int i = 0; i < 4; ++i )
            {
                spriteBatch.Draw(m_TexturePixel, new Rectangle(40, 350 + i * 100, 70, 70), DesignColor[i]);
                // Labels sit beside the 70-pixel swatch at x 125; the selected row is drawn full
                // white, others at half intensity.
                spriteBatch.DrawString(MenuFont, DesignColorName[i], new Vector2(125, 350 + i * 100 + MenuFont.MeasureString(DesignColorName[i]).Y / 2 - 5), i == m_nDesignColor ? Color.White : Color.White * 0.5f);
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        public Color GetDesignColor()
        {
            return DesignColor[m_nDesignColor];
        }

        public string GetDesignColorName()
        {
            return DesignColorName[m_nDesignColor];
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
            // Stores the index as text in the same file LoadContent reads back.
            Utilities.SaveToFile(m_nDesignColor.ToString(), "DesignColor.save");
        }
    }
}
