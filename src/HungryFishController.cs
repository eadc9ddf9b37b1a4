/*
 * Steers the hungry fish toward the mouse each frame while canMove is set. It turns the fish to
 * face the cursor and flips its y scale when the cursor is to its left.
 */
using UnityEngine;

public class HungryFishController : MonoBehaviour
{
    public float moveSpeed = 0.1f;
    public bool canMove = true;
    private Vector3 mousePosition;
    private Transform thisTransform;
    private bool isFlipped;

    private void Awake()
    {
        thisTransform = transform;
    }

    void Update()
    {
        if (!canMove) return;
        mousePosition = Input.mousePosition;
        mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        mousePosition.z = 0;
        thisTransform.LookAt2D(mousePosition);
        // MoveTowards moves the fish at most moveSpeed world units per frame, so its speed depends
        // on the frame rate.
        thisTransform.position = Vector2.MoveTowards(thisTransform.position, mousePosition, moveSpeed);

        // isFlipped keeps the scale from being rewritten every frame.
        if(thisTransform.position.x == mousePosition.x && isFlipped)
        {
            isFlipped = false;
            thisTransform.localScale = new Vector3(1, 1, 1);
        }
        else if (thisTransform.position.x > mousePosition.x && !isFlipped)
        {         
            isFlipped = true;
            thisTransform.localScale = new Vector3(1, -1, 1);
        }
        else if (thisTransform.position.x < mousePosition.x && isFlipped)
        {            
            isFlipped = false;
            thisTransform.localScale = new Vector3(1, 1, 1);
        }
    }
}
