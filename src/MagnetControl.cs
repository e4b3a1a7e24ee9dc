/*
 * Falling pickup built on FruitControl. Caught by the basket, it adds a point, turns the basket
 * magnet on for 5 s through GameManager and spawns a score particle. Reaching the ground, it costs
 * one heart.
 */
using UnityEngine;

public class MagnetControl : FruitControl
{

    // Use this for initialization
    void Awake()
    {
        // Unity calls these messages on this class, so each one forwards explicitly to
        // FruitControl's version.
        base.Awake();
    }
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Triggers are ignored until finishedMoving is true.
        if (other.gameObject.tag == "Basket" && finishedMoving == true)
        {
            GameManager.Instance.AddScore();
            GameManager.Instance.TurnOnBasketMagnet();
            Instantiate(Resources.Load("Particle/ScoreParticle"), other.transform.position + new Vector3(0, 0, 10), Quaternion.identity);
            Destroy(gameObject);
        }
        else if (other.gameObject.tag == "Ground" && finishedMoving == true)
        {
            Destroy(gameObject);
            GameManager.Instance.ReduceHeart(1);
        }
    }
}
