// Stand-in for Unity (UnityEngine): KeyCode, the keys that the game reads (Unity's names and numbers).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Comma = 44,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        F = 102,
        Y = 121,
        F5 = 286,
        RightShift = 303,
        LeftShift = 304
    }
}
