using UnityEngine;

public class PlanetObjectController : MonoBehaviour {

	private Rigidbody rigidbody;
	private Transform containerPlanet;
	private Vector3 explosionDirection;
	void Awake () {
		rigidbody = GetComponent<Rigidbody> ();
		transform.SetParent (PlanetController.i.transform);
	}

	void Start () {
		containerPlanet = PlanetController.i.transform;
		explosionDirection = BulletController.i.GetForwardDirection ();
		// Launched along the meteoroid's direction, then pulled back toward the planet each physics
		// step, so debris falls back in.
		rigidbody.AddForce (explosionDirection * 200);
	}

	void FixedUpdate () {
		rigidbody.AddForce ((containerPlanet.position - transform.position).normalized * 10);
	}

	void OnDrawGizmos () {
		Gizmos.DrawRay (transform.position, explosionDirection);
	}

}
