// Stand-in for Unity (UnityEngine): Sprite, a named part of a texture; a blank one has no texture.
// The pivot is not kept: nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect textureRect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.textureRect = rect;
            return sprite;
        }
    }
}
