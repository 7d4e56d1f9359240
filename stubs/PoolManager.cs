// Small replacement for PoolManager's SpawnPool: a despawned copy of a prefab is spawned again first.
using UnityEngine;

namespace PathologicalGames;

public class SpawnPool : MonoBehaviour
{
    private readonly Dictionary<Transform, Transform> _prefabOf = new();

    public Transform Spawn(Transform prefab)
    {
        Transform instance = _prefabOf.Keys.FirstOrDefault(t => _prefabOf[t] == prefab && !t.gameObject.activeSelf) ?? Instantiate(prefab, transform, true);
        _prefabOf[instance] = prefab;
        instance.gameObject.SetActive(true);
        return instance;
    }

    public void Despawn(Transform instance) => instance.gameObject.SetActive(false);
    public bool IsSpawned(Transform instance) => _prefabOf.ContainsKey(instance) && instance.gameObject.activeSelf;
}
