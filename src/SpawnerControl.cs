/*
 * Moves a spawner left and right while the game is in Playing mode and drops fruit or rare pickups
 * at its position whenever a countdown, refilled from GameManager's spawn delay, runs out. Its
 * direction is re-randomized every half second and forced back inward at the bounds. Spawning does
 * nothing until turnSpawnerOn is called. Certain spawn counts raise the level and switch spawning
 * off again, and only turnSpawnerOn switches it back on.
 */
using UnityEngine;

public class SpawnerControl : MonoBehaviour {
	float direction;
	int spawnCount;
	public float speed;
	public GameObject[] fruitArray;
	public GameObject magnet;
	public GameObject megaStar;
	float spawnDelay;
	bool spawnerSwitch = false;

	// Use this for initialization
	void Start () {
		getDirection();
		spawnCount = 0;
		spawnDelay = GameManager.Instance.GetSpawnDelay();
	}
	
	void Update () {
		if (GameManager.Instance.gameMode != GameManager.GameMode.Playing ) {
			return;
		}

		// The step is re-rolled each frame between half of gSpeed and spawnerSpeed, and it is not
		// scaled by deltaTime.
		transform.Translate(new Vector3(direction * Random.Range(GameManager.Instance.gSpeed/2, GameManager.Instance.spawnerSpeed) * speed, 0));

		spawnDelay -= Time.deltaTime;
		if (spawnDelay <= 0) {
			spawn();
			spawnDelay = GameManager.Instance.GetSpawnDelay();
		}

		// These position checks back up the trigger, turning the spawner back even when it starts
		// or overshoots past a bound.
		if(transform.position.x <= GameObject.Find("LeftBound").transform.position.x) {
			direction = 1;
		}
		
		if(transform.position.x >= GameObject.Find("RightBound").transform.position.x) {
			direction = -1;
		}


	}

	void OnTriggerEnter2D(Collider2D other) {

		if(other.tag.CompareTo("LeftBound") == 0) {
			direction = 1;
		} else if (other.tag.CompareTo("RightBound") == 0) {
			direction = -1;
		}
	}

	void getDirection() {

		// Re-scheduling itself keeps this running every 0.5s, so a bound flip may be overridden
		// within half a second.
		Invoke("getDirection", 0.5f);

		float randomDirection = Random.Range(-1f, 1f);

		if (randomDirection < 0) {
			direction = -1;
		} else {
			direction = 1;
		}

	}

	void spawn() {
		

		if (fruitArray.Length > 0) {

			if(!spawnerSwitch) {
				return;
			}

			// A roll gives 2% magnet, 2% megaStar and 96% fruit. Only fruit counts toward
			// spawnCount.
			float chance = Random.Range(0f,1f);
			if(chance < 0.02f){

				GameObject clone = Instantiate(magnet, transform.position, transform.rotation) as GameObject;
				clone.GetComponent <FruitControl>().MoveToRelativePositionY(transform.position.x, transform.position.y);
			} else if(chance < 0.04f) {

				GameObject clone = Instantiate(megaStar, transform.position, transform.rotation) as GameObject;
				clone.GetComponent <FruitControl>().MoveToRelativePositionY(transform.position.x, transform.position.y);
			} else {
				// With 5 fruits, level 3 always spawns fruitArray[2]. From level 6 on, the fruit
				// is picked at random.
				if(GameManager.Instance.gLevel > fruitArray.Length) {

					GameObject clone = Instantiate(fruitArray[Random.Range(0, fruitArray.Length )], transform.position, transform.rotation) as GameObject;
					clone.GetComponent <FruitControl>().MoveToRelativePositionY(transform.position.x, transform.position.y);
				} else {
					GameObject clone = Instantiate(fruitArray[Mathf.Min(GameManager.Instance.gLevel, fruitArray.Length) -1], transform.position, transform.rotation) as GameObject;
					clone.GetComponent <FruitControl>().MoveToRelativePositionY(transform.position.x, transform.position.y);
				}
				spawnCount++;
				// The gaps between these level-ups grow by ten each time: 40, 50, 60 and so on up
				// to 130.
				if(spawnCount == 40 || spawnCount == 90 || spawnCount == 150 || spawnCount == 220 || spawnCount == 300 || spawnCount == 390 || spawnCount == 490 || spawnCount == 600 || spawnCount == 720 || spawnCount == 850) {
					GameManager.Instance.AddLevel();

					turnSpawnerOff();

				}
			}
	
		}
	}

	public void turnSpawnerOff() {
		spawnerSwitch = false;
	}


	public void turnSpawnerOn() {
		spawnerSwitch = true;
	}
}
