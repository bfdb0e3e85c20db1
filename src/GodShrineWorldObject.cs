/*
 * Sets up a 3D shrine statue for one god: the statue and glow textures, glow and sparkle by plus
 * upgrade level, and one visible pedestal state. The two Play methods restart its animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class GodShrineWorldObject : MonoBehaviour
{
    public Animator animator;
    public Renderer statueRenderer;
    public Renderer statueGlowRenderer;
    public Renderer statuePlusUpgradeGlowRenderer;
    public GameObject statuePlusUpgradeGlow;
    public GameObject statuePlusUpgradeSparkle;

    public List<GameObject> statuePedestalStates;
    public GameObject statuePedestalUpgradeEffect;
    public Animator statuePedestalUpgradeEffectAnimator;

    public void UpdateShrine(GodInfo godInfo)
    {
        var statueTexture = godInfo.GetStatueTexture();
        statueRenderer.material.mainTexture = statueTexture;
        statueGlowRenderer.material.mainTexture = statueTexture;
        statuePlusUpgradeGlowRenderer.material.mainTexture = godInfo.plusUpgradeOutlineGlow;

        int plusUpgrade = (int)Singleton<GodsManager>.Instance.GetGodSaveData(godInfo.godID).plusUpgrade;

        // The glow shows from plus 12 upward, while the sparkle shows only above 12.
        statuePlusUpgradeGlow.SetActive(plusUpgrade >= 12);

        statuePlusUpgradeSparkle.SetActive(plusUpgrade > 12);

        // Every pedestal state is hidden first so that only one stays visible; the index from
        // GetPedestalUpgradeState must fall within the list.
        for(int i=0; i<statuePedestalStates.Count; i++)
        {
            statuePedestalStates[i].SetActive(false);
        }
        statuePedestalStates[godInfo.GetPedestalUpgradeState(plusUpgrade)].SetActive(true);
    }

    public void PlayUpgradeEffect()
    {
        // Playing from normalized time 0 restarts the animation even if it is already running.
        animator.Play("God Shrine Glow", 0, 0);
    }
    public void PlayPlusUpgradeEffect()
    {
        animator.Play("plus upgrade glow", 0, 0);

        // Turning the effect off and on again re-enables it, so it plays from the start on each
        // call.
        statuePedestalUpgradeEffect.SetActive(false);
        statuePedestalUpgradeEffect.SetActive(true);
    }
}
