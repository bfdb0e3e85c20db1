/*
 * Forwards the god ability animation's callbacks to the GodAbilityIcon singleton, which applies
 * the effect and removes the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GodAbilityAnimation : MonoBehaviour
{
    public void TriggerGodEffect()
    {
        Singleton<GodAbilityIcon>.Instance.TriggerGodEffect();
    }
    public void FinishAnimation()
    {
        Singleton<GodAbilityIcon>.Instance.FinishAnimation();
    }
}
