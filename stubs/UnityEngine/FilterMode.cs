// Stand-in for Unity (UnityEngine): FilterMode, how a texture is sampled when scaled.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }
}
