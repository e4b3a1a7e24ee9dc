using UnityEngine;

public class DeadTime : MonoBehaviour {
    public float timer;
	// Use this for initialization
	void Start () {
		
		// Destroys the object timer seconds after Start.
		Invoke("DestroyObject",timer );
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void DestroyObject(){

		Destroy(gameObject);
	}
}
