using UnityEngine;
using System.Collections.Generic;

public class ParticleRain : MonoBehaviour {

	public List<RainSplash> rainSplashes; // List of rain splash effects

	private ParticleSystem particle; // Particle for rain droplet
	private List<ParticleCollisionEvent> collisionEvents; // List of particle collision events
	private int currentRainSplash; // Current rain splash index into the list

	/* ---------------------------------------------------------------------------------- */

	void Start () {
		particle = GetComponent<ParticleSystem>();
		// The list is kept and reused for every collision, which avoids a new allocation per
		// event.
		collisionEvents = new List<ParticleCollisionEvent>();
	}

	/* ---------------------------------------------------------------------------------- */

	// For each collision create a rain splash effect (cycling through the list of available rain splashes)
	void OnParticleCollision(GameObject other){

		// The returned count, and not collisionEvents.Count, limits how many entries belong to
		// this collision.
		int numCollisionEvents = particle.GetCollisionEvents(other, collisionEvents);

		for (int i = 0; i < numCollisionEvents; i++){

			MakeASplash(collisionEvents[i].intersection);

		}

	}

	// Create a rain splash based on a contact point
	void MakeASplash(Vector3 contactPoint){

		// Splashes are reused in a ring. At a rate above the list size, splashes still playing get
		// moved to new points. The list must not be empty.
		rainSplashes[currentRainSplash].SetSplash(contactPoint);
		currentRainSplash++;

		if (currentRainSplash >= rainSplashes.Count){
			currentRainSplash = 0;
		}

	}
		
	/* ---------------------------------------------------------------------------------- */
}
