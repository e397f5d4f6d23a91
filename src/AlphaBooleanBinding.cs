/*
 * Maps a bound boolean to an alpha value: Awake caches every UIWidget on this object and its
 * children, and each new value writes On or Off to all of them through CurrentAlpha.
 */
using EZData;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("NGUI/NData/Alpha Boolean Binding")]
public class AlphaBooleanBinding : NguiBooleanBinding
{
    private float _alpha;
    private UIWidget[] widgets;

    /// <summary>
    /// The setter pushes the value to every cached widget, so it needs Awake to have filled widgets
    /// first.
    /// </summary>
    public float CurrentAlpha
    {
        set
        {
            foreach (UIWidget widget in widgets)
                widget.alpha = value;
            _alpha = value;
        }
        get
        {
            return _alpha;
        }
    }

    public float On;
    public float Off;

    public override void Awake()
    {
        base.Awake();

        widgets = GetComponentsInChildren<UIWidget>();
    }

    protected override void ApplyNewValue(bool newValue)
    {
        if (newValue)
            CurrentAlpha = On;
        else
            CurrentAlpha = Off;
    }
}
