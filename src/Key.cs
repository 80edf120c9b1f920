/*
 * A pickup: a CharacterController entering its trigger plays the optional sound, adds one key of
 * this type and destroys the pickup.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    /// <summary>
    /// Integer values index GameManager.counters, so this order must match that array.
    /// </summary>
    public enum KeyType
    {
        Sword,
        Key
    }

    public AudioClip pickupSound;
    public KeyType keyType;

    private void OnTriggerEnter(Collider other)
    {
        if (other is CharacterController)
        {
            if (pickupSound != null)
            {
                AudioManager.Instance.Play(pickupSound, transform.position);
            }
            GameManager.Instance.AddKey(keyType);
            Destroy(this.gameObject);
        }
    }
}
