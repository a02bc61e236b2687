/*
 * Shows a language-specific help image under a title, and is hidden at startup until Enable is
 * called. LoadContent picks the texture named "HelpGer" or "HelpEng" from the language. Update
 * consumes touch input, and Draw clears to black and renders the title and image. GetGameversion
 * returns a fixed number.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tetris
{
    public class HelpScreenComponent : DrawableGameComponent
    {
        private SpriteBatch spriteBatch;
        private SpriteFont TitleFont;
        private Texture2D m_TextureHelp;
		private string m_Language;

        public HelpScreenComponent(Game game, string language)
            : base(game)
        {
			m_Language = language;
        }

        public override void Initialize()
        {
            // Starts neither updated nor drawn; Enable and Disable switch both flags together.
            this.Disable();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.Game.GraphicsDevice);
            TitleFont = base.Game.Content.Load<SpriteFont>("Title");
            // Any language other than "Ger" loads the English image.
            m_TextureHelp= base.Game.Content.Load<Texture2D>("Help" + (m_Language == "Ger" ? "Ger" : "Eng"));

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            Vector2 touchPos = Vector2.Zero;
            // Every pending gesture is read here, so taps queued this frame are consumed by this
            // screen.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    touchPos = gesture.Position;
                }
            }

            Rectangle touchRect = new Rectangle((int)touchPos.X, (int)touchPos.Y, 1, 1);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
			base.GraphicsDevice.Clear(Color.Black);
			
            spriteBatch.Begin();
			string sText = m_Language == "Ger" ? "Hilfe" : "Help";
            spriteBatch.DrawString(TitleFont, sText, new Vector2(40, 120), Color.White);
			// The image is drawn at the origin after the title, so it covers the title wherever
			// the two overlap.
			spriteBatch.Draw(m_TextureHelp, new Vector2(0, 0), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        public float GetGameversion()
        {
            return 1.2f;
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
    }
}
