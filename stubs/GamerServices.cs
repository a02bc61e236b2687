// Stand-in for Microsoft.Xna.Framework.GamerServices (the phone's Guide), which MonoGame's desktop build lacks.
// The trial state answers unpaid; a message box is shown on the console and answered on standard input.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None, Error, Warning, Alert
    }

    public static class Guide
    {
        // Unpaid; only a test's own call may set it.
        public static bool IsTrialMode { get; set; } = true;

        public static bool IsScreenSaverEnabled { get; set; }

        private static int s_nOpenBoxes;

        // True while a message box waits for its answer or its callback runs.
        public static bool IsVisible
        {
            get { return s_nOpenBoxes > 0; }
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            List<string> buttonList = new List<string>(buttons);
            Console.WriteLine("[{0}] {1}", title, text);
            for (int i = 0; i < buttonList.Count; i++)
            {
                Console.WriteLine("  {0}: {1}", i, buttonList[i]);
            }
            Console.WriteLine("Type the number of a button and press Enter:");

            // Read the answer without stopping the game, then hand it to the callback.
            Interlocked.Increment(ref s_nOpenBoxes);
            Task<int?> box = Task.Run(() =>
            {
                string line = Console.In.ReadLine();
                int nChoice;
                if (line != null && int.TryParse(line.Trim(), out nChoice) && nChoice >= 0 && nChoice < buttonList.Count)
                {
                    return (int?)nChoice;
                }
                return null;
            });
            box.ContinueWith(t =>
            {
                callback?.Invoke(t);
                Interlocked.Decrement(ref s_nOpenBoxes);
            });
            return box;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: would open the page of this game (full version).");
        }
    }
}
