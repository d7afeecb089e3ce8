/*
 * Runs an enemy ninja's behaviour as a state machine evaluated every physics step. It drives a
 * separate movement script through its left/right button flags, its speed and its animator. A
 * trigger collider records whether the player is inside the sight zone. FixedUpdate then casts a
 * ray toward the player singleton and, on a clear sighting, starts a chase (state 2), which swaps
 * with standing-and-shooting (state 1) around a distance of 4 units. Each Transitioned flag makes
 * a state's entry actions run once, until another branch clears it. State 3 is never set in this
 * class; once it is set, the enemy waits and ResetTheState is scheduled to return it to patrolling
 * (state 0).
 */
using UnityEngine;

public class NinjaEnemySight : MonoBehaviour
{
    private Vector3 raycastDir;
    public GameObject TheNinja;
    private NinjaEnemyMovementScript TheNinjaScript;
    private int LayerNumber;
    /// <summary>
    /// Bitmask with only the Player layer's bit set, so the raycast ignores every other layer; for
    /// example, layer 8 gives 1 &lt;&lt; 8 = 256.
    /// </summary>
    private int TheLayerMask;
    private bool IsInSight;

    /// <summary>
    /// Set on a valid sighting and cleared when the player leaves the trigger; ResetTheState will
    /// not return to patrol while it is true.
    /// </summary>
    [HideInInspector] public bool HasSeen = false;
    [HideInInspector] public bool TransitionedToPatrolling = false;
    [HideInInspector] public bool TransitionedToShoot = false;
    [HideInInspector] public bool TransitionedToShootWhileRunning = false;
    [HideInInspector] public bool TransitionedToAttackAwaiting = false;

    [HideInInspector] public float DefaultSpeed;
    [HideInInspector] public float DesiredFollowSpeed;
    public float AttackAwaitingTime;

    /// <summary>
    /// 0 = patrol, 1 = shoot standing still, 2 = shoot while running, 3 = stationary wait.
    /// </summary>
    [HideInInspector] public int CurrentEnemyState = 0;

    bool IsAttacking = false;

