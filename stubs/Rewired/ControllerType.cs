// Stand-in for Rewired (Rewired.ControllerType): the kind of a controller.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0
    }
}
