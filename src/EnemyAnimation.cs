/*
 * Caches the MeshRenderer on the same object when Awake runs.
 */
using UnityEngine;

public class EnemyAnimation : MonoBehaviour
{
    [HideInInspector]
    public MeshRenderer Render;

    public virtual void Awake()
    {
        Render = GetComponent<MeshRenderer>();
    }
}
