/*
 * Asset for a title: the name shown, an icon and a multi-line description.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TitleInfo", menuName = "ScriptableObjects/TitleInfo")]
public class TitleInfo : ScriptableObject
{
    public string displayName;
    public Sprite icon;
    [TextArea]
    public string description;
}
