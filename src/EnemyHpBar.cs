/*
 * Shows a fraction by setting the fill's x scale, keeping its y.
 */
using UnityEngine;

public class EnemyHpBar : MonoBehaviour
{
    public Transform Fill;

    public void UpdateProgress(float progress)
    {
        Fill.localScale = new Vector3(progress, Fill.localScale.y);
    }
}
