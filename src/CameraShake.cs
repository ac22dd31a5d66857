/*
 * Stores the camera's starting local position and start time when the component starts; Update
 * does no per-frame work.
 */
using UnityEngine;
public class CameraShake : MonoBehaviour {
private float shootingAimLoss;
private float yOffset;
private float xOffset;
private float xOffsetSpeed;
private float yOffsetSpeed;
	private float offseting = 2;
    private Vector3 initcamera;
    private float shadeTime;
    private bool bTurnDown;
    void Start() {
        // Local position, so the stored rest point is relative to the parent.
        initcamera = transform.localPosition;
        shadeTime = Time.time;
    }
    void Update() {
    }
}
