// Stand-in for Rewired (Player.controllers): the controllers a player has, here the keyboard the
// console types on, and the player's controller maps.
namespace Rewired
{
    public sealed class ControllerHelper
    {
        public readonly Keyboard Keyboard;

        public readonly MapHelper maps;

        internal ControllerHelper()
        {
            Keyboard = new Keyboard();
            maps = new MapHelper(this);
        }

        /// <summary>
        /// The controller last used; the console player only has the keyboard.
        /// </summary>
        public Controller GetLastActiveController()
        {
            return Keyboard;
        }
    }
}
