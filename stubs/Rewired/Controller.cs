// Stand-in for Rewired (Rewired.Controller): an input device of a player.
namespace Rewired
{
    public class Controller
    {
        public readonly int id;

        public readonly ControllerType type;

        internal Controller(int id, ControllerType type)
        {
            this.id = id;
            this.type = type;
        }
    }
}
