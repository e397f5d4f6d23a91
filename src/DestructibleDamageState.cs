/*
 * Shows this object only while health is above MinHealth and at most MaxHealth. For example, with
 * a range of 0 to 50, health 50 shows it and health 0 hides it.
 */
using UnityEngine;

public class DestructibleDamageState : MonoBehaviour 
{
    public float MinHealth;
    public float MaxHealth;

    public void UpdateState(float health)
    {
        bool active = health > MinHealth && health <= MaxHealth;
        gameObject.SetActive(active);
    }
}
