/*
 * Moves a spawned fish across the screen with a DOTween tween and destroys it when the tween ends;
 * ChangeRotation mirrors it horizontally.
 */
using UnityEngine;
using DG.Tweening;

public class FishController : MonoBehaviour {

    public float moveSpeed = 5;
    private Transform thisTransform;

    private void Awake()
    {
        thisTransform = transform;
    }

    public void StartMoving(int direction)
    {
        // moveSpeed is used as the tween's duration in seconds, toward x = 11 or x = -11.
        thisTransform.DOMoveX(direction * 11, moveSpeed).SetEase(Ease.InOutQuad).OnComplete(() => { Destroy(gameObject); });
    }

    public void ChangeRotation()
    {
        thisTransform.localScale = new Vector3(-1 * thisTransform.localScale.x, thisTransform.localScale.y, thisTransform.localScale.z);
    }
}
