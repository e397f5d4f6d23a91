using EZData;
using UnityEngine;

/// <summary>
/// Spawns the crystal spell effect, which flies from a screen position to the
/// slot of the local player's newest crystal in the crystal table.
/// </summary>
public class CrystalSpellController : Singleton<CrystalSpellController>
{
	public GameObject Effect;
    public UITable CrystalTable;

	private UIRoot uiRoot;

	private void Awake()
	{
		uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    public void Activate(Vector3 screenPos)
    {
        // Crystals counts from one; with zero crystals the index is -1 and the lookup fails.
        int crystalIndex = Singleton<GameManager>.Instance.LocalPlayer.Crystals - 1;

        // Index 0 is the first crystal slot, so the newest crystal is at Crystals - 1.
        Transform dstTransform = CrystalTable.children[crystalIndex];

        GameObject obj = PoolManager.Spawn(Effect);
        // Parenting before setting position and scale puts the effect in this controller's UI
        // space.
        obj.transform.parent = transform;
        obj.transform.position = transform.position;
        obj.transform.localScale = transform.localScale;

       CrystalSpellEffect controller = obj.GetComponent<CrystalSpellEffect>();
        controller.uiRoot = uiRoot;
        controller.DestinationTransform = dstTransform;
        controller.Activate(screenPos);
    }
}
