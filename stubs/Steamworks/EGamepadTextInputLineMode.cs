// Stand-in for Steamworks.NET (Steamworks.EGamepadTextInputLineMode).
namespace Steamworks
{
    public enum EGamepadTextInputLineMode
    {
        k_EGamepadTextInputLineModeSingleLine = 0,
        k_EGamepadTextInputLineModeMultipleLines = 1
    }
}
