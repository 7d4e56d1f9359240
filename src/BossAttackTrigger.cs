using UnityEngine;

// A hand's hitbox: switched on as a punch lands, it hits the player inside once.
public class BossAttackTrigger : MonoBehaviour
{
    public BossController Boss;
    public int TriggerIndex;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Player>() != null)
        {
            Boss.TriggerEnter(TriggerIndex, other.transform);
            gameObject.SetActive(false);
        }
    }
}
