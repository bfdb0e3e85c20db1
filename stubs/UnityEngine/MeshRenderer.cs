// Stand-in for Unity (UnityEngine): MeshRenderer, a Renderer for a 3D mesh.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
