// Stand-in for Rewired (Rewired.ControllerMap): which controller elements drive which actions, for
// one controller, category and layout; it can be enabled or disabled as a whole and written to XML
// and read back.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace Rewired
{
    public sealed class ControllerMap
    {
        public readonly ControllerType controllerType;

        public readonly int controllerId;

        public readonly string categoryName;

        public readonly string layoutName;

        public bool enabled = true;

        readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

        internal ControllerMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.categoryName = categoryName;
            this.layoutName = layoutName;
        }

        internal void Add(ActionElementMap elementMap)
        {
            elementMaps.Add(elementMap);
        }

        /// <summary>
        /// Binds the action's first element map, when it has one, to another element.
        /// </summary>
        internal void ReplaceFirstElementMap(string actionName, string elementIdentifierName)
        {
            int index = elementMaps.FindIndex(delegate (ActionElementMap elementMap) { return elementMap.actionName == actionName; });
            if (index >= 0)
            {
                elementMaps[index] = new ActionElementMap(actionName, elementIdentifierName);
            }
        }

        /// <summary>
        /// The element maps bound to the action.
        /// </summary>
        public IEnumerable<ActionElementMap> ElementMapsWithAction(string actionName)
        {
            List<ActionElementMap> result = new List<ActionElementMap>();
            foreach (ActionElementMap elementMap in elementMaps)
            {
                if (elementMap.actionName == actionName)
                {
                    result.Add(elementMap);
                }
            }
            return result;
        }

        /// <summary>
        /// The map as XML: its category, layout and enabled state and each element map.
        /// </summary>
        public string ToXmlString()
        {
            XElement root = new XElement("ControllerMap",
                new XAttribute("categoryName", categoryName),
                new XAttribute("layoutName", layoutName),
                new XAttribute("enabled", enabled));
            foreach (ActionElementMap elementMap in elementMaps)
            {
                root.Add(new XElement("ActionElementMap",
                    new XAttribute("actionName", elementMap.actionName),
                    new XAttribute("elementIdentifierName", elementMap.elementIdentifierName),
                    new XAttribute("enabled", elementMap.enabled)));
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// The map read from ToXmlString's XML for the given controller, or null when the text is
        /// not such XML.
        /// </summary>
        internal static ControllerMap FromXmlString(ControllerType controllerType, int controllerId, string xmlString)
        {
            XElement root;
            try
            {
                root = XElement.Parse(xmlString);
            }
            catch (XmlException)
            {
                return null;
            }
            if (root.Name != "ControllerMap")
            {
                return null;
            }

            ControllerMap map = new ControllerMap(controllerType, controllerId,
                (string)root.Attribute("categoryName") ?? "Default",
                (string)root.Attribute("layoutName") ?? "Default");
            map.enabled = (bool?)root.Attribute("enabled") ?? true;
            foreach (XElement element in root.Elements("ActionElementMap"))
            {
                ActionElementMap elementMap = new ActionElementMap(
                    (string)element.Attribute("actionName") ?? "",
                    (string)element.Attribute("elementIdentifierName") ?? "");
                elementMap.enabled = (bool?)element.Attribute("enabled") ?? true;
                map.Add(elementMap);
            }
            return map;
        }
    }
}
