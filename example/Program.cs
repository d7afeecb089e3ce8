/*
 * Runs the enemy scene from the command line and prints a status line each time it changes.
 * NinjaScene builds every object on a freshly cleared EngineLoop. Each argument sets the ninja's x
 * and visibility. The engine then steps 250 times, while the loop calls ThrowShuriken in place of
 * the shoot animations' event.
 */
using UnityEngine;

// Plays the engine's part: holds the ninja at each x given for 5 s (invisible at "<x>i"), printing what changes.
var scene = new NinjaScene();
var animator = scene.Enemy.AnimatorController;
string last = "";
int step = 0;
foreach (string move in args.Length > 0 ? args : "40 40 -5 -5i 3i -30 0 40 40".Split(' '))
{
    scene.Ninja.isInvisible = move.EndsWith('i');
    // Parsed with the invariant culture, so a decimal point reads the same in any locale.
    scene.Ninja.transform.position = new Vector3(float.Parse(move.TrimEnd('i'), System.Globalization.CultureInfo.InvariantCulture), 0);
    // 250 steps of 0.02 s make the 5 s each move is held. The step counter runs on across moves,
    // so throws fall on whole seconds of the run.
    for (int i = 0; i < 250; i++, step++)
    {
        // The shoot animations' event, once a second while one of them is set.
        if (step % 50 == 0 && (animator.GetBool("Shoot") || animator.GetBool("ShootWhileRunning")))
            scene.Enemy.ThrowShuriken();
        EngineLoop.Step();
        // FirstOrDefault names the first of the four triggers that is set, or null, which prints
        // nothing. Time is kept out of the string so that only real changes print.
        string now = $"state {scene.Sight.CurrentEnemyState} {new[] { "Running", "ShootWhileRunning", "Shoot", "Stationary" }.FirstOrDefault(animator.GetBool)}"
            + $" (animator speed {animator.speed}, speed {scene.Enemy.Speed}), ninja health {scene.Ninja.Health}, shurikens {scene.Shurikens.Count()}";
        if (now != last) Console.WriteLine($"{Time.time,6:F2} s: enemy x {scene.Enemy.transform.position.x,6:F2}, {now}");
        last = now;
    }
}

// The scene as the Unity scene would hold it, built in code; the tests use it too.
public class NinjaScene
{
    public readonly NinjaMovementScript Ninja;
    public readonly NinjaEnemyMovementScript Enemy;
    public readonly NinjaEnemySight Sight;

    public NinjaScene()
    {
        // The loop is static, so this drops the objects, pending invokes, contacts and time of any
        // earlier scene.
        EngineLoop.Clear();
        var ninja = Place("Ninja", 40, 0.5f, false);
        ninja.tag = "Player";
        ninja.layer = LayerMask.NameToLayer("Player");
        Ninja = ninja.AddComponent<NinjaMovementScript>();

        var shuriken = Place("Shuriken", 0, 0.25f, true);
        // Inactive, the prefab is never woken, moved or collided; only its active copies from
        // Instantiate fly.
        shuriken.SetActive(false);
        shuriken.AddComponent<Rigidbody2D>();
        shuriken.AddComponent<NinjaShuriken>();

        var enemy = Place("Enemy", 0, 0.5f, false);
        enemy.AddComponent<Rigidbody2D>();
        Enemy = enemy.AddComponent<NinjaEnemyMovementScript>();
        Enemy.AnimatorController = enemy.AddComponent<Animator>();
        Enemy.Speed = 4;
        // At 4 units a second, 0.08 a step, the enemy first overlaps the bound at 10 on step 113,
        // once its centre passes 9 (both radii 0.5).
        Enemy.Btn_Right_bool = true;
        Enemy.ShurikenPrefab = shuriken;
        Enemy.ShurikenDamagePower = 10;

        var sight = Place("Sight", 0, 8, true);
        // Only the offset is stored, so placing the sight at the enemy's x keeps it on the enemy
        // as it moves.
        sight.transform.parent = enemy.transform;
        Sight = sight.AddComponent<NinjaEnemySight>();
        Sight.TheNinja = enemy;
        Enemy.TheSight = Sight;

        Place("LeftEnemyBound", -10, 0.5f, true).tag = "LeftEnemyBound";
        Place("RightEnemyBound", 10, 0.5f, true).tag = "RightEnemyBound";
    }

    public IEnumerable<NinjaShuriken> Shurikens => EngineLoop.objects.Select(o => o.GetComponent<NinjaShuriken>()).Where(s => s != null && s.gameObject.activeSelf);

    static GameObject Place(string name, float x, float radius, bool isTrigger)
    {
        var placed = new GameObject(name);
        placed.transform.position = new Vector3(x, 0);
        var collider = placed.AddComponent<Collider2D>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
        return placed;
    }
}
