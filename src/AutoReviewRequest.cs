/*
 * Counts how often the app has been started and, on the third start, asks the player once whether
 * to review it, in German or English depending on the language code. Initialize restores the start
 * count and the asked flag from two save files and adds the current start. Update shows the
 * message box, and its callback opens the review when the first button is chosen. SaveData writes
 * both values back, so the count only grows across runs if it is called.
 */
using System;
using System.Collections.Generic;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using XnaUtilities;

namespace Tetris
{
    public class AutoReviewRequest : GameComponent
    {
        private int m_nApplicationStarts;
        private string m_Language;
        private bool m_bAskedForReview;

        public AutoReviewRequest(Game game, string language)
            : base(game)
        {
            m_Language = language;
        }

        public override void Initialize()
        {
            m_nApplicationStarts = 0;
            m_bAskedForReview = false;

            if (Utilities.FileExist("ReviewInfo.save"))
            {
                m_nApplicationStarts = Utilities.LoadFromFile("ReviewInfo.save");
            }

            if (Utilities.FileExist("ReviewRequestInfo.save"))
            {
                m_bAskedForReview = Utilities.LoadFromFile("ReviewRequestInfo.save") == 0 ? false : true;
            }

            // Counts this launch; for example, a saved 2 becomes 3, which makes Update show the
            // prompt during this run.
            m_nApplicationStarts++;

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Equality rather than >= means the prompt only comes on exactly the third start.
            if (m_nApplicationStarts == 3 && !m_bAskedForReview)
            {
                List<string> buttons = new List<string>();
                buttons.Add(m_Language == "Ger" ? "Ja" : "Yes");
                buttons.Add(m_Language == "Ger" ? "Nein" : "No");
                string text = m_Language == "Ger" ? "Du scheinst einige Zeit gespielt zu haben. Würdest du dem Spiel gerne eine Bewertung geben?" : "Seems that you have played some time. Would you like to review the app?";
                Guide.BeginShowMessageBox(
                    (m_Language == "Ger" ? "Spiel bewerten" : "Review application") , 
                    text,
                    buttons,
                    0, MessageBoxIcon.None, new AsyncCallback(this.QuestionReviewApp), null);
                // Set at once, before the asynchronous box returns, so later Update calls in the
                // same run don't open a second box.
                m_bAskedForReview = true;
            }

            base.Update(gameTime);
        }

        void QuestionReviewApp(IAsyncResult ar)
        {
            int? result = Guide.EndShowMessageBox(ar);  
            // Index 0 is the first button, "Ja" or "Yes"; a result of 1, or null when no button
            // was chosen, does nothing.
            if (result == 0)  
            {
                XUMarketplaceTools.ReviewApp();  
            } 
        }

        public void SaveData()
        {
            Utilities.SaveToFile(m_nApplicationStarts.ToString(), "ReviewInfo.save");
            // Stored as "0" or "1", matching Initialize, which reads any non-zero value as true.
            Utilities.SaveToFile(m_bAskedForReview == false ? "0" : "1", "ReviewRequestInfo.save");
        }
    }
}
