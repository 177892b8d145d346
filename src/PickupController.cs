/*
 * Places a single pickup at random angles around the planet and detects when the meteoroid reaches
 * it. Each frame Update compares the meteoroid's position with the pickup's. A hit plays the
 * particle effect and rerolls the angles, then notifies GameController, BulletController and the
 * HUD, shakes the camera and checks the curve text, in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupController : MonoBehaviour {

	public GameObject containerAxisZ;
	public GameObject containerAxisY;
	public GameObject containerObject;
	private bool collisionLock;

	private int previousZ;
	private int previousY;

	void Awake () {
		
	}

	private void Reposition () {

		// Each new angle is kept more than a band away from the previous one; for Z, with a
		// previous value of 0 and a band of 40, only -80..-41 and 41..80 remain, which is 80
		// values.
		previousZ = RandomOutOfRange (-80, 80 , previousZ, 40);
		previousY = RandomOutOfRange (-30, 30 , previousY, 15);

		containerAxisZ.transform.localEulerAngles = new Vector3(0f,0f,previousZ);
		containerAxisY.transform.localEulerAngles = new Vector3(0f,previousY,0f);

		Unlock();

	}

	private void Lock () {
		collisionLock = true;
	}

	private void Unlock () {
		collisionLock = false;
	}
	
	private void Update () {

		if (!collisionLock) {
			Vector3 forwardDirection = BulletController.i.GetForwardDirection ();
			Vector3 A = BulletController.i.containerObject.transform.position;
			Vector3 B = containerObject.transform.position;

			// Besides the meteoroid's own position, two points 0.5 and 1 unit behind it along its
			// forward direction are tested, each with a radius of 0.5.
			if (Vector3.Distance (A, B) < 0.5f) {
				OnPickup ();
			} else if (Vector3.Distance (A - forwardDirection * 0.5f, B) < 0.5f) {
				OnPickup ();
				Debug.Log ("Picked up by orgin + 1");
			} else if (Vector3.Distance (A - forwardDirection * 1f, B) < 0.5f) {
				OnPickup ();
				Debug.Log ("Picked up by orgin + 2");
			}

			Debug.DrawLine (A,B);
			Debug.DrawLine (A - forwardDirection * 0.5f, B);
			Debug.DrawLine (A - forwardDirection * 1f, B);
		}

	}

	private void OnPickup () {
		GameController.i.targets.particlePickedup.transform.position = containerObject.transform.position;
		GameController.i.targets.particlePickedup.Play ();
		Lock ();
		Reposition ();

		GameController.i.AddTime ();
		BulletController.i.OnImpact ();
		GameController.i.SpeedUp ();
		GameController.i.currentScore ++;
		GameController.i.newAsteroids ++;
		HudController.i.ScoreHasBeenAdded (GameController.i.currentScore);

		LeanTweenAddons.Shake(Camera.main.gameObject, 0.15f, 0.05f, 5);

		CurveTextElementController.i.CheckAndShow ();
	}

	private int RandomOutOfRange (int min, int max, int avoid, int range) {

		List<int> possibleValues = new List<int> ();

		for(int i = min; i <= max; i++){
			if (i < avoid - range || i > avoid + range) {
				possibleValues.Add (i);
			}
		}

		if (possibleValues.Count > 0) {

			int result = possibleValues [Random.Range (0, possibleValues.Count)];
			Debug.Log ("Random out of range ...\nBetween " + min + " and " + max + ". Avoiding " + (avoid - range) + " to " + (avoid + range) + "... " + result);
			return result;

		}

		// Returns 0 when every value in min..max falls inside the avoided band.
		return 0;
	}

}
