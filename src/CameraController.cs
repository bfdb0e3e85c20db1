/*
 * Moves the world camera rig toward a chosen target transform. LateUpdate does all per-frame
 * movement, and ViewNewLocation, ViewGodShrine and ResetCameraToViewEntireMap only pick which
 * transform to follow and whether to turn toward a look-at target. The save file's instant camera
 * option switches between easing with SmoothDamp and snapping straight to the target. Shaking is
 * played by cameraAnimator, and UnShakeCamera turns the animator off and zeroes cameraTransform's
 * local position so no shake offset is left behind.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
	Transform currentTarget;
	Transform currentLookAtTarget;
	public Transform cameraTransform;
	public Transform startingCameraTarget;
	public float smoothTime = 0.3f;
	private Vector3 velocity = Vector3.zero;
	public Animator cameraAnimator;
	public Vector3 lookatOffset;
	public Vector3 godShrinesLookAtOffset;
	Vector3 currentOffset;
	bool startFromBelowTown;
	bool smoothLookat;


	void Start ()
	{
		ResetCameraToViewEntireMap();
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the camera follows targets that have already moved
	/// this frame.
	/// </summary>
	void LateUpdate ()
	{
		if (currentTarget != null)
		{
			// Outside the shrine menu, the camera moves here only when the instant option is off.
			// With it on, ViewNewLocation has already snapped the position.
			if (Singleton<MenuManager>.Instance.GetCurrentMenuID() != "GodsShrineMenu")
			{
				if (!Singleton<SaveFile>.Instance.instantWorldCameraOption)
				{
					transform.position = Vector3.SmoothDamp(transform.position, currentTarget.position + currentOffset, ref velocity, smoothTime);

					if (smoothLookat)
					{
						// smoothLookat is set to true only by ViewGodShrine, which also assigns
						// currentLookAtTarget, so the target is set whenever this line runs.
						Quaternion s = Quaternion.LookRotation((currentLookAtTarget.position - transform.position) + godShrinesLookAtOffset, Vector3.up);

						if (!Singleton<SaveFile>.Instance.instantWorldCameraOption)
						{
							transform.position = Vector3.SmoothDamp(transform.position, currentTarget.position + currentOffset, ref velocity, smoothTime);
							// A Slerp factor of 2 * deltaTime turns about 3% of the remaining
							// angle per frame at 60 fps (2 × 0.0167 ≈ 0.033), which gives an
							// ease-out turn.
							transform.rotation = Quaternion.Slerp(transform.rotation, s, 2 * Time.deltaTime);
						}
						else
						{
							transform.position = currentTarget.position + currentOffset;
							// A factor of 1 makes Slerp return s itself, so the rotation snaps to
							// face the target.
							transform.rotation = Quaternion.Slerp(transform.rotation, s, 1 * 1);
						}
					}
				}
			}
			else
			{
				// In the shrine menu, the camera moves only in look-at mode. Otherwise it stays
				// where it is.
				if (smoothLookat)
				{
					Quaternion s = Quaternion.LookRotation((currentLookAtTarget.position - transform.position) + godShrinesLookAtOffset, Vector3.up);

					if (!Singleton<SaveFile>.Instance.instantWorldCameraOption)
					{
						transform.position = Vector3.SmoothDamp(transform.position, currentTarget.position + currentOffset, ref velocity, smoothTime);
						transform.rotation = Quaternion.Slerp(transform.rotation, s, 2 * Time.deltaTime);
					}
					else
					{
						transform.position = currentTarget.position + currentOffset;
						transform.rotation = Quaternion.Slerp(transform.rotation, s, 1 * 1);
					}
				}
			}
		}
	}

	public void ViewNewLocation(Transform target, bool forceinstant = false)
	{
		currentTarget = target;

		if (startFromBelowTown)
		{
			// A fixed start point below the town. The flag is cleared so this happens only on the
			// next move after StartFromBelowTown.
			transform.position = new Vector3(-1.2f, 1, -3.6f);
			startFromBelowTown = false;
		}

		if (forceinstant || Singleton<SaveFile>.Instance.instantWorldCameraOption)
		{
			transform.position = currentTarget.position + currentOffset;
		}

		smoothLookat = false;
		// Clears any shrine look-at rotation and turns smooth look-at off, so plain location views
		// always face along the world axes.
		transform.eulerAngles = new Vector3(0, 0, 0);
	}

	public void ViewGodShrine(int shrine)
	{
		currentTarget = Singleton<MenuManager>.Instance.cameraPositionGodShrines;
		currentLookAtTarget = Singleton<MenuManager>.Instance.godShrineLookatTargets[shrine];
		smoothLookat = true;
	}

	public void MoveToInstantly(Transform target)
	{
		transform.position = target.position + currentOffset;
	}

	public void ResetCameraToViewEntireMap()
	{
		currentTarget = startingCameraTarget;
	}

	public void ShakeCamera()
	{
		cameraAnimator.enabled = true;
		cameraAnimator.Play("shake", 0, 0f);
	}

	public void UnShakeCamera()
	{
		cameraAnimator.enabled = false;
		cameraTransform.localPosition = new Vector3(0, 0, 0);
	}

	public void StartFromBelowTown()
	{
		startFromBelowTown = true;
	}
}
