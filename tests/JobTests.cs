/*
 * Each test gets a fresh NinjaScene, whose constructor clears the engine loop. The test steps the
 * loop with Run at 0.02 s a step and moves the ninja with Put. It then checks the sight's state,
 * the animator trigger, the enemy's speed and velocity, the ninja's health or the thrown
 * shurikens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The game's jobs in the example's scene; one class, as the loop is static.
public class JobTests
{
    readonly NinjaScene scene = new();
    float EnemyX => scene.Enemy.transform.position.x;
    float VelocityX => scene.Enemy.GetComponent<Rigidbody2D>().velocity.x;

    void Run(int steps) { for (int i = 0; i < steps; i++) EngineLoop.Step(); }

    void Put(float x, bool invisible = false)
    {
        scene.Ninja.transform.position = new Vector3(x, 0);
        scene.Ninja.isInvisible = invisible;
    }

    void AssertState(int state, string animation, float speed)
    {
        Assert.Equal(state, scene.Sight.CurrentEnemyState);
        Assert.True(scene.Enemy.AnimatorController.GetBool(animation));
        Assert.Equal(speed, scene.Enemy.Speed);
    }

    [Fact]
    public void PatrolWaitsFiveSecondsAtABoundThenHeadsAway()
    {
        // 2.4 s gets the enemy to the right bound, first touched on step 113.
        Run(120);
        AssertState(3, "Stationary", 4);
        float atBound = EnemyX;
        Run(240);
        Assert.Equal(atBound, EnemyX);
        // The wait began near step 113, so 360 steps fall under 5 s after it and 370 fall over.
        Run(10);
        AssertState(0, "Running", 4);
        Assert.Equal(-4, VelocityX);
    }

    [Fact]
    public void ChaseStartsOnSightOfAVisibleNinjaOnly()
    {
        Put(6, invisible: true);
        Run(10);
        AssertState(0, "Running", 4);
        // Six units behind the enemy, inside the sight's radius of 8 plus the ninja's 0.5, and now
        // visible.
        Put(EnemyX - 6);
        Run(5);
        AssertState(2, "ShootWhileRunning", 6);
        Assert.Equal(1.5f, scene.Enemy.AnimatorController.speed);
        Assert.Equal(-6, VelocityX);
    }

    [Fact]
    public void StandsAndShootsCloserThanFourUnitsAndChasesFurther()
    {
        Put(6);
        Run(5);
        Put(EnemyX + 3);
        Run(5);
        AssertState(1, "Shoot", 6);
        Assert.Equal(0, VelocityX);
        Put(EnemyX + 5);
        Run(5);
        AssertState(2, "ShootWhileRunning", 6);
    }

    [Fact]
    public void WaitAtABoundEndsForANinjaBeyondTheFarSideOrOutOfSight()
    {
        Run(120);
        // Past the bound at 10, on its far side.
        Put(EnemyX + 3);
        Run(10);
        AssertState(3, "Stationary", 4);
        Put(EnemyX - 5);
        Run(1);
        AssertState(3, "ShootWhileRunning", 6);
        Assert.True(scene.Enemy.Btn_Left_bool);
        Run(5);
        Assert.True(scene.Sight.HasSeen);
        Put(40);
        Run(300);
        AssertState(0, "Running", 4);
    }

    [Fact]
    public void ThrownShurikenFliesAtTheNinjaAndSpinsButAnUnthrownOneStaysStill()
    {
        // One step first, so that Awake has set NinjaMovementScript.Instance, which ThrowShuriken
        // aims at.
        Run(1);
        Put(EnemyX + 20, invisible: true);
        scene.Enemy.ThrowShuriken();
        var shuriken = scene.Shurikens.Single().transform;
        var start = shuriken.position;
        // Made straight from the prefab, without the direction or Throw that ThrowShuriken sets.
        var still = UnityEngine.Object.Instantiate(scene.Enemy.ShurikenPrefab, start, Quaternion.identity).transform;
        Run(1);
        // Aimed along x at a ninja 20 units ahead, it moves 0.6 in one step.
        Assert.Equal(start + new Vector3(30 * Time.deltaTime, 0), shuriken.position);
        Assert.Equal(340, shuriken.eulerAngles.z, 1);
        Assert.Equal(start, still.position);
    }

    [Fact]
    public void ShurikenHitsTheNinjaOnceFliesOnAndIsGoneFiveSecondsAfterItsSpawn()
    {
        Run(1);
        Put(EnemyX + 3, invisible: true);
        scene.Enemy.ThrowShuriken();
        var shuriken = scene.Shurikens.Single().transform;
        Run(1);
        Assert.Equal(100, scene.Ninja.Health);
        // A hit needs centres within 0.75 (0.25 plus 0.5). From 3 away at 0.6 a step, that happens
        // on the fourth step after the throw.
        Run(10);
        Assert.Equal(90, scene.Ninja.Health);
        Assert.True(shuriken.position.x > scene.Ninja.transform.position.x + 1);
        // Still present 249 steps after the throw; the 250th step, at 5 s, removes it.
        Run(238);
        Assert.Single(scene.Shurikens);
        Run(1);
        Assert.Empty(scene.Shurikens);
    }
}
