/*
 * Drives a swinging aim arc between two ships. Update moves movingTime back and forth between 0
 * and 1 at a rate scaled by game speed. It eases the Y angle across -80 to 80 and eases the Z
 * angle between the ships' current Z rotations. The dots created in Awake sit along the same curve
 * at evenly spaced fractions and form a preview line, which ShowDots and HideDots fade in and out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BulletController : MonoBehaviour {

	public static BulletController i;

	[HideInInspector]
	public bool dotsShown = true;

	public GameObject containerAnchorZ;
	public GameObject containerAnchorY;
	public GameObject containerObject;

	public GameObject gravitationalCubePrefab;
	public GameObject containerDotPrefab;
	public int numberOfDots;

	List<DotController> dotControllers = new List<DotController>();

	bool movingToShipA;
	float movingTime;

	void Awake(){
		i = this;

		containerAnchorY.transform.localEulerAngles = new Vector3(0f, 85f, 0f);

		// Inside this loop the counter hides the static field i.
		for (int i=0; i<numberOfDots; i++){
			dotControllers.Add(Instantiate(containerDotPrefab, transform).GetComponent<DotController>());
		}
		// After the copies are made, the prefab object itself is deactivated.
		containerDotPrefab.SetActive(false);
	}

	void Update(){
		if (GameController.gameState == GameState.playing || GameController.gameState == GameState.shop){
			if (movingToShipA){
				// At gameSpeed 5 one sweep takes one second, and at 2.5 it takes two. movingTime
				// can pass 1, or drop below 0, by one frame's step before the direction flips.
				movingTime += Time.deltaTime * (GameController.i.gameSpeed / 5f);
				if (movingTime >= 1f){
					movingToShipA = false;
				}
			} else {
				movingTime -= Time.deltaTime * (GameController.i.gameSpeed / 5f);
				if (movingTime <= 0f){
					movingToShipA = true;
				}
			}

			float rotA = ShipsController.i.containerShipA.transform.localEulerAngles.z;
			float rotB = ShipsController.i.containerShipB.transform.localEulerAngles.z;

			// Euler Z comes back in the range 0 to 360. Mapping values above 180 to negatives, for
			// example 350 to -10, keeps the easing between the ships from going the long way
			// round.
			if (rotA > 180){
				rotA -= 360;
			}
			if (rotB > 180){
				rotB -= 360;
			}

			containerAnchorY.transform.localEulerAngles = new Vector3(0f, Utils.EasingUtils.easeInOutSine(-80, 80, movingTime, false));
			containerAnchorZ.transform.localEulerAngles = new Vector3(0f, 0f, Utils.EasingUtils.easeInOutSine(rotB, rotA, movingTime, false));

			for (int i=0; i<numberOfDots; i++){
				// Dot i sits at fraction i/numberOfDots. With 10 dots they cover 0 to 0.9, so no
				// dot sits exactly at ship A's end.
				float percentage = (float)i/numberOfDots;
				dotControllers[i].SetRotation(Utils.EasingUtils.easeInOutSine(-80, 80, percentage, false), Utils.EasingUtils.easeInOutSine(rotB, rotA, percentage, false));
			}
		}
	}

	public void ShowDots(float duration){
		// With the help line off, a request to show the dots hides them at once instead.
		if (!GameController.i.useHelpLine){
			HideDots(0f);
			return;
		}
		dotsShown = true;
		for (int i=0; i<numberOfDots; i++){
			dotControllers[i].Show(duration);
		}
	}

	public void HideDots(float duration){
		dotsShown = false;
		for (int i=0; i<numberOfDots; i++){
			dotControllers[i].Hide(duration);
		}
	}

	public void OnImpact(){
		AudioSource audioSourceImpact = AudioController.Play("impact");
		audioSourceImpact.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
	}

	public Vector3 GetForwardDirection(){
		// Toward ship A the direction is the container's -right axis, and toward ship B it is
		// +right.
		return movingToShipA ? -containerObject.transform.right : containerObject.transform.right;
	}
}
