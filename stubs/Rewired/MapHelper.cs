// Stand-in for Rewired (Player.controllers.maps): a player's controller maps, plain state that can
// be written out as XML (ControllerMap.ToXmlString) and read back (AddMapFromXml).
using System.Collections.Generic;

namespace Rewired
{
    public sealed class MapHelper
    {
        readonly ControllerHelper controllers;

        readonly List<ControllerMap> maps = new List<ControllerMap>();

        internal MapHelper(ControllerHelper controllers)
        {
            this.controllers = controllers;
            LoadDefaultMaps();
        }

        public IEnumerable<ControllerMap> GetAllMaps(ControllerType controllerType)
        {
            List<ControllerMap> result = new List<ControllerMap>();
            foreach (ControllerMap map in maps)
            {
                if (map.controllerType == controllerType)
                {
                    result.Add(map);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the map read from XML written by ControllerMap.ToXmlString, in place of the map of
        /// the same controller, category and layout. False when the XML is not such a map.
        /// </summary>
        public bool AddMapFromXml(ControllerType controllerType, int controllerId, string xmlString)
        {
            ControllerMap map = ControllerMap.FromXmlString(controllerType, controllerId, xmlString);
            if (map == null)
            {
                return false;
            }
            maps.RemoveAll(delegate (ControllerMap old)
            {
                return old.controllerType == map.controllerType && old.controllerId == map.controllerId
                    && old.categoryName == map.categoryName && old.layoutName == map.layoutName;
            });
            maps.Add(map);
            return true;
        }

        /// <summary>
        /// Replaces all maps with the defaults (ReInput.Reset).
        /// </summary>
        internal void LoadDefaultMaps()
        {
            maps.Clear();
            maps.Add(ReInput.CreateDefaultKeyboardMap(controllers.Keyboard));
        }
    }
}
