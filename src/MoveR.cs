/*
 * Turns player input into movement and aiming. A mouse press in the editor, or a touch that begins
 * on a device, moves the joystick to the press point, but only in the lower-left zone set by
 * `xLeftJoyStick` and `yBtn`; while sighting, the strip left of `xBJ` is excluded. Right-side
 * drags rotate the player controller and set the arm flags that ArmR.UpdateArm reads. The zone
 * limits are scaled in Start from an 800×480 layout.
 */
using UnityEngine;

public class MoveR : MonoBehaviour {
	public Joystick leftJoystick;
	Player playerRManager;
	float preDragTime = 0;
	float xSS;
	float xS;
	Vector3 rotateVec3;
	public GUITexture joyStickBg;
	public GUITexture joyStick;

	float xLeftJoyStick = 280;
	float xBJ = 65;
	float yBtn = 350;
	ArmR arm;
	// Use this for initialization
	void Start ()
	{ 
		arm = GameObject.FindGameObjectWithTag ("Games").GetComponent<ArmR> ();
				
		xLeftJoyStick *= AdjustGui.xScale;
		// Converts drag pixels to reference-width units: on a 1600-pixel-wide screen `xSS` is 0.5.
		xSS = xS = 800.0f / Screen.width;

		xBJ *= AdjustGui.xScale;
		// On a screen 960 pixels high, `yBtn` becomes 700.
		yBtn *= Screen.height/480.0f;
	}
   void Update() {				
      // The crosshair is driven from here, before the presses below may return; ArmR.Update does
      // nothing.
      arm.UpdateArm ();
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			if(Input.GetMouseButtonDown(0)) {
				Vector2 p = Input.mousePosition;

				// The Player component is looked up lazily on the first press and then cached.
				if (!playerRManager) {
					playerRManager = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();
				}
				
				if (playerRManager && Player.bSight) {
					if (p.x < xBJ) {
						return;
					}
				}

				if (p.x > xLeftJoyStick) {
					return;
				}
				
				if (p.y > yBtn) {
					return;
				}	
				
				Rect r = joyStickBg.pixelInset;
				// Centres the rect on the press point, so the background and the knob both sit
				// under the finger.
				r.x = p.x - r.width * 0.5f;
				r.y = p.y - r.height * 0.5f;
				joyStickBg.pixelInset = r;
				
				 r = joyStick.pixelInset;
				r.x = p.x - r.width * 0.5f;
				r.y = p.y - r.height * 0.5f;
				joyStick.pixelInset = r;
				
				leftJoystick.JoystickAdjust ()
					;
				
			}
		} else {
			for(int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(touch.phase == TouchPhase.Began) {
					
					if (!playerRManager) {
						playerRManager = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();
					}
										
					if (playerRManager && Player.bSight) {
						
						if (touch.position.x < xBJ) {
							// Skips only this touch; the rest are still checked.
							continue;
						}						
					}
												
					// If several touches begin in the zone in one frame, the last one by index
					// decides the joystick's position.
					if (touch.position.x <= xLeftJoyStick) {
						if( touch.position.y <= yBtn) {
							Rect r = joyStickBg.pixelInset;
							Vector2 p = Input.GetTouch(i).position;
							r.x = p.x - r.width * 0.5f;
							r.y = p.y - r.height * 0.5f;
							joyStickBg.pixelInset = r;
							
							 r = joyStick.pixelInset;
							r.x = p.x - r.width * 0.5f;
							r.y = p.y - r.height * 0.5f;
							joyStick.pixelInset = r;
							
							leftJoystick.JoystickAdjust ();
						}
					}					

				}					
			}
		}
	 	
	}
	// FingerGesture Callback
	public void FingerGestures_OnFingerMove(DragGesture gesture) {
		
		if (!GameSniper.playerController || GameData.gameState != GameState.GAMEPLAY) {
			return;
		}
		
		// Drags whose position is inside the joystick strip are left to the joystick.
		if (gesture.Position.x <= xLeftJoyStick) {
			return;
		}

		// When the drag ends, ArmR.UpdateArm is allowed to close the arms again; while it lasts,
		// each callback spreads them.
		if (gesture.State == GestureRecognitionState.Ended) {
			arm.bSmall = true;
			arm.bMove = false;
		} else {				
			arm.EnlargeArms ();
			arm.bMove = true;
			arm.bSmall = false;
		}
		float time = gesture.ElapsedTime - preDragTime;		
		preDragTime = gesture.ElapsedTime;
		
			float deltaY = gesture.DeltaMove.y * 1.0f;
			float deltaX = gesture.DeltaMove.x * 1.0f;
			// Degrees per pixel scale with field of view: at width 800, fov 60 and sensitivity 1,
			// xS is about 1.0; at fov 30 it is about 0.5, so a zoomed view turns slower.
			xS = xSS * Camera.mainCamera.fov * 0.0167f * GameData.sensitivityValue;

		float xAngleRotation = -deltaY * xS;
		float yAngleRotation = deltaX * xS;
		
		GameSniper.playerController.transform.Rotate (xAngleRotation, 0, 0);
		
		Transform t = GameSniper.playerController.transform;
		// Roll is zeroed after the pitch and before the yaw, so the local-axis rotations do not
		// build up a sideways tilt.
		rotateVec3 = t.eulerAngles;
		rotateVec3.z = 0;
		t.eulerAngles = rotateVec3;
		
		GameSniper.playerController.transform.Rotate (0, yAngleRotation, 0);
		
	}
	
	public void OnFingerDown (FingerDownEvent ee) {
	}
}
