/*
 * Keeps and shows the best scores of the two game modes, normal and continuous, reading them from
 * save files in Initialize and writing them back only when SaveData is called. The component
 * starts disabled and hidden, and Enable and Disable switch updating and drawing together. While
 * it is active, a tap on the bottom button asks for confirmation in a message box, and a yes
 * answer resets both scores in memory. Texts are German when the language string is "Ger" and
 * English otherwise.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using XnaUtilities;
using Microsoft.Xna.Framework.GamerServices;

namespace Tetris
{
    public class HighscoreScreenComponent : DrawableGameComponent
    {
        /// <summary>
        /// Values 0 and 1 are the integer game types passed to GetHighscore and SetHighscore.
        /// </summary>
        private enum GameType
        {
            Normal,
            Continues
        }

        private SpriteBatch spriteBatch;

        private SpriteFont MenuFont;
        private SpriteFont TitleFont;
        private SpriteFont BottomFont;

        private Texture2D m_TexturePixel;

        private int m_nHighscoreNormal;
        private int m_nHighscoreContinues;

        private string m_Language;

        public HighscoreScreenComponent(Game game, string language)
            :base(game)
        {
            m_Language = language;
        }

        /// <summary>
        /// Any value other than 0 (Normal) reads the continuous score.
        /// </summary>
        public int GetHighscore(int nGameType)
        {
            if (nGameType == (int)GameType.Normal)
                return m_nHighscoreNormal;
            else return m_nHighscoreContinues;
        }

        /// <summary>
        /// Uses the same mapping as GetHighscore; the new value reaches storage only at the next
        /// SaveData.
        /// </summary>
        public void SetHighscore(int nGameType, int nHighscore)
        {
            if (nGameType == (int)GameType.Normal)
                m_nHighscoreNormal = nHighscore;
            else m_nHighscoreContinues = nHighscore;
        }

        public override void Initialize()
        {
            // load highscores
            m_nHighscoreNormal = 0;
            m_nHighscoreContinues = 0;

            // A missing file leaves that score at 0.
            if (Utilities.FileExist("HighscoreNormal.save"))
                m_nHighscoreNormal = Utilities.LoadFromFile("HighscoreNormal.save");

            if (Utilities.FileExist("HighscoreContinues.save"))
                m_nHighscoreContinues = Utilities.LoadFromFile("HighscoreContinues.save");

            // Stays hidden and inactive until Enable is called.
            Disable();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            m_TexturePixel = Game.Content.Load<Texture2D>("Pixel");

            MenuFont = Game.Content.Load<SpriteFont>("MenuFont");
            TitleFont = Game.Content.Load<SpriteFont>("Title");
            BottomFont = Game.Content.Load<SpriteFont>("Infobar");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // All queued gestures are read so none carry over to later frames, and the last tap
            // wins. With no tap the point stays at (0, 0), which lies outside the button.
            Vector2 touch = Vector2.Zero;
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    touch = gesture.Position;
                }
            }

            Rectangle TouchArea = new Rectangle((int)touch.X, (int)touch.Y, 1, 1);

            // Uses the same rectangle as the button drawn in Draw; the message box opens
            // asynchronously and QuestionClearHighscores handles the answer.
            if (TouchArea.Intersects(new Rectangle(40, 700, 400, 60)))
            {
                List<string> buttons = new List<string>();
                buttons.Add(m_Language == "Ger" ? "Ja" : "Yes");
                buttons.Add(m_Language == "Ger" ? "Nein" : "No");

                string question = m_Language == "Ger" ? "Bist du sicher? Dieser Vorgang kann nicht rückgängig gemacht werden." : "Are you sure? This process cannot be undone.";
                Guide.BeginShowMessageBox(m_Language == "Ger" ? "Highscores löschen" : "Clear Highscores", question, buttons, 0, MessageBoxIcon.None, QuestionClearHighscores, null);
            }
            
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            spriteBatch.DrawString(TitleFont, "Highscore", new Vector2(40, 120), Color.White);

            spriteBatch.DrawString(MenuFont, "Normal", new Vector2(40, 275), Color.White);
            spriteBatch.DrawString(MenuFont, m_Language == "Ger" ? "Fortlaufend" : "Continues", new Vector2(40, 330), Color.White);

            // Scores are right-aligned at x 440 by subtracting their measured width.
            spriteBatch.DrawString(MenuFont, m_nHighscoreNormal.ToString(), new Vector2(440 - MenuFont.MeasureString(m_nHighscoreNormal.ToString()).X, 275), Color.White);
            spriteBatch.DrawString(MenuFont, m_nHighscoreContinues.ToString(), new Vector2(440 - MenuFont.MeasureString(m_nHighscoreContinues.ToString()).X, 330), Color.White);

            // A white rectangle with a black one 2 pixels inside it forms the button's outline.
            spriteBatch.Draw(m_TexturePixel, new Rectangle(40, 700, 400, 60), Color.White);
            spriteBatch.Draw(m_TexturePixel, new Rectangle(42, 702, 396, 56), Color.Black);
            spriteBatch.DrawString(BottomFont, m_Language == "Ger" ? "Löschen" : "Clear", new Vector2(240, 730) - BottomFont.MeasureString(m_Language == "Ger" ? "Löschen" : "Clear") / 2, Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }

        private void QuestionClearHighscores(IAsyncResult ar)
        {
            // The index is that of the chosen button, 0 being Yes or Ja, and null when the box is
            // closed without a choice; the scores are cleared only in memory until SaveData runs.
            int? index = Guide.EndShowMessageBox(ar);
            if (index != null && index == 0)
            {
                m_nHighscoreContinues = 0;
                m_nHighscoreNormal = 0;
            }
        }

        public void Disable()
        {
            Enabled = false;
            Visible = false;
        }

        public void Enable()
        {
            Enabled = true;
            Visible = true;
        }

        public void SaveData()
        {
            // Each score is written as decimal text to the same file Initialize reads it from.
            Utilities.SaveToFile(m_nHighscoreNormal.ToString(), "HighscoreNormal.save");
            Utilities.SaveToFile(m_nHighscoreContinues.ToString(), "HighscoreContinues.save");
        }
    }
}