    void Awake()
    {
        LayerNumber = LayerMask.NameToLayer("Player");
        TheLayerMask = 1 << LayerNumber;
        // TheNinja must be assigned before Awake runs. The base speed is read once here, so the
        // follow speed is fixed at 1.5 times it; a Speed of 4 gives 6.
        TheNinjaScript = TheNinja.GetComponent<NinjaEnemyMovementScript>();
        DefaultSpeed = TheNinjaScript.Speed;
        DesiredFollowSpeed = TheNinjaScript.Speed * 1.5f;
        CurrentEnemyState = 0;
    }
    /// <summary>
    /// Runs on every physics step while the player overlaps the trigger, keeping the sight flag
    /// raised.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            IsInSight = true;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            IsInSight = false;
            HasSeen = false;
        }
    }

    /// <summary>
    /// Also clears the opposite bound flag on the movement script, since the enemy is now heading
    /// away from that bound.
    /// </summary>
    void MoveRight()
    {
        TheNinjaScript.Btn_Left_bool = false;
        TheNinjaScript.Btn_Right_bool = true;
        TheNinjaScript.isAtLeftEnemyBound = false;
    }
    void MoveLeft()
    {
        TheNinjaScript.Btn_Left_bool = true;
        TheNinjaScript.Btn_Right_bool = false;
        TheNinjaScript.isAtRightEnemyBound = false;
    }
    void StopMoving()
    {
        TheNinjaScript.Btn_Left_bool = false;
        TheNinjaScript.Btn_Right_bool = false;
    }

    void FixedUpdate()
    {
        if (IsInSight)
        {
            Debug.Log("In Sight");

            raycastDir = NinjaMovementScript.Instance.transform.position - transform.position;
            // The ray is 50 units long, aimed from this object toward the player's current
            // position.
            if (Physics2D.Raycast(transform.position, raycastDir, 50, TheLayerMask).transform.CompareTag("Player"))
            {
                // A sighting counts only while the enemy sits at neither patrol bound and the
                // player is not invisible.
                if (!(TheNinjaScript.isAtRightEnemyBound) && !(TheNinjaScript.isAtLeftEnemyBound) && !(NinjaMovementScript.Instance.isInvisible))
                {
                    HasSeen = true;
                    // Starts the chase once; in states 1 and 2 the branches below switch between them.
                    if (CurrentEnemyState != 1 && CurrentEnemyState != 2)
                    {
                        CurrentEnemyState = 2;
                        TransitionedToShootWhileRunning = false;
                    }
                }
            }
        }

        // Patrol entry restores the running animation and the base speed but leaves the current
        // move direction unchanged.
        if (CurrentEnemyState == 0 && !TransitionedToPatrolling)
        {
            ResetAnimTriggers();
            TheNinjaScript.AnimatorController.SetTrigger("Running");
            TheNinjaScript.AnimatorController.speed = 1;
            TheNinjaScript.Speed = DefaultSpeed;
            TransitionedToPatrolling = true;
        }

        else if (CurrentEnemyState == 2 && !TransitionedToShootWhileRunning)
        {
            ResetAnimTriggers();
            TheNinjaScript.AnimatorController.SetTrigger("ShootWhileRunning");
            // When both x positions are equal, neither branch runs and the previous direction is
            // kept.
            if (NinjaMovementScript.Instance.transform.position.x > TheNinjaScript.transform.position.x)
            {
                MoveRight();
            }
            else if (NinjaMovementScript.Instance.transform.position.x < TheNinjaScript.transform.position.x)
            {
                MoveLeft();
            }
            TheNinjaScript.AnimatorController.speed = 1.5f;
            TheNinjaScript.Speed = DesiredFollowSpeed;
            TransitionedToShootWhileRunning = true;
        }

        else if (CurrentEnemyState == 2 && TransitionedToShootWhileRunning)
        {
            if (NinjaMovementScript.Instance.transform.position.x > TheNinjaScript.transform.position.x)
            {
                MoveRight();
            }
            else if (NinjaMovementScript.Instance.transform.position.x < TheNinjaScript.transform.position.x)
            {
                MoveLeft();
            }
            // The switches use strict < 4 here and > 4 in state 1, so at exactly 4 units the enemy
            // stays in its current state. For example, 3.5 units moves it to state 1.
            if (Vector3.Distance(TheNinjaScript.transform.position, NinjaMovementScript.Instance.transform.position) < 4)
            {
                CurrentEnemyState = 1;
                TransitionedToShoot = false;
            }
        }

        else if (CurrentEnemyState == 1 && !TransitionedToShoot)
        {
            ResetAnimTriggers();
            TheNinjaScript.AnimatorController.SetTrigger("Shoot");
            // The enemy halts but keeps the follow speed, so it chases at full pace once state 2
            // resumes.
            StopMoving();
            TheNinjaScript.AnimatorController.speed = 1.5f;
            TheNinjaScript.Speed = DesiredFollowSpeed;
            TransitionedToShoot = true;
        }

        else if (CurrentEnemyState == 1 && TransitionedToShoot)
        {
            if (Vector3.Distance(TheNinjaScript.transform.position, NinjaMovementScript.Instance.transform.position) > 4)
            {
                CurrentEnemyState = 2;
                TransitionedToShootWhileRunning = false;
            }
        }

        else if (CurrentEnemyState == 3 && !TransitionedToAttackAwaiting)
        {
            Debug.Log("I have been Called!");
            ResetAnimTriggers();
            TheNinjaScript.AnimatorController.SetTrigger("Stationary");
            StopMoving();
            TheNinjaScript.AnimatorController.speed = 1;
            TheNinjaScript.Speed = DefaultSpeed;
            TransitionedToAttackAwaiting = true;
            // Called by name after 5 seconds; renaming ResetTheState would silently break this
            // call.
            Invoke("ResetTheState", 5.0f);
        }

        else if (CurrentEnemyState == 3 && TransitionedToAttackAwaiting)
        {
            // While waiting, if the player is on the inner side of the bound the enemy occupies,
            // it runs toward them. The state stays 3. MoveRight clears the left bound flag, so
            // this branch fires once unless the movement script raises that flag again.
            if ((NinjaMovementScript.Instance.transform.position.x > TheNinjaScript.transform.position.x) && TheNinjaScript.isAtLeftEnemyBound)
            {
                MoveRight();
                ResetAnimTriggers();
                TheNinjaScript.AnimatorController.SetTrigger("ShootWhileRunning");
                TheNinjaScript.AnimatorController.speed = 1.5f;
                TheNinjaScript.Speed = DesiredFollowSpeed;
                TransitionedToShootWhileRunning = true;
            }
            else if ((NinjaMovementScript.Instance.transform.position.x < TheNinjaScript.transform.position.x) && TheNinjaScript.isAtRightEnemyBound)
            {
                MoveLeft();
                ResetAnimTriggers();
                TheNinjaScript.AnimatorController.SetTrigger("ShootWhileRunning");
                TheNinjaScript.AnimatorController.speed = 1.5f;
                TheNinjaScript.Speed = DesiredFollowSpeed;
                TransitionedToShootWhileRunning = true;
            }
        }
    }

    /// <summary>
    /// Acts only if the enemy is still waiting and hasn't seen the player. Clearing every
    /// transition flag lets patrol entry run again on the next step. The enemy is pointed away from
    /// whichever bound it sits at.
    /// </summary>
    void ResetTheState()
    {
        if ((CurrentEnemyState == 3) && TransitionedToAttackAwaiting && !HasSeen)
        {
            TransitionedToPatrolling = false;
            TransitionedToShoot = false;
            TransitionedToShootWhileRunning = false;
            TransitionedToAttackAwaiting = false;
            if (TheNinjaScript.isAtLeftEnemyBound)
            {
                MoveRight();
            }
            else if (TheNinjaScript.isAtRightEnemyBound)
            {
                MoveLeft();
            }
            CurrentEnemyState = 0;
        }
    }

    /// <summary>
    /// Clears all four triggers before a new one is set, so a trigger left from an earlier state
    /// cannot fire after the switch.
    /// </summary>
    void ResetAnimTriggers()
    {
        TheNinjaScript.AnimatorController.ResetTrigger("ShootWhileRunning");
        TheNinjaScript.AnimatorController.ResetTrigger("Shoot");
        TheNinjaScript.AnimatorController.ResetTrigger("Running");
        TheNinjaScript.AnimatorController.ResetTrigger("Stationary");
    }
}
