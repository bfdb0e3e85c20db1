// Stand-in for Unity (UnityEngine): Material, the colours, textures, offsets and keywords set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Colours, textures, offsets and keywords are kept in dictionaries with no shader behind them.
    /// The public constructor without arguments has no match in Unity, whose Material needs a
    /// Shader or another Material.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Material()
        {
        }

        // A copy, as a renderer makes of its shared material.
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color
        {
            get
            {
                Color c;
                return colors.TryGetValue("_Color", out c) ? c : Color.white;
            }
            set { colors["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get
            {
                Texture t;
                return textures.TryGetValue("_MainTex", out t) ? t : null;
            }
            set { textures["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            textureOffsets[name] = value;
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }
    }
}
