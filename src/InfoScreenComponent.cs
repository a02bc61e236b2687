/*
 * Shows a static info screen and, when the game runs as a trial, a purchase pitch with a Buy
 * button that opens the marketplace. The trial state is read once in Initialize. A numeric game
 * version is kept apart from the displayed version text. It is loaded from a save file as
 * hundredths, returned by GetGameversion and written back by SaveData. The screen starts hidden
 * and is shown through Enable.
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

namespace Tetris
{
    public class InfoScreenComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Texture2D TexturePixel;

        SpriteFont TitleFont;
        SpriteFont BottomFont;

        string m_Language;
        float m_fVersion;
        string m_Version;
        bool m_bIsTrial;

        public InfoScreenComponent(Game game, string language)
            : base(game)
        {
            m_Language = language;
        }

        public override void Initialize()
        {
            // Read only here, so a purchase made while the game runs does not hide the Buy button
            // until Initialize runs again.
            m_bIsTrial = Guide.IsTrialMode;
            m_fVersion = 1.0f;
            m_Version = "1.00";
            this.Disable();
            // DrawableGameComponent.Initialize calls LoadContent, so the defaults above are in
            // place before LoadContent replaces the version with the saved one.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            TexturePixel = Game.Content.Load<Texture2D>("Pixel");
            
            TitleFont = Game.Content.Load<SpriteFont>("Title");
            BottomFont = Game.Content.Load<SpriteFont>("Infobar");

            if (Utilities.FileExist("Version.save"))
            {
                // The file holds the version times 100, as SaveData writes it: a stored 100
                // becomes 1.0.
                m_fVersion = Utilities.LoadFromFile("Version.save");
                m_fVersion /= 100.0f;
            }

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

            // With no tap the point stays at (0,0), outside the Buy button.
            Rectangle TouchArea = new Rectangle((int)touch.X, (int)touch.Y, 1, 1);

            
            if (m_bIsTrial)
            {
                // The same 400 by 60 rectangle at (40, 700) that Draw paints as the button.
                if (TouchArea.Intersects(new Rectangle(40, 700, 400, 60)))
                {
                    Guide.ShowMarketplace(PlayerIndex.One);
                }
            }


            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            spriteBatch.DrawString(TitleFont, "Info", new Vector2(40, 120), Color.White);
            spriteBatch.DrawString(BottomFont, "Bubbles 7 Pro", new Vector2(40, 240), Color.White);
            // The text shown here comes from the fixed m_Version string, not from the loaded
            // m_fVersion.
            spriteBatch.DrawString(BottomFont, "Version" + m_Version, new Vector2(40, 290), Color.White);
            spriteBatch.DrawString(BottomFont, "Developed by Jordan Miller", new Vector2(40, 340), Color.White);

            if (m_bIsTrial)
            {
                spriteBatch.DrawString(BottomFont, "Do you want to get rid of ads and", new Vector2(40, 490), Color.White);
                spriteBatch.DrawString(BottomFont, "support the development of more", new Vector2(40, 530), Color.White);
                spriteBatch.DrawString(BottomFont, "games like this one?", new Vector2(40, 570), Color.White);
                spriteBatch.DrawString(BottomFont, "Purchase the full version.", new Vector2(40, 640), Color.White);

                // A white rectangle with a black one inset by 2 pixels on each side leaves a
                // 2-pixel outline: the outer one spans 40 to 440 by 700 to 760, the inner one 42
                // to 438 by 702 to 758.
                spriteBatch.Draw(TexturePixel, new Rectangle(40, 700, 400, 60), Color.White);
                spriteBatch.Draw(TexturePixel, new Rectangle(42, 702, 396, 56), Color.Black);
                // Subtracting half the measured size centers the text on (240, 730), the middle of
                // the button.
                spriteBatch.DrawString(BottomFont, "Buy", new Vector2(240, 730) - BottomFont.MeasureString("Buy") / 2, Color.White);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        public float GetGameversion()
        {
            return m_fVersion;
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
            // Scaled by 100 to match the division in LoadContent: 1.0 is written as 100.
            Utilities.SaveToFile((m_fVersion * 100).ToString(), "Version.save");
        }
    }
}
