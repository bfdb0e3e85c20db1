// Stand-in for Rewired (Rewired.ActionElementMap): one binding of a controller element (a key) to
// an action, which can be switched off on its own.
namespace Rewired
{
    public sealed class ActionElementMap
    {
        public readonly string actionName;

        /// <summary>
        /// The element's name, for a keyboard the key's (for example "Return").
        /// </summary>
        public readonly string elementIdentifierName;

        public bool enabled = true;

        internal ActionElementMap(string actionName, string elementIdentifierName)
        {
            this.actionName = actionName;
            this.elementIdentifierName = elementIdentifierName;
        }
    }
}
