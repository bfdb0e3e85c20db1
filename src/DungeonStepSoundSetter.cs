/*
 * When the Player-tagged collider enters this trigger, it switches the AudioManager's footstep
 * sound to this object's type.
 */
using UnityEngine;

public class DungeonStepSoundSetter : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			Singleton<AudioManager>.Instance.SetStepSoundType(this.stepSoundType);
		}
	}

	public AudioManager.StepSoundType stepSoundType;
}
