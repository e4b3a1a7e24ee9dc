/*
 * Destroys any object tagged "Fruits" that enters this object's 2D trigger.
 */
using UnityEngine;

public class GroundControl : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.CompareTo("Fruits") == 0)
        {
            Destroy(other.gameObject);
        }

    }
}
