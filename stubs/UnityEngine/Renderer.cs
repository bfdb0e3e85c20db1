// Stand-in for Unity (UnityEngine): Renderer, holds its materials; "material" is its own copy of the shared one.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] sharedMaterialList = new Material[0];
        private Material[] ownMaterialList;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return ownMaterialList != null && ownMaterialList.Length > 0 ? ownMaterialList[0] : (sharedMaterialList.Length > 0 ? sharedMaterialList[0] : null); }
            set
            {
                sharedMaterialList = new Material[] { value };
                ownMaterialList = null;
            }
        }

        // The first use copies the shared materials, so changes stay on this renderer.
        public Material material
        {
            get { return materials[0]; }
            set
            {
                sharedMaterialList = new Material[] { value };
                ownMaterialList = new Material[] { value };
            }
        }

        public Material[] materials
        {
            get
            {
                if (ownMaterialList == null)
                {
                    int count = sharedMaterialList.Length > 0 ? sharedMaterialList.Length : 1;
                    ownMaterialList = new Material[count];
                    for (int i = 0; i < count; i++)
                    {
                        Material source = i < sharedMaterialList.Length ? sharedMaterialList[i] : null;
                        ownMaterialList[i] = source != null ? new Material(source) : new Material();
                        ownMaterialList[i].name = (source != null ? source.name : "Default-Material") + " (Instance)";
                    }
                }
                return ownMaterialList;
            }
            set
            {
                sharedMaterialList = value ?? new Material[0];
                ownMaterialList = null;
            }
        }
    }
}
