/*
 * Animates four GUI textures in `arms` around their resting positions to make a crosshair open and
 * close. InitArm records those resting positions once at Start. After that, each UpdateArm call
 * eases every arm toward a target offset from its rest: `lSize` when fully spread, `lsSize` when
 * partly spread, or zero at rest. It picks the target from Player's static movement and fire state
 * and from the `bMove`/`bSmall` flags that MoveR's drag handler sets. Arms 0 and 1 move in y in
 * opposite directions, and arms 2 and 3 move in x in opposite directions.
 */
using UnityEngine;

public class ArmR : MonoBehaviour
{
	
	GameObject armObj;
	public Vector3 armVec3;
	public Vector3 armSightVec3;
	
	Vector2 beginFingerPos;
	int beginFingerIndex = -1;
	
	Quaternion lowerBodyDeltaRotation;
	Quaternion lowerBodyDeltaRotation2;
	
	public GUITexture[] arms;
	
	public bool bFirstLarge;
	public bool bSmall;
	public bool bLarge;
	public bool bMove;
	bool bFingerMoveEnable = true;
	float preTime;
	float preTime2;
	float joyStickPressFingerIndex = -1;
	
	public bool bSmall2 = true;
	
	public float lsTime = 8;
	/// <summary>
	/// Both sizes are rescaled in InitArm by screen width over 800; on a 1600-pixel-wide screen
	/// `lSize` becomes 40 and `lsSize` 16.
	/// </summary>
	static public float lSize = 20;
	static public float lsSize = 8;
	
	/// <summary>
	/// Holds the rest y of arms 0 and 1 and the rest x of arms 2 and 3; every target in the resize
	/// methods is an offset from these.
	/// </summary>
	float[] preArmsPos = new float[4];

	void InitArm ()
	{
		if (armObj == null) {
			armObj = GameObject.Find ("Arms");
		}

		if (!armObj.active) {
			armObj.SetActiveRecursively (true);
		}
		
		armVec3.x = 400 * AdjustGui.xScale;
		armVec3.y = 240 * AdjustGui.yScale;
		armVec3.z = 0;
		
		armSightVec3.x = Screen.width * 0.5f;
		armSightVec3.y = Screen.height * 0.5f;
		armSightVec3.z = 0;
		
		
		float armScale = Screen.width / 800.0f;
		lSize = 20 * armScale; 
		lsSize = 8 * armScale;


		// Whatever insets the arms have at Start become their rest positions.
		preArmsPos [0] = arms [0].pixelInset.y;
		preArmsPos [1] = arms [1].pixelInset.y;
		preArmsPos [2] = arms [2].pixelInset.x;
		preArmsPos [3] = arms [3].pixelInset.x;
	}

	public void UpdateArm ()
	{
		// Resetting to 8 every call means the slower rate of 4 set in ShootArms lasts only for the
		// call that set it.
		lsTime = 8;
		if (Player.moveSpeed != 0) {

			EnlargeArms ();

		} else if (Player.bPressedFireBtn) {

			ShootArms ();
		} else {
			
			// Re-arms the one-second timer so the next burst of fire starts with a full spread.
			bFirstLarge = true;

			// While a drag is in progress, MoveR sets `bMove` true and `bSmall` false, so the arms
			// stay spread instead of closing.
			if (!bSmall && bMove) {
               return; 
			} 

			SmallArms ();

		}		
		
	}

	public void ShootArms ()
	{
		if (bFirstLarge) {
			preTime = Time.time;
			bFirstLarge = false;
		}

		// For the first second of holding fire the arms spread fully. After that they pulse on
		// `preTime2`: with `preTime2` at 10.0, time 10.1 pulls toward `lsSize`, 10.3 toward
		// `lSize`, and 10.45 restarts the cycle.
		if (Time.time - preTime <= 1.0f) {
			
			EnlargeArms ();
		} else {
			lsTime = 4;

			float DeltaTime = Time.time - preTime2;

			if (DeltaTime <= 0.2f) {
				SmallArms2 ();
			} else if (DeltaTime <= 0.4f) {
				EnlargeArms ();
			} else {
				preTime2 = Time.time;
			}
		}
	}
	
