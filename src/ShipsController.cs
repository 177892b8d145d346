/*
 * Steers the two paddle ships from touches and advances the tutorial. During play,
 * UpdateTouchLogic binds one finger to each half of the screen and records its height as a
 * fraction of the screen. Update turns those heights into target angles, eases each ship a quarter
 * of the remaining distance per frame and applies the angles. In the shop the targets are fixed at
 * 40 and 130. GetCurving exposes the gap between the two angles.
 */
using UnityEngine;

public class ShipsController : MonoBehaviour {
	
	public static ShipsController i;
	public GameObject containerShipA;
	public GameObject containerShipB;
	private float shipTargetA;
	private float shipTargetB;
	private float shipStateA;
	private float shipStateB;

	private float tutorialStepTimer;

	// touches
	private float fingerPositionA;
	private float fingerPositionB;
	/// <summary>
	/// -1 means no finger is bound to that ship.
	/// </summary>
	private int fingerIdA = -1;
	private int fingerIdB = -1;
			
	void Awake () {
		i = this;
	}

	void Update () {
		
		// shop state override 
		if (GameController.gameState == GameState.shop) {
			shipTargetA = 40;
			shipTargetB = 130;
		}
		
		// playing state
		if (GameController.gameState == GameState.playing) {
			
			UpdateTouchLogic();
			
			// override with touch if available
			if (fingerIdA > -1) {
				// The finger height is scaled by 3 and shifted by -0.1 before easing, so a finger
				// at 0.2 of the screen height passes 0.5; ship B gives the two angle limits in the
				// opposite order.
				shipTargetA = Utils.EasingUtils.easeInOutSine(175,5,(fingerPositionA * 3f)-0.1f,true);
				if (GameController.tutorialActive) {
					if (GameController.tutorialStep == 0) {
						GameController.tutorialStep = 1;
					} else if (GameController.tutorialStep == 1) {
						if (fingerPositionA > 0.25f) {
							GameController.tutorialStep = 2;
						}
					}
				}
			}
			if (fingerIdB > -1) {
				shipTargetB = Utils.EasingUtils.easeInOutSine(5,175,(fingerPositionB * 3f)-0.1f,true);
				if (GameController.tutorialActive) {
					if (GameController.tutorialStep == 2) {
						GameController.tutorialStep = 3;
					} else if (GameController.tutorialStep == 3) {
						if (fingerPositionB > 0.25f) {
							GameController.tutorialStep = 4;
						}
					}
				}
			}

			if (GameController.tutorialActive) {

				// Steps 4 and 5 each advance after more than 10 seconds of play; step 6 ends the
				// tutorial and saves "tutorialdone" once the score reaches 20.
				if(GameController.tutorialStep == 4) {
					tutorialStepTimer += Time.deltaTime;
					if(tutorialStepTimer > 10f){
						tutorialStepTimer = 0f;
						GameController.tutorialStep = 5;
					}
				}
				else if(GameController.tutorialStep == 5) {
					tutorialStepTimer += Time.deltaTime;
					if(tutorialStepTimer > 10f){
						GameController.i.targets.containerPickups.SetActive(true);
						GameController.tutorialStep = 6;
					}
				}
				else if(GameController.tutorialStep == 6) {
					if(GameController.i.currentScore > 19){
						GameController.tutorialActive = false;
						GameController.tutorialStep = 99;
						PlayerPrefs.SetInt("tutorialdone", 1);
					}
				}

			}

		}
		
		// Each frame closes a quarter of the gap: moving from 0 toward 40, the angle goes 10,
		// 17.5, 23.1 and so on.
		shipStateA -= (shipStateA-shipTargetA)/4f;
		shipStateB -= (shipStateB-shipTargetB)/4f;
		
		containerShipA.transform.localEulerAngles = new Vector3(0,0,(shipStateA));
		containerShipB.transform.localEulerAngles = new Vector3(0,0,(shipStateB));
		
	}
	
	public float GetCurving () {
		// Absolute difference of the two angles; at the shop targets of 40 and 130 it settles at
		// 90.
		float curving = shipStateA-shipStateB;
		if(curving < 0){
			curving *= -1;
		}
		return curving;
	}

	private void UpdateTouchLogic () {

		// A bound finger is followed by its fingerId until it disappears. An unbound ship takes
		// any touch on its half whose id the other ship does not already hold, so a touch exactly
		// on the midline cannot drive both ships.
		if (fingerIdA > -1) {

			bool found = false;

			for (int i = 0; i < Input.touchCount; i++) {

				if (fingerIdA == Input.GetTouch (i).fingerId) {

					fingerPositionA = Input.GetTouch (i).position.y / Screen.height;
					found = true;

				}

			}

			if (!found) {
				fingerIdA = -1;
			}

		} else {

			for (int i = 0; i < Input.touchCount; i++) {

				if (Input.GetTouch (i).position.x <= Screen.width / 2) {

					int fingerId = Input.GetTouch (i).fingerId;

					if (fingerIdB != fingerId) {
						fingerIdA = fingerId;
					}

				}

			}

		}

		if (fingerIdB > -1) {

			bool found = false;

			for (int i = 0; i < Input.touchCount; i++) {

				if (fingerIdB == Input.GetTouch (i).fingerId) {

					fingerPositionB = Input.GetTouch (i).position.y / Screen.height;
					found = true;

				}

			}

			if (!found) {
				fingerIdB = -1;
			}

		} else {

			for (int i = 0; i < Input.touchCount; i++) {

				if (Input.GetTouch (i).position.x >= Screen.width / 2) {

					int fingerId = Input.GetTouch (i).fingerId;

					if (fingerIdA != fingerId) {
						fingerIdB = fingerId;
					}

				}

			}

		}

	}

	public void ForceReleaseTouches () {
		fingerIdA = -1;
		fingerIdB = -1;
	}

}
