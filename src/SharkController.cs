using UnityEngine;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Controls the movement of the shark.
/// </summary>
public class SharkController : MonoBehaviour
{
    /// <summary>
    /// Determines if game has ended or not
    /// </summary>
    public bool isEnd;
    /// <summary>
    /// The move speed.
    /// </summary>
    public float moveSpeed = 0.1f;
    /// <summary>
    /// The no flip time treshhold.
    /// </summary>
    public float noFlipTimeTreshhold = 0.0001f;

    private Vector3 mousePosition; //mouse position on screen and converted to world-space coordinates
    private Transform thisTransform; //cached transform
    private bool isFlipped; //checks if is flipped
    /// <summary>
    /// Countdown; the facing only updates once it has run out.
    /// </summary>
    private float noFlipTime; //time after the shark flips

    void Awake()
    {
        thisTransform = transform; //cache
    }
	
	void Update()
    {
        if(isEnd) { return; }
        //get the mouse position, switch it to world-space and save it
	    mousePosition = Input.mousePosition;
        // Assumes an orthographic Camera.main; z is cleared below so the shark stays in the 2D
        // plane.
        mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        mousePosition.z = 0.0f;
        
        //move the shark to the destination (mouse position)
        thisTransform.position = Vector2.MoveTowards(thisTransform.position, mousePosition, moveSpeed);

        //shark flip effect
        if (noFlipTime > 0.0f)
        {
            // Skips the facing update until the countdown runs out.
            noFlipTime -= Time.deltaTime;
            return;
        }

        noFlipTime = noFlipTimeTreshhold;

        // Turns the shark toward the cursor; the y scale flip below keeps it upright when it faces
        // left.
        thisTransform.LookAt2D(mousePosition);
        // Resets to the unflipped scale once the shark is exactly level with the cursor.
        if (thisTransform.position.x == mousePosition.x && isFlipped)
        {
            isFlipped = false;
            thisTransform.localScale = new Vector3(-1.0f, 1, 1);
        }
        else if (thisTransform.position.x > mousePosition.x && isFlipped == false)
        {
            isFlipped = true;
            thisTransform.localScale = new Vector3(-1.0f, -1, 1);
        }
        else if(thisTransform.position.x < mousePosition.x && isFlipped)
        {
            isFlipped = false;
            thisTransform.localScale = new Vector3(-1.0f, 1, 1);
        }
    }
}
