/*
 * Walks a CharacterController back and forth along its local forward axis, jumps after touching a
 * bomb and pushes the rigidbody of any bullet it runs into. Collision callbacks flip Direction or
 * set JumpNow, and the next grounded Update reads them to rebuild its velocity. Gravity is applied
 * every frame.
 */
using UnityEngine;

public class Avatar : MonoBehaviour
{
    public int Frames;

    public float speed = 6.0f;
    public float jumpSpeed = 128.0f;
    public float gravity = 20.0f;
    Vector3 moveDirection = Vector3.zero;
    public int Direction = 1;
    private int JumpNow = 0;

    public float pushPower = 10000f;
    public float weight = 6.0f;

    void Update()
    {
        Frames++;

        CharacterController controller = GetComponent<CharacterController>();
        if (controller.isGrounded)
        {

            moveDirection = new Vector3(0, 0, Direction * 1);
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;
            // A bomb's jump request is only consumed while grounded, so a request made in the air
            // waits until landing.
            if (JumpNow == 1)
            {
                Debug.Log("Jump now");
                moveDirection.y = jumpSpeed;
                JumpNow = 0;
            }
        }
        // Because moveDirection is rebuilt only on the ground, this subtraction builds up downward
        // speed for the whole time the controller is airborne.
        moveDirection.y -= gravity * Time.deltaTime;
        controller.Move(moveDirection * Time.deltaTime);
    }


    void OnCollisionEnter(Collision collision)
    {
        Direction = Direction * -1;

        if (Direction == 1)
        {
            // The avatar snaps to x 20 when now heading +1 and to x 21 when heading -1, keeping y
            // and z.
            transform.position = new Vector3(20, transform.position.y, transform.position.z);
        }
        if (Direction == -1)
        {
            transform.position = new Vector3(21, transform.position.y, transform.position.z);
        }

        Debug.Log("Crash");
    }



    void OnCollisionStay(Collision collisionInfo)
    {
        Debug.Log("Stay");
        foreach (ContactPoint contact in collisionInfo.contacts)
        {
            Debug.DrawRay(contact.point, contact.normal * 10, Color.white);
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.collider.tag == "Platform")
        {
            Debug.Log("Crash2 " + hit.collider.name + " " + hit.collider.tag);
            // Same reversal and x snap as OnCollisionEnter, but only for objects tagged Platform.
            Direction = Direction * -1;

            if (Direction == 1)
            {
                transform.position = new Vector3(20, transform.position.y, transform.position.z);
            }
            if (Direction == -1)
            {
                transform.position = new Vector3(21, transform.position.y, transform.position.z);
            }
        }

        if (hit.collider.tag == "Bomb")
        {
            Debug.Log("Jump");
            JumpNow = 1;
        }

        if (hit.collider.tag == "Bullet")
        {

            // The push goes along world z in the walking direction, not through the avatar's
            // rotation, scaled by pushPower; for example Direction -1 and 10000 give (0, 0,
            // -10000).
            Vector3 pushDir = new Vector3(0, 0, Direction * 1) * pushPower;



            Debug.Log("Push " + hit.controller.velocity.ToString() + " pwr: " + this.pushPower + " force=" + pushDir);

            // Bullet colliders need an attached rigidbody for this call.
            hit.collider.attachedRigidbody.AddForceAtPosition(pushDir, hit.collider.transform.position);
        }
    }

}
