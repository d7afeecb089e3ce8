using UnityEngine;

/*
 * This component allows the ninja (the player) to collide with the shuriken attack (spawned by the enemy) and 
 * takes corresponding damage from the shurikan.
 */ 

[RequireComponent(typeof(Rigidbody2D))]
public class NinjaShuriken : MonoBehaviour {

    float speed;
    Rigidbody2D TheRigidBody;
    [HideInInspector]
    public Vector2 direction;
    [HideInInspector]
    public float ShurikenDamagePower;
    [HideInInspector]
    public bool Throw;



    void Awake ()
    {
        speed = 30f;

        TheRigidBody = GetComponent <Rigidbody2D> ();
        // The five-second lifetime counts from spawn, not from when Throw is set.
        Invoke ("DestroyIt", 5f);
    }

    void FixedUpdate ()
    {
        if (Throw)
        {
            // Velocity is reapplied every physics step, so a longer direction vector gives a
            // faster shuriken.
            TheRigidBody.velocity = direction * speed;
            // With a 0.02 s step this rotates about -20 degrees per step.
            transform.Rotate (new Vector3 (0, 0, 100f) * Mathf.Sin (Time.deltaTime) * -10f);
        }
    }

    void OnTriggerEnter2D (Collider2D other)
    {
        if (other.CompareTag ("Player"))
        {
            // The shuriken is not destroyed on hit.
            NinjaMovementScript.Instance.TakeDamageInAmount(ShurikenDamagePower); 
        }
    }

    // Destroy this object after given time in seconds
    public void DestroyIt ()
    {
        Destroy (transform.gameObject);
    }
}
