/*
 * Pooled effect that flies from a screen position to DestinationTransform; the caller sets uiRoot
 * and DestinationTransform before Activate, which fills the TweenPosition endpoints and faces the
 * path, and TweenFinished resets the three tweens and despawns.
 */
using UnityEngine;

public class CrystalSpellEffect : MonoBehaviour 
{
    TweenPosition tweenPosition;
    TweenAlpha tweenAlpha;
    TweenScale tweenScale;

    public Transform DestinationTransform;
	public UIRoot uiRoot;

    private void Awake()
    {
        tweenPosition = GetComponent<TweenPosition>();
        tweenAlpha = GetComponent<TweenAlpha>();
        tweenScale = GetComponent<TweenScale>();
    }

    public void Activate(Vector3 screenPos)
    {
        Vector3 guiPos = ScreenToGuiPos(screenPos);

        // Placing the object at the destination and reading localPosition converts that world
        // position into this object's parent space.
        transform.position = DestinationTransform.position;
		
		Vector3 goal = transform.localPosition;
		
        tweenPosition.from = new Vector3(guiPos.x, guiPos.y, 0);
        tweenPosition.to = new Vector3(goal.x, goal.y, 0);

        transform.localPosition = guiPos;
		
		float dx = goal.x - guiPos.x;
		float dy = goal.y - guiPos.y;
		// Heading in degrees; subtracting 90 aims the local up axis at the goal, e.g. a path
		// straight right gives 0, so a −90 rotation.
		float angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle - 90));

    }

    private Vector3 ScreenToGuiPos(Vector3 screenPos)
    {
        // Pixels times pixelSizeAdjustment gives UI-root units; z keeps the current depth.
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
