/*
 * Plays the door's raise animation and its opening sound when a Player-tagged collider enters the
 * trigger, and plays only the sound again when it leaves.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DungeonFacilityDoor : MonoBehaviour
{
    [SerializeField]
    private Animator doorAnimator;
    [SerializeField]
    private string openingSoundID;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            doorAnimator.Play("raise");
            AudioManager.Instance.PlaySound(openingSoundID);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            AudioManager.Instance.PlaySound(openingSoundID);
        }
    }
}
