// Stand-in for Rewired (Rewired.Keyboard): the keyboard, the console player's controller.
namespace Rewired
{
    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, ControllerType.Keyboard)
        {
        }
    }
}
