// Stand-in for Unity (UnityEngine): Resources, the assets that the start registers under a path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
        }

        internal static void Clear()
        {
            s_Assets.Clear();
        }

        // The asset registered under path, else null.
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (path != null && s_Assets.TryGetValue(path, out asset) && asset)
            {
                return asset as T;
            }
            return null;
        }
    }
}
