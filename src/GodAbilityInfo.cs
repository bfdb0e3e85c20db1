/*
 * An ability that also links to a god, an animation prefab and a total-damage flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GodAbilityInfo", menuName = "ScriptableObjects/GodAbilityInfo")]
public class GodAbilityInfo : AbilityInfo
{
    public GodInfo god;
    public GameObject animationPrefab;
    public bool displayTotalDamage;
}
