/*
 * Moves the player through a CharacterController from the input axes and drives the walk
 * animation. It opens locks it bumps into by spending a matching key.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public float speed = 1f;

    CharacterController controller;
    Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<CharacterController>();
        animator = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Both axes are negated, so pushing right moves toward negative world x and pushing up
        // toward negative z.
        var movement = new Vector3(-Input.GetAxis("Horizontal"), 0f, -Input.GetAxis("Vertical"));
        var magnitude = movement.magnitude;
        // The player only turns while moving, so it keeps facing its last direction when input
        // stops.
        if (!Mathf.Approximately(magnitude, 0f))
        {
            animator.SetBool("walking", true);
            animator.SetFloat("speed", magnitude);
            transform.rotation = Quaternion.LookRotation(movement, Vector3.up);
        }
        else
        {
            animator.SetBool("walking", false);
        }

        // SimpleMove applies gravity and treats its argument as units per second, so it is not
        // scaled by deltaTime here.
        controller.SimpleMove(movement * speed);
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Bumping a lock with no matching key leaves it in place and plays nothing.
        var lockComponent = hit.collider.GetComponent<Lock>();
        if (lockComponent != null) {
            if (GameManager.Instance.UseKey(lockComponent.keyToOpen))
            {
                AudioManager.Instance.Play(lockComponent.openSound, lockComponent.transform.position);

                Destroy(lockComponent.gameObject);
            }
        }
    }
}
