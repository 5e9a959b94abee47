using Raft;
using UnityEngine;

/// <summary>
/// an item in the world: hit it to break it, select it to pick it up
/// </summary>
public class Drop : MonoBehaviour, IDamageable, ISelectable
{
    [SerializeField] private int m_hitPoints = 3;
    [SerializeField] private FloatingDamageText m_damageTextPrefab;

    public void takeDamage(int damage)
    {
        m_hitPoints -= damage;
        if (m_damageTextPrefab != null)
        {
            var damageText = Instantiate(m_damageTextPrefab);
            damageText.transform.position = transform.position;
            damageText.SetText(damage.ToString());
            damageText.gameObject.SetActive(true);
        }

        if (m_hitPoints <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void Select()
    {
        Debug.Log("Picked up " + name);
        Destroy(gameObject);
    }
}
