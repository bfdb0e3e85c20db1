/*
 * Holds a face sprite and three layer sprites, A to C, for one face.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RaceFaceInfo", menuName = "ScriptableObjects/RaceFaceInfo")]
public class RaceFaceInfo : ScriptableObject
{
    public Sprite faceSprite;
    public Sprite layerSpriteA;
    public Sprite layerSpriteB;
    public Sprite layerSpriteC;
}
