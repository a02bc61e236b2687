// Stand-in for the phone's touch screen and Back key, which MonoGame's desktop build lacks. It takes the place of
// MonoGame's TouchPanel and GamePad (warning CS0436): a click of the left mouse button is a Tap gesture at that point
// and a Released touch, and Escape going down is one press of Back. Tap and PressBack make the same from a test.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
        private static Queue<GestureSample> s_Gestures = new Queue<GestureSample>();
        private static TouchLocation[] s_Released = new TouchLocation[0];
        private static bool s_bMouseWasDown;

        public static GestureType EnabledGestures { get; set; }

        public static bool IsGestureAvailable
        {
            get
            {
                ReadMouse();
                return s_Gestures.Count > 0;
            }
        }

        public static GestureSample ReadGesture()
        {
            return s_Gestures.Dequeue();
        }

        public static TouchCollection GetState()
        {
            ReadMouse();
            TouchCollection touches = new TouchCollection(s_Released);
            s_Released = new TouchLocation[0];
            return touches;
        }

        public static void Tap(Vector2 position)
        {
            s_Gestures.Enqueue(new GestureSample(GestureType.Tap, System.TimeSpan.Zero, position, Vector2.Zero, Vector2.Zero, Vector2.Zero));
            s_Released = new TouchLocation[] { new TouchLocation(1, TouchLocationState.Released, position) };
        }

        private static void ReadMouse()
        {
            MouseState mouse = Mouse.GetState();
            bool bMouseDown = mouse.LeftButton == ButtonState.Pressed;
            if (s_bMouseWasDown && !bMouseDown)
            {
                Tap(new Vector2(mouse.X, mouse.Y));
            }
            s_bMouseWasDown = bMouseDown;
        }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        private static bool s_bBackPressed;
        private static bool s_bEscapeWasDown;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            bool bEscapeDown = Keyboard.GetState().IsKeyDown(Keys.Escape);
            if (bEscapeDown && !s_bEscapeWasDown)
            {
                PressBack();
            }
            s_bEscapeWasDown = bEscapeDown;

            GamePadState state = s_bBackPressed ? new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Back) : new GamePadState();
            s_bBackPressed = false;
            return state;
        }

        public static void PressBack()
        {
            s_bBackPressed = true;
        }
    }
}