	public void EnlargeArms ()
	{			
		Rect tempRect = arms [0].pixelInset;		
		// Mathf.Lerp clamps t to [0,1], so each frame closes a fraction of the gap. At 60 fps with
		// `lsTime` 8, t is about 0.133: from y=100 toward a target of 120 the arm reaches about
		// 102.7.
		tempRect.y = Mathf.Lerp (arms [0].pixelInset.y, preArmsPos [0] + lSize, Time.deltaTime * lsTime);
		arms [0].pixelInset = tempRect;
		
		tempRect = arms [1].pixelInset;
		tempRect.y = Mathf.Lerp (arms [1].pixelInset.y, preArmsPos [1] - lSize, Time.deltaTime * lsTime);
		arms [1].pixelInset = tempRect;
		
		tempRect = arms [2].pixelInset;
		tempRect.x = Mathf.Lerp (arms [2].pixelInset.x, preArmsPos [2] - lSize, Time.deltaTime * lsTime);
		arms [2].pixelInset = tempRect;
		
		tempRect = arms [3].pixelInset;
		tempRect.x = Mathf.Lerp (arms [3].pixelInset.x, preArmsPos [3] + lSize, Time.deltaTime * lsTime);
		arms [3].pixelInset = tempRect;
	}
	
	void SmallArms2 ()
	{
		Rect tempRect = arms [0].pixelInset;
		// Same easing as EnlargeArms, but toward the smaller `lsSize` offset; used for the
		// contracted half of the firing pulse.
		tempRect.y = Mathf.Lerp (arms [0].pixelInset.y, preArmsPos [0] + lsSize, Time.deltaTime * lsTime);
		arms [0].pixelInset = tempRect;
		
		tempRect = arms [1].pixelInset;
		tempRect.y = Mathf.Lerp (arms [1].pixelInset.y, preArmsPos [1] - lsSize, Time.deltaTime * lsTime);
		arms [1].pixelInset = tempRect;
		
		tempRect = arms [2].pixelInset;
		tempRect.x = Mathf.Lerp (arms [2].pixelInset.x, preArmsPos [2] - lsSize, Time.deltaTime * lsTime);
		arms [2].pixelInset = tempRect;
		
		tempRect = arms [3].pixelInset;
		tempRect.x = Mathf.Lerp (arms [3].pixelInset.x, preArmsPos [3] + lsSize, Time.deltaTime * lsTime);
		arms [3].pixelInset = tempRect;
	}
	
	public void SmallArms ()
	{
		
		Rect tempRect = arms [0].pixelInset;
		// Targets the exact rest position; the lerp only approaches it, so the arm settles over
		// several frames.
		tempRect.y = Mathf.Lerp (arms [0].pixelInset.y, preArmsPos [0], Time.deltaTime * lsTime);
		arms [0].pixelInset = tempRect;
		
		tempRect = arms [1].pixelInset;
		tempRect.y = Mathf.Lerp (arms [1].pixelInset.y, preArmsPos [1], Time.deltaTime * lsTime);
		arms [1].pixelInset = tempRect;
		
		tempRect = arms [2].pixelInset;
		tempRect.x = Mathf.Lerp (arms [2].pixelInset.x, preArmsPos [2], Time.deltaTime * lsTime);
		arms [2].pixelInset = tempRect;
		
		tempRect = arms [3].pixelInset;
		tempRect.x = Mathf.Lerp (arms [3].pixelInset.x, preArmsPos [3], Time.deltaTime * lsTime);
		arms [3].pixelInset = tempRect;
	}
	
	// Use this for initialization
	void Start () {
		// Must run before any UpdateArm call, because the resize methods read `preArmsPos`.
		InitArm();
	}

	// Update is called once per frame
	void Update () {
		
	}
}
