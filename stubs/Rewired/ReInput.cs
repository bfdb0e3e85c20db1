// Stand-in for Rewired (Rewired.ReInput): the input system's entry point. It holds one player, the
// console's, whose buttons the console player presses (`button A`), and the default controller maps
// that Rewired's Input Manager would hold in the scene.
namespace Rewired
{
    public static class ReInput
    {
        static PlayerHelper playerHelper;

        public static PlayerHelper players
        {
            get
            {
                if (playerHelper == null)
                {
                    playerHelper = new PlayerHelper();
                }
                return playerHelper;
            }
        }

        /// <summary>
        /// The scene's data store, or null when it has none.
        /// </summary>
        public static Rewired.Data.UserDataStore userDataStore
        {
            get { return UnityEngine.Object.FindObjectOfType<Rewired.Data.UserDataStore>(true); }
        }

        /// <summary>
        /// Puts every player's controller maps back to the defaults, dropping changes and maps
        /// loaded since. The player objects stay the same, so references to them remain valid.
        /// </summary>
        public static void Reset()
        {
            foreach (Player player in players.AllPlayers)
            {
                player.controllers.maps.LoadDefaultMaps();
            }
        }

        /// <summary>
        /// The default keyboard map: the actions the game reads, on the keys a keyboard player uses.
        /// </summary>
        internal static ControllerMap CreateDefaultKeyboardMap(Keyboard keyboard)
        {
            ControllerMap map = new ControllerMap(ControllerType.Keyboard, keyboard.id, "Default", "Default");
            map.Add(new ActionElementMap("MenuConfirm", "Return"));
            map.Add(new ActionElementMap("MenuBack", "Escape"));
            map.Add(new ActionElementMap("CursorHorizontal", "Left Arrow"));
            map.Add(new ActionElementMap("CursorHorizontal", "Right Arrow"));
            map.Add(new ActionElementMap("CursorVertical", "Up Arrow"));
            map.Add(new ActionElementMap("CursorVertical", "Down Arrow"));
            return map;
        }
    }
}
