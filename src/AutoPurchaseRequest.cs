/*
 * Counts application starts across sessions and, on exactly the eighth start, shows a one-time
 * Yes/No message box offering the full version; choosing Yes opens the marketplace. Initialize
 * loads the start count and the asked flag from two save files and adds one for the current start.
 * Update raises the prompt, and SaveData writes both values back, so SaveData has to run for the
 * count to keep growing between sessions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

using System.Collections.Generic;

using Tetris;
using XnaUtilities;

namespace Sorting_Blocks_Pro
{
    public class AutoPurchaseRequest : GameComponent
    {
        int m_nApplicationStarts;
        string m_Language;
        bool m_bAskedForPurchase;

        /// <summary>
        /// Guards SaveData so nothing is written before Initialize has loaded the saved values;
        /// otherwise the defaults of zero and false would overwrite them.
        /// </summary>
        bool m_bInitialized;

        public AutoPurchaseRequest(Game game, string language)
            : base(game)
        {
            m_Language = language;
            m_bInitialized = false;
        }

        public override void Initialize()
        {
            m_nApplicationStarts = 0;
            m_bAskedForPurchase = false;

            if (Utilities.FileExist("PurchaseInfo.save"))
            {
                m_nApplicationStarts = Utilities.LoadFromFile("PurchaseInfo.save");
            }

            if (Utilities.FileExist("PurchaseRequestInfo.save"))
            {
                // SaveData stores this flag as 1 or 0; any nonzero value reads as already asked.
                m_bAskedForPurchase = (Utilities.LoadFromFile("PurchaseRequestInfo.save") == 0 ? false : true);
            }

            m_nApplicationStarts++;

            m_bInitialized = true;

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // The test is equality, so the prompt can appear only when the stored count reaches
            // exactly 8; at start 9 or later it stays hidden even if never shown.
            if (m_nApplicationStarts == 8 && !m_bAskedForPurchase)
            {
                List<string> optionButtons = new List<string>();
                optionButtons.Add(m_Language == "Ger" ? "Ja" : "Yes");
                optionButtons.Add(m_Language == "Ger" ? "Nein" : "No");

                string strMessage = m_Language == "Ger" ? "Würdest du gerne zur werbungsfreien Vollversion wechseln?" : "Would you like to switch to the ad-free full version of the game?";

                Guide.BeginShowMessageBox(m_Language == "Ger" ? "Vollversion" : "Full version", 
                    strMessage, optionButtons, 0, MessageBoxIcon.None, QuestionPurchaseApp, null);

                // Set as soon as the asynchronous box opens, so the following frames do not open
                // it again while it is still showing.
                m_bAskedForPurchase = true;
            }

            base.Update(gameTime);
        }

        private void QuestionPurchaseApp(IAsyncResult ar)
        {
            // Gives the index of the pressed button, or null when the box is dismissed without a
            // choice; index 0 is the first button, Yes or Ja.
            int? choice = Guide.EndShowMessageBox(ar);

            if (choice.HasValue)
            {
                if (choice == 0 && choice.HasValue)
                {
                    Guide.ShowMarketplace(PlayerIndex.One);
                }
            }
        }

        public void SaveData()
        {
            if (m_bInitialized)
            {
                Utilities.SaveToFile(m_nApplicationStarts.ToString(), "PurchaseInfo.save");
                Utilities.SaveToFile(m_bAskedForPurchase ? "1" : "0", "PurchaseRequestInfo.save");
            }
        }
    }
}
