/*
 * Spawns pooled time-spell effects under this object and starts each one moving from a screen
 * position toward TMinusTransform, passing along the UIRoot found in Awake.
 */
using UnityEngine;

public class TimeSpellController : Singleton<TimeSpellController>
{
	
	public GameObject Effect;
    public Transform TMinusTransform;

    UIRoot uiRoot;

    void Awake()
    {
       uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    public void Activate(Vector3 screenPos)
    {
        var effect = PoolManager.Spawn(Effect);
        // Parenting before Activate matters, because the effect reads its local position relative
        // to this transform.
        effect.transform.parent = transform;
        effect.transform.position = transform.position;
        effect.transform.localScale = transform.localScale;
        var timeSpellEffect = effect.GetComponent<TimeSpellEffect>();
        timeSpellEffect.uiRoot = uiRoot;
        timeSpellEffect.TMinusTransform = TMinusTransform;
        timeSpellEffect.Activate(screenPos);
    }

}
