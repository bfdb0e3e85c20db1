/*
 * Gives each crystal a random animation speed between 0.8 and 1.2.
 */
using UnityEngine;

public class CrystalCaveCrystal : MonoBehaviour
{
    public Animator crystalAnimator;
    void Start()
    {
        crystalAnimator.speed = Random.Range(0.8f, 1.2f);
    }

}
