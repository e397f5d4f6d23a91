using UnityEngine;

public class Spin : MonoBehaviour {

    private Transform t;
    public float RotationSpeed;

    void Start() {
        t = transform;
    }

    // Update is called once per frame
    void Update () {
        // RotationSpeed is in degrees per second, converted to radians, about -Z.
        t.RotateAroundLocal(Vector3.back, Mathf.Deg2Rad * RotationSpeed * Time.deltaTime);
    }
}
