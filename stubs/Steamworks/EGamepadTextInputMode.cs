// Stand-in for Steamworks.NET (Steamworks.EGamepadTextInputMode).
namespace Steamworks
{
    public enum EGamepadTextInputMode
    {
        k_EGamepadTextInputModeNormal = 0
    }
}
