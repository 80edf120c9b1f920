/*
 * Data for a blocking object: the key type that opens it and its sound. Player consumes the key
 * and removes it.
 */
using UnityEngine;

public class Lock : MonoBehaviour
{
    public Key.KeyType keyToOpen;
    public AudioClip openSound;
}
