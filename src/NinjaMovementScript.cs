using UnityEngine;

/*
 * The ninja (the player), whom the enemy sees unless invisible and whose health shurikens take.
 */

public class NinjaMovementScript : MonoBehaviour
{
    public static NinjaMovementScript Instance;
    public bool isInvisible;
    public float Health = 100f;

    void Awake()
    {
        Instance = this;
    }

    public void TakeDamageInAmount(float amount)
    {
        Health -= amount;
    }
}
