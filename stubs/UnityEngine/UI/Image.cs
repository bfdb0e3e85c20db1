// Stand-in for Unity (UnityEngine.UI): Image, shows a sprite; holds the sprite and how full it is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        // Clamped to [0, 1], as Unity does.
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }
}
