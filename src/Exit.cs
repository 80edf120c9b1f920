/*
 * Tells GameManager the exit was reached when a CharacterController enters this trigger.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other is CharacterController)
        {
            GameManager.Instance.ReachExit();
        }
    }
}
