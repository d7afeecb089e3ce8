using UnityEngine;

/*
 * The enemy ninja's body: runs by the buttons its NinjaEnemySight presses, stops at the patrol
 * bounds and throws the shuriken.
 */

public class NinjaEnemyMovementScript : MonoBehaviour
{
    public float Speed;
    public Animator AnimatorController;
    public NinjaEnemySight TheSight;
    public GameObject ShurikenPrefab;
    public float ShurikenDamagePower;

    public bool Btn_Left_bool;
    public bool Btn_Right_bool;
    public bool isAtLeftEnemyBound;
    public bool isAtRightEnemyBound;

    Rigidbody2D TheRigidBody;

    void Awake()
    {
        TheRigidBody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        float direction = Btn_Right_bool ? 1 : Btn_Left_bool ? -1 : 0;
        TheRigidBody.velocity = new Vector2(direction * Speed, TheRigidBody.velocity.y);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("LeftEnemyBound"))
        {
            isAtLeftEnemyBound = true;
            WaitAtBound();
        }
        else if (other.CompareTag("RightEnemyBound"))
        {
            isAtRightEnemyBound = true;
            WaitAtBound();
        }
    }

    // Hands the sight state 3 the way it switches state itself; its own code stops and waits.
    void WaitAtBound()
    {
        TheSight.CurrentEnemyState = 3;
        TheSight.TransitionedToAttackAwaiting = false;
    }

    // The event of the shoot animations.
    public void ThrowShuriken()
    {
        GameObject shuriken = Instantiate(ShurikenPrefab, transform.position, Quaternion.identity);
        NinjaShuriken theShuriken = shuriken.GetComponent<NinjaShuriken>();
        theShuriken.direction = ((Vector2)(NinjaMovementScript.Instance.transform.position - transform.position)).normalized;
        theShuriken.ShurikenDamagePower = ShurikenDamagePower;
        theShuriken.Throw = true;
    }
}
