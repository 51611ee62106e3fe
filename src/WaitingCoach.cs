/*
 * Coach moved by the local player in the waiting room. The left navigation axis sets a velocity,
 * which is applied to the Rigidbody2D every frame. The coach tells the server when it starts or
 * stops moving, and sends its local position every frame while moving.
 */
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class WaitingCoach : MonoBehaviour
{
    public float Speed;
    InputHandler Input;
    Vector2 NowVelocity;
    bool Move;

    void Start()
    {
        Input = GameObject.FindGameObjectWithTag("InputHandler").GetComponent<InputHandler>();
        Input.BindAxis(AxisType.LNav, 0, OnAxis);
    }

    void OnAxis(InputValue value)
    {
        // Velocity is the axis vector scaled by Speed, so a released stick gives zero and stops
        // the coach.
        NowVelocity = Speed * value.Get<Vector2>();
    }

    void Update()
    {
        GetComponent<Rigidbody2D>().velocity = NowVelocity;
        bool move = NowVelocity.x != 0 || NowVelocity.y != 0;
        // The move-state packet goes out only when moving switches on or off, not every frame.
        if (move != Move)
        {
            Move = move;
            NetworkHandler.Instance.SendToServer(new WaitingMoveStatePacket()
            {
                IsMove = Move
            });
        }
        GetComponent<Animator>().SetBool("Move", move);

        // A zero x leaves flipX unchanged, so the sprite keeps facing its last direction.
        if (NowVelocity.x < 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        if (NowVelocity.x > 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }

        if (NowVelocity.x != 0 || NowVelocity.y != 0)
        {
            NetworkHandler.Instance.SendToServer(new WaitingMovePacket()
            {
                X = transform.localPosition.x,
                Y = transform.localPosition.y,
            });
        }
    }
}
