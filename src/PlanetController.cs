/*
 * Spins the planet steadily on one container. In the menu and the shop, horizontal mouse or touch
 * drags add a spin boost to the other container, and that boost decays each frame.
 */
using UnityEngine;

public class PlanetController : MonoBehaviour {

	public static PlanetController i;
	public GameObject containerPlanetY;
	public GameObject containerPlanetX;
	private Vector3 speed = new Vector3(1f,2f,0f);
	private Vector3 boost;
	private Vector3 touchStart;
	private bool touchDown;

	void Awake() {
		i = this;
	}

	// Update is called once per frame
	void Update () {

		containerPlanetX.transform.Rotate (speed * Time.deltaTime);
		if (boost.y > 0.1f || boost.y < -0.1f) {
			containerPlanetY.transform.Rotate (boost * Time.deltaTime);
			// The boost shrinks by a factor of 1.1 each frame and stops being applied once its y
			// is within ±0.1.
			boost /= 1.1f;
		}

		if(GameController.gameState == GameState.menu || GameController.gameState == GameState.shop){
			UpdateSwiping ();
		}

		if (!Input.GetMouseButton (0)) {
			touchDown = false;
		}

	}

	private void UpdateSwiping () {
		if (touchDown) {
			Vector3 touchDif = GetMousePosition () - touchStart;
			touchStart = GetMousePosition ();
			boost += touchDif*200f;
		} else {
			if(Input.GetMouseButton(0)){
				touchDown = true;
				touchStart = GetMousePosition();
			}
		}
	}

	private Vector3 GetMousePosition () {
		// Dragging half the screen width to the right changes this value by -0.5, which adds -100
		// to boost.y.
		return new Vector3(0f,-(Input.mousePosition.x / Screen.width),0f);
	}

}
