using UnityEngine;

using DG.Tweening;

/// <summary>
/// Small fish controller.
/// </summary>
public class LittleFishController : MonoBehaviour
{
    /// <summary>
    /// The move speed.
    /// </summary>
    public float moveSpeed = 5.0f;

    private Transform thisTransform; //cached transform

    void Awake()
    {
        thisTransform = transform; //cache
    }

    /// <summary>
    /// Starts the moving.
    /// </summary>
    public void StartMoving(int direction)
    {
        // Moves to x = ±11 over moveSpeed seconds, which is a duration rather than a speed, then
        // destroys the fish.
        thisTransform.DOMoveX(direction * 11f, moveSpeed).SetEase(Ease.Linear).OnComplete(() => Destroy(gameObject)); //destroy object when move is complete
    }

    /// <summary>
    /// Flips the fish horizontally.
    /// </summary>
    public void ChangeRotation()
    {
        // Mirrors around the current scale, so calling it twice restores the original facing.
        thisTransform.localScale = new Vector3(-1.0f * thisTransform.localScale.x, thisTransform.localScale.y, thisTransform.localScale.z);
    }
}
