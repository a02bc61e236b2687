/*
 * Reads touch gestures, formats elapsed seconds as clock text, and stores strings or integers as
 * whole files in the application's isolated storage. Each storage method opens the user store
 * itself and disposes it before returning, so callers keep no handle between calls. The integer
 * format written by the int overload of SaveToFile is the one LoadFromFile is built to read back,
 * with zero and negatives coming back as 0.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Input.Touch;

namespace Tetris
{
    public static class Utilities
    {
        /// <summary>
        /// Takes at most one gesture per call, so any further queued gestures wait for later calls.
        /// </summary>
        public static Vector2 GetTouch(ref GestureType type)
        {
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                type = gesture.GestureType;
                // Returning inside the loop means the loop body never runs twice.
                return gesture.Position;
            }

            // With no gesture queued, callers get None and the zero vector rather than stale
            // values.
            type = GestureType.None;
            return Vector2.Zero;
        }

        /// <summary>
        /// Example: 3725.5 gives 1 hour, (int)125.5 / 60 = 2 minutes and 5 seconds, so "01:02:05";
        /// fractions of a second are dropped.
        /// </summary>
        public static string MakeTimeString(float fTime)
        {
            string strTime = "";
            int i_hours = 0;
            int i_mins = 0;
            int i_secs = 0;

            i_hours = (int)(fTime / (60 * 60));
            i_mins = ((int)(fTime - i_hours * 3600)) / 60;
            i_secs = (int)(fTime - i_hours * 3600 - i_mins * 60);

            // Only values under 10 get a leading zero, so 100 hours or more prints three digits.
            strTime = i_hours < 10 ? "0" + i_hours.ToString() : i_hours.ToString();
            strTime += ":";
            strTime += i_mins < 10 ? "0" + i_mins.ToString() : i_mins.ToString();
            strTime += ":";
            strTime += i_secs < 10 ? "0" + i_secs.ToString() : i_secs.ToString();

            return strTime;
        }

        /// <summary>
        /// FileMode.Create replaces any existing file of that name.
        /// </summary>
        public static void SaveToFile(string Data, string path)
        {
            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, FileMode.Create, storageFile))
                {
                    using (StreamWriter write = new StreamWriter(stream))
                    {
                        write.Write(Data);
                    }
                }
            }
        }

        public static void SaveToFile(int content, string path)
        {
            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, FileMode.Create, storageFile))
                {
                    using (StreamWriter write = new StreamWriter(stream))
                    {
                        // 42 is written as "42", 0 as an empty string and -5 as "minus 5".
                        write.Write(String.Format("{0:#;minus #}", content));
                    }
                }
            }
        }

        public static int LoadFromFile(string path)
        {
            try
            {
                using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, FileMode.Open, storageFile))
                    {
                        using (StreamReader read = new StreamReader(stream))
                        {
                            string data = read.ReadToEnd();

                            int i;
                            // Requiring the text to equal i.ToString() rejects forms like "007" or
                            // " 7", and the empty or "minus" text of zero and negatives fails the
                            // parse, so all of these load as 0.
                            if (int.TryParse(data, out i) && i >= 0 && data == i.ToString())
                            {
                                return i;
                            }
                            return 0;
                        }
                    }
                }
            }
            catch(IsolatedStorageException)
            {
                // Only this exception type is turned into 0; other exceptions still reach the
                // caller.
                return 0;
            }
        }

        /// <summary>
        /// Has no catch, so any storage or I/O exception propagates.
        /// </summary>
        public static string LoadStringFromFile(string path)
        {
            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(path, FileMode.Open, storageFile))
                {
                    using (StreamReader read = new StreamReader(stream))
                    {
                        string data = read.ReadToEnd();
                        return data;
                    }
                }
            }
        }

        public static bool FileExist(string fileName)
        {
            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return storageFile.FileExists(fileName);
            }
        }
    }
}
