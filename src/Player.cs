/*
 * Holds the player's hit points, which TakeDam lowers; Awake sets Instance.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player Instance;
    public float Hp;

    private void Awake()
    {
        Instance = this;
    }

    public void TakeDam(float dam)
    {
        Hp -= dam;
    }
}
