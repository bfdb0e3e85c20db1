// Stand-in for Unity (UnityEngine): Input, the keyboard as the console player presses it (a key is down for one frame).
namespace UnityEngine
{
    public static class Input
    {
        public static bool anyKey
        {
            get { return ConsolePlayer.AnyInputThisFrame(); }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return ConsolePlayer.IsKeyDown(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return ConsolePlayer.IsKeyDown(key);
        }
    }
}
