using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using Bubbles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Tetris;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bubbles.Tests
{
    // Starts Game1 as Program does and runs its frames; taps and Back go through the stand-in device,
    // message boxes are answered on standard input. A game is kept, undisposed: MonoGame's sound does not start again
    // in the same process once a game is disposed, and a finalized one crashes it.
    public sealed class GameDriver
    {
        static readonly System.Collections.Generic.List<Game1> s_Games = new System.Collections.Generic.List<Game1>();
        public Game1 Game;

        // What the game and its stand-ins wrote on the console since this game started.
        public StringWriter Output;

        static GameDriver()
        {
            // Every message box reads a line from standard input. Until a test calls Answer, that
            // line is empty.
            Answer("");
        }

        public GameDriver(bool bClearSaves = true)
        {
            if (bClearSaves)
            {
                // Cleared before Game1 is made, because a start reads the saves. False keeps them,
                // so a test can check what a later start reads.
                ClearSaves();
            }
            // Console output, the saves and Guide are shared by the process, which is why tests in
            // this assembly run one at a time.
            Console.SetOut(Output = new StringWriter());
            Game = new Game1();
            s_Games.Add(Game);
            // The start-up frames may open the review or purchase question. It is answered before
            // the constructor returns, so Answer must be set before it.
            Frames(3);
            WaitForAnswer();
        }

        public MenuScreenComponent Menu
        {
            get { return Game.Components.OfType<MenuScreenComponent>().Single(); }
        }

        public void Frames(int n = 2)
        {
            for (int i = 0; i < n; i++)
            {
                Game.RunOneFrame();
            }
        }

        public void Tap(float x, float y)
        {
            TouchPanel.Tap(new Vector2(x, y));
            Frames();
        }

        public void Back()
        {
            GamePad.PressBack();
            Frames(1);
        }

        // The line that the next message box reads.
        public static void Answer(string line)
        {
            Console.SetIn(new StringReader(line + "\n"));
        }

        // Waits, without running frames, until the open message boxes have been answered and their callbacks have run.
        public static void WaitForAnswer()
        {
            // At most 500 waits of 10 ms, about 5 seconds, before the assertion fails.
            for (int i = 0; i < 500 && Guide.IsVisible; i++)
            {
                Thread.Sleep(10);
            }
            Assert.False(Guide.IsVisible);
        }

        // Back in the menu ends the game's loop; then what Game.Run does when its loop has ended.
        public void Exit()
        {
            Back();
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            // Checks that Back in the menu asked to exit before DoExiting runs, which is where the
            // saves get written.
            Assert.True(Get<int>(platform, "_isExiting") > 0);
            typeof(Game).GetMethod("DoExiting", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, null);
        }

        public static void ClearSaves()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Only files at the top of the store are deleted; subdirectories are not searched.
                foreach (string file in store.GetFileNames("*"))
                {
                    store.DeleteFile(file);
                }
            }
        }

        public static T Get<T>(object o, string name)
        {
            // Type.GetField does not return private fields declared in a base class, and an
            // unknown name throws NullReferenceException here.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value);
        }
    }
}
