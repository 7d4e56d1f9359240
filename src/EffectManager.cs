/*
 * Holds the effect templates and the pool that spawns them; SpawnAppearEffectEnemy spawns the
 * template in the type's slot and moves it to the point.
 */
using PathologicalGames;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;
    public SpawnPool Spawner;
    public Transform EDieEffect1;
    public Transform EDieEffect2;
    public Transform EDieEffect3;
    public Transform BDieEffect;
    public Transform[] AppearEffects;

    private void Awake()
    {
        Instance = this;
    }

    public void SpawnAppearEffectEnemy(EnemyType type, Vector3 point)
    {
        Spawner.Spawn(AppearEffects[(int)type]).position = point;
    }
}
