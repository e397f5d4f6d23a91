/*
 * Moves one pooled effect from a screen point to the countdown display. Activate sets the ends of
 * its position tween and turns it to face along the path; TweenFinished resets the tweens and
 * returns the object to the pool.
 */
using UnityEngine;

public class TimeSpellEffect : MonoBehaviour
{
    TweenPosition tweenPosition;
    TweenAlpha tweenAlpha;
    TweenScale tweenScale;
    public Transform TMinusTransform;
    public UIRoot uiRoot;

    void Awake()
    {
        tweenPosition = GetComponent<TweenPosition>();
        tweenAlpha = GetComponent<TweenAlpha>();
        tweenScale = GetComponent<TweenScale>();
    }
        
    public void Activate(Vector3 screenPos)
    {
        Vector3 guiPos = ScreenToGuiPos(screenPos);
        // Placing the object on TMinusTransform and then reading localPosition converts the target
        // into the parent's local space.
        transform.position = TMinusTransform.position;
        Vector3 toPos = transform.localPosition;
        Vector3 fromPos = guiPos;
        tweenPosition.from = new Vector3(fromPos.x, fromPos.y, 0);
        tweenPosition.to = new Vector3(toPos.x, toPos.y, 0);
        transform.localPosition = fromPos;
        float deltaX = toPos.x - fromPos.x;
        float deltaY = toPos.y - fromPos.y;
        float angleDeg = Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg;
        // Atan2 measures from the x axis, so subtracting 90 turns the local up axis toward the
        // target; a target straight above gives 0.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angleDeg-90));

    }

    Vector3 ScreenToGuiPos(Vector3 screenPos)
    {
        // Multiplies by pixelSizeAdjustment to turn screen pixels into UI units.
        return new Vector3(screenPos.x, screenPos.y, transform.position.z) * uiRoot.pixelSizeAdjustment;
    }

    public void TweenFinished()
    {
		tweenPosition.Reset();
		tweenAlpha.Reset();
		tweenScale.Reset();
		PoolManager.Despawn(gameObject);
    }

}
