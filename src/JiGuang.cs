/*
 * Each frame, moves the object along its own forward axis at 20 units per second.
 */
using UnityEngine;
public class JiGuang : MonoBehaviour {
    void Start() {
    }
    void Update() {
        transform.Translate(Vector3.forward * Time.deltaTime * 20);
    }
}
