/*
 * Awake sets Instance; SpawnEnemy spawns the enemy template in the given slot from the pool.
 */
using PathologicalGames;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager Instance;
    public GameObject EnemyHpBar;
    public SpawnPool EnemySpawner;
    public Transform[] Enemies;

    private void Awake()
    {
        Instance = this;
    }

    public Transform SpawnEnemy(int index)
    {
        return EnemySpawner.Spawn(Enemies[index]);
    }
}
