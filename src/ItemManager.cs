/*
 * Awake sets Instance; SpawnHpUp copies the HpUp template under this object, places it, writes the
 * value into its TextMesh, then activates it.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    public static ItemManager Instance;
    public Transform HpUp;

    private void Awake()
    {
        Instance = this;
    }

    public void SpawnHpUp(Vector3 position, int value)
    {
        Transform item = Instantiate(HpUp, transform, true);
        item.position = position;
        item.GetComponent<TextMesh>().text = value.ToString();
        item.gameObject.SetActive(true);
    }
}
