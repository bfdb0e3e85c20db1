// Stand-in for Rewired (Rewired.Player): a player's buttons and controllers. A button is down when
// the console player presses its action this frame (UnityEngine.ConsolePlayer.IsActionDown); a
// console press lasts one frame, so each press is also a fresh press.
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        public readonly int id;

        public readonly string name;

        public readonly ControllerHelper controllers;

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper();
        }

        /// <summary>
        /// True while the action's button is held: here, in the frame the console presses it.
        /// </summary>
        public bool GetButton(string actionName)
        {
            return ConsolePlayer.IsActionDown(actionName);
        }

        /// <summary>
        /// True in the frame the action's button goes down.
        /// </summary>
        public bool GetButtonDown(string actionName)
        {
            return ConsolePlayer.IsActionDown(actionName);
        }
    }
}
