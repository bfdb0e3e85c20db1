/*
 * Activates one visual variant of a piece and restyles its materials from the current dungeon
 * style. miscObjectLocations are the anchors that DungeonPiece fills with misc objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonPieceVariation : MonoBehaviour
{
    public MeshRenderer variationRenderer;
    public List<Transform> miscObjectLocations;
    
    public void UpdateVariation()
    {
        this.gameObject.SetActive(true);
        DungeonStyle currentStyle = Singleton<DungeonManager>.Instance.GetCurrentDungeonStyle();
        // Materials are copied by index, so the style needs at least as many materials as this
        // renderer.
        for (int i = 0; i < variationRenderer.materials.Length; i++)
        {
            variationRenderer.materials[i].mainTexture = currentStyle.dungeonMaterials[i].mainTexture;
            variationRenderer.materials[i].color = currentStyle.dungeonMaterials[i].color;
        }
    }
}
