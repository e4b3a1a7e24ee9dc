/*
 * Moves the basket horizontally so it follows the pointer's x position while the primary mouse
 * button is held, but only in the Playing, Before or Pause game modes. Screen coordinates are
 * turned into world coordinates through the UI camera. The TweenScale starts disabled.
 * TurnOnMegaStar plays it forward, TurnOffMegaStar plays it in reverse, and isMegaStared keeps
 * repeated calls from restarting either tween.
 */
using UnityEngine;

public class BasketControl : MonoBehaviour {

	private Transform bTransform;
	private float hit;
	private Camera cam;
	private float basketDimensionX;
	private float basketDimensionY;
	private bool isMegaStared;

	void Start () {
		bTransform = transform;
		cam = GameObject.Find("UIRoot/Camera").GetComponent<Camera>();

		TweenScale ts = GetComponent<TweenScale>();
		ts.enabled = false;

		Vector4 v = GetComponent<UISprite>().drawingDimensions;

		basketDimensionX = (v.z - v.x);
		basketDimensionY = (v.w - v.y);

	}
	
	// Update is called once per frame
	void Update () {
		// Dragging also works in the countdown or paused, not only while playing.
		if (GameManager.Instance.GetGameMode() == GameManager.GameMode.Playing
		    || GameManager.Instance.GetGameMode() == GameManager.GameMode.Before
		    || GameManager.Instance.GetGameMode() == GameManager.GameMode.Pause

		    ) {
			if (Input.GetMouseButton(0)) {

				Vector3 mousePos = Input.mousePosition;

				mousePos.z = 0;
				mousePos = cam.ScreenToWorldPoint(mousePos);

				// Translating by the x difference alone puts the basket directly under the pointer
				// and leaves its y and z unchanged.
				bTransform.Translate(new Vector3(mousePos.x - bTransform.position.x,0,0));

			}
		}
	}
	void OnTriggerEnter2D(Collider2D other) {

	}
	

	public void TurnOnMegaStar() {
		if (!isMegaStared) {
			isMegaStared = true;
			TweenScale ts = GetComponent<TweenScale>();
			ts.ResetToBeginning();
			ts.Play ();
		}
	}

	public void TurnOffMegaStar() {
		if (isMegaStared) {
			isMegaStared = false;
			TweenScale ts = GetComponent<TweenScale>();
			ts.PlayReverse();
		}
	}
}
