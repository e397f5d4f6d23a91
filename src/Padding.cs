/*
 * Every UpdateRate frames, moves this object horizontally to the left or right edge of the
 * combined NGUI widget bounds under RootForBounds, keeping its own y and z.
 */
using UnityEngine;

public class Padding : MonoBehaviour {
    
    public Transform RootForBounds;
    public PaddingDirection Direction;
    public int UpdateRate = 10;

    private long frameCounter;

    public enum PaddingDirection
    {
        Left,
        Right
    }

    void Update () {
        frameCounter++;
        // UpdateRate must be at least 1, since the counter is divided by it. With 10, the bounds
        // are measured on frames 10, 20, 30 and so on.
        if (frameCounter % UpdateRate != 0) {
            return;
        }
        
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(RootForBounds);
        if (Direction == PaddingDirection.Right) {
            transform.position = new Vector3(bounds.center.x + bounds.extents.x,
                                       transform.position.y,
                                       transform.position.z);
        } else if (Direction == PaddingDirection.Left) {
            transform.position = new Vector3(bounds.center.x - bounds.extents.x,
                                             transform.position.y,
                                             transform.position.z);
        }
    }

}
