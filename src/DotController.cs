/*
 * Places one preview dot through two nested rotation anchors and fades its sprite's alpha in or
 * out.
 */
using UnityEngine;

public class DotController : MonoBehaviour {

	public GameObject containerAnchorZ;
	public GameObject containerAnchorY;

	SpriteRenderer spriteRenderer;

	void Awake(){
		// The sprite may sit on a child object, so fades target that child's GameObject.
		spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
	}

	public void SetRotation(float y, float z){
		containerAnchorZ.transform.localEulerAngles = new Vector3(0, 0, z);
		containerAnchorY.transform.localEulerAngles = new Vector3(0f, y);
	}

	public void Hide(float duration){
		LeanTween.cancel(spriteRenderer.gameObject);
		LeanTween.alpha(spriteRenderer.gameObject, 0f, duration);
	}

	public void Show(float duration){
		// Cancelling first lets a new fade replace one that is still running, so the two don't
		// fight.
		LeanTween.cancel(spriteRenderer.gameObject);
		LeanTween.alpha(spriteRenderer.gameObject, 1f, duration);
		transform.localScale = Vector3.one;
	}
}
