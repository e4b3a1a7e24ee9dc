/*
 * Drives a falling fruit. Each Playing frame it moves down by the change in a quadratic fall
 * curve. After it touches the basket magnet, it instead steps toward the magnet by the same
 * distance, split between x and y. MoveToRelativePositionY places the fruit, retrying every 0.1 s
 * until Start has set finishedLoading, and triggers only count after that placement. Touching the
 * basket adds score and spawns a particle, while touching the ground removes a heart. A child
 * named Trail is shown 0.1 s after Awake.
 */
using UnityEngine;

public class FruitControl : MonoBehaviour {

	protected Transform fTransform;

	protected float accumTime;
	protected float targetX;
	protected float targetY;
	protected bool finishedLoading;
	protected bool finishedMoving;
	protected bool beingMagneted;
	protected Transform basketMagnet;
	protected Transform trail;
	protected bool isTrailActive;

	private Camera uiCamera;
	private Camera worldCamera;
	private AudioListener audioListener;

	// Use this for initialization
	protected void Awake () {

		fTransform = transform;
		uiCamera = GameObject.Find("UIRoot/Camera").GetComponent<Camera>();
		worldCamera = GameObject.Find("Camera").GetComponent<Camera>();

		trail = fTransform.FindChild("Trail");

		if (trail != null) {
			trail.gameObject.SetActive(false);
			Invoke("TurnOnTrail",0.1f);
		}

	}

	void TurnOnTrail() {
		if (trail != null) {
			isTrailActive = true;
			trail.gameObject.SetActive(true);
		}

	}
	
	protected void Start () {
		finishedLoading = true;
	}


	// Update is called once per frame
	protected void Update () {
		if (! finishedLoading
		    || GameManager.Instance.gameMode != GameManager.GameMode.Playing
		    ) return;

		if (beingMagneted) {

			float currY = getYPosition(accumTime);
			accumTime += Time.deltaTime;
			// With fFallingSpeed 1 and a 0.1 s frame starting at t 0, fallStep is -0.441 - (-0.4)
			// = -0.041.
			float fallStep = getYPosition(accumTime) - currY;

			float deltaX = (basketMagnet.position.x - fTransform.position.x);
			float deltaY = (basketMagnet.position.y - fTransform.position.y);
			// This is the share of the step given to x: deltaX 3 and deltaY -1 give 0.75, so x
			// takes 75% and y takes 25%.
			float ratio = Mathf.Abs(deltaX) / (Mathf.Abs(deltaX) + Mathf.Abs(deltaY));


			// fallStep is negative while falling, so negating the sign moves the fruit toward the
			// magnet.
			fTransform.Translate(new Vector3(-(deltaX/Mathf.Abs(deltaX)) * (fallStep* ratio),-(deltaY/Mathf.Abs(deltaY)) * (fallStep*(1-ratio))
			                                 , 0));
		}
		else {
			float currY = getYPosition(accumTime);
			
			accumTime += Time.deltaTime;
			
			float nextY = getYPosition(accumTime);
			
			fTransform.Translate(new Vector3(0 , nextY - currY , 0));
		}
	}

	float getYPosition(float t) {
        return -0.1f * (t + 2) * (t + 2) * GameManager.Instance.fFallingSpeed;
	}

	
	public void MoveToRelativePositionY(float xPos, float yPos) {
		targetX = xPos;
		targetY = yPos;
		
		MoveToRelativePositionYHelper();

	}

	void MoveToRelativePositionYHelper() {
		if (finishedLoading) {
			
			// Translating by the offset puts the fruit exactly at the target world position, and
			// depth 2 is set only once it is placed.
			fTransform.Translate(new Vector3(targetX - fTransform.position.x, targetY - fTransform.position.y, 0));
			GetComponent<UISprite>().depth = 2;
			finishedMoving = true;
		} else {
			Invoke("MoveToRelativePositionYHelper",0.1f);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {

		if (other.tag == "Basket" && finishedMoving) {
			GameManager.Instance.AddScore();

			Instantiate(Resources.Load("Particle/ScoreParticle"), other.transform.position + new Vector3(0,0,10), Quaternion.identity);

			Destroy(gameObject);
		}
		else if (other.tag == "Ground" && finishedMoving) {

			Destroy(gameObject);
			GameManager.Instance.ReduceHeart(1);
		}
		else if (other.tag == "BasketMagnet" && finishedMoving) {

			beingMagneted = true;

			basketMagnet = other.transform;

			// Resetting to t 0 makes the magnet pull start at the slow beginning of the fall
			// curve.
			accumTime = 0;
		}
	}
}
