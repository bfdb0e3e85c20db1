// Stand-in for Steamworks.NET (Steamworks.GamepadTextInputDismissed_t): the event sent when the
// on-screen keyboard closes.
namespace Steamworks
{
    public struct GamepadTextInputDismissed_t
    {
        public bool m_bSubmitted;
    }
}
