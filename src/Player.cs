using UnityEngine;

/// <summary>
/// On the root "_Player" of every weapon prefab (GameSniper.switchWeapon makes a new one per
/// weapon and sends it initPlay). It fires the gun in hand while the fire button is held, reloads,
/// throws grenades from the grenade slot (gun 22), sights, hides, jumps, walks with the joystick
/// and takes the enemies' damage. The static flags are the HUD's inputs and the match state.
/// Expected children: "PlayerController" holding the camera (tag MainCamera) and the gun model
/// with GunAnim and its Animation.
/// </summary>
public class Player : MonoBehaviour
{
	public static bool bGameOver;

	public static bool bPressedFireBtn;

	public static bool bPressedJumpBtn;

	public static bool bPressedReloadBtn;

	public static bool bPressedSightBtn;

	public static bool bSight;

	public static float lifeValue = 100f;

	/// <summary>
	/// Current walking speed; 0 while standing.
	/// </summary>
	public static float moveSpeed;

	public bool bSquat;

	public GameObject gunObject;

	/// <summary>
	/// Walking speed at full stick.
	/// </summary>
	public float speed = 4f;

	public float jumpSpeed = 5f;

	public float gravity = 15f;

	/// <summary>
	/// How far the camera holder goes down while hiding.
	/// </summary>
	public float squatDrop = 0.6f;

	public float normalFov = 60f;

	public float shootRange = 1000f;

	public float grenadeRange = 40f;

	public float grenadeRadius = 6f;

	private GunAnim gunAnim;

	private GameSniper gameSniper;

	private Joystick joystick;

	private CharacterController controller;

	private Camera cam;

	private Transform cameraHolder;

	private float holderStandY;

	private bool bInit;

	private bool bCanShoot = true;

	private bool bReloading;

	private float lastShotTime = -100f;

	private bool bJumping;

	private float verticalSpeed;

	private float groundY;

	void Start()
	{
		Init();
	}

	private void Init()
	{
		if (bInit)
		{
			return;
		}
		bInit = true;
		controller = GetComponent<CharacterController>();
		cam = GetComponentInChildren<Camera>();
		cameraHolder = FindChild(transform, "PlayerController");
		if (!cameraHolder && cam)
		{
			cameraHolder = cam.transform;
		}
		if (cameraHolder)
		{
			holderStandY = cameraHolder.localPosition.y;
		}
		if (!gunAnim)
		{
			gunAnim = GetComponentInChildren<GunAnim>();
			if (gunAnim)
			{
				gunObject = gunAnim.gameObject;
			}
		}
	}

	private static Transform FindChild(Transform parent, string childName)
	{
		foreach (Transform child in parent)
		{
			if (child.name == childName)
			{
				return child;
			}
			Transform found = FindChild(child, childName);
			if (found)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Sent by GameSniper.switchWeapon to the new weapon: take the gun out.
	/// </summary>
	public void initPlay()
	{
		Init();
		gunAnim = GetComponentInChildren<GunAnim>();
		gunObject = gunAnim ? gunAnim.gameObject : null;
		bSight = false;
		bSquat = false;
		bReloading = false;
		SetFov();
		if (gunAnim)
		{
			// The gun cannot fire until the draw ends (GunAnim then sends setShoot(true)).
			bCanShoot = false;
			gunAnim.draw();
		}
	}

	/// <summary>
	/// Sent up by GunAnim when its draw or reload animation ends. A finished reload fills the clip
	/// from one of the spare clips.
	/// </summary>
	public void setShoot(bool b)
	{
		bCanShoot = b;
		if (!b || !bReloading)
		{
			return;
		}
		bReloading = false;
		int gun = GameData.curSelectedGun;
		if (GameData.gunsBulletsClip[gun] > 0)
		{
			GameData.gunBullets[gun] = GameData.gunsBulletsPerClip[gun];
			GameData.saveGunBulletsClip(gun, GameData.gunsBulletsClip[gun] - 1);
		}
		Messenger.Broadcast("updatePlayData");
	}

	void Update()
	{
		if (GameData.gameState != GameState.GAMEPLAY || bGameOver)
		{
			moveSpeed = 0f;
			return;
		}
		Init();

		if (bPressedSightBtn)
		{
			bPressedSightBtn = false;
			bSight = !bSight;
			SetFov();
		}

		if (bPressedReloadBtn)
		{
			bPressedReloadBtn = false;
			StartReload();
		}

		if (bPressedFireBtn)
		{
			if (GameData.curSelectedGun == GameData.GrenadeSlot)
			{
				ThrowGrenade();
			}
			else
			{
				Fire();
			}
		}

		if (bPressedJumpBtn)
		{
			bPressedJumpBtn = false;
			if (!bJumping)
			{
				bJumping = true;
				verticalSpeed = jumpSpeed;
				groundY = transform.position.y;
			}
		}

		Move();
	}

	private Camera ViewCamera()
	{
		return cam ? cam : Camera.main;
	}

	private void SetFov()
	{
		Camera c = ViewCamera();
		if (c)
		{
			c.fov = bSight ? GameData.fov : normalFov;
		}
	}

	private void Move()
	{
		if (!joystick)
		{
			joystick = FindObjectOfType(typeof(Joystick)) as Joystick;
		}
		Vector2 stick = joystick ? joystick.position : Vector2.zero;
		float amount = Mathf.Min(stick.magnitude, 1f);
		moveSpeed = amount * speed;

		Vector3 motion = Vector3.zero;
		if (moveSpeed > 0f)
		{
			// Up on the stick walks the way the player faces, sideways strafes.
			Vector3 dir = transform.TransformDirection(new Vector3(stick.x, 0f, stick.y));
			dir.y = 0f;
			motion = dir.normalized * moveSpeed * Time.deltaTime;
		}
		if (bJumping)
		{
			motion.y = verticalSpeed * Time.deltaTime;
			verticalSpeed -= gravity * Time.deltaTime;
			if (transform.position.y + motion.y <= groundY)
			{
				motion.y = groundY - transform.position.y;
				bJumping = false;
			}
		}
		if (motion == Vector3.zero)
		{
			return;
		}
		if (controller)
		{
			controller.Move(motion);
			if (bJumping && controller.isGrounded && verticalSpeed < 0f)
			{
				bJumping = false;
			}
		}
		else
		{
			transform.position += motion;
		}
	}

	private void Fire()
	{
		if (!bCanShoot || bReloading)
		{
			return;
		}
		if (Time.time - lastShotTime < GameData.FRATES[GameData.curSelectedGun])
		{
			return;
		}
		lastShotTime = Time.time;
		int gun = GameData.curSelectedGun;

		if (GameData.gunBullets[gun] <= 0)
		{
			if (gunAnim)
			{
				gunAnim.shootEmpty();
			}
			StartReload();
			return;
		}

		GameData.gunBullets[gun]--;
		GameData.shootCount++;
		if (gunAnim)
		{
			gunAnim.shoot1();
		}

		RaycastHit hit;
		if (Aim(out hit))
		{
			GameObject target = hit.collider.gameObject;
			Medical medical = FindInParents<Medical>(target.transform);
			if (medical)
			{
				medical.SendMessage("ApplyDamage", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				int enemy = EnemyState(target.transform);
				if (enemy == 1)
				{
					GameData.shoothited++;
					target.SendMessageUpwards("ApplyDamage", target.name == "head", SendMessageOptions.DontRequireReceiver);
				}
				FindGameSniper();
				if (gameSniper)
				{
					if (enemy != 0)
					{
						gameSniper.PlayBloodOutEffect(hit.point);
					}
					else
					{
						gameSniper.PlayHitWallEffect(hit.point);
					}
				}
			}
		}
		Messenger.Broadcast("updatePlayData");
	}

	private void StartReload()
	{
		int gun = GameData.curSelectedGun;
		if (gun == GameData.GrenadeSlot || bReloading)
		{
			return;
		}
		if (GameData.gunsBulletsClip[gun] <= 0 || GameData.gunBullets[gun] >= GameData.gunsBulletsPerClip[gun])
		{
			return;
		}
		bReloading = true;
		bCanShoot = false;
		if (gunAnim)
		{
			gunAnim.reload();
		}
		else
		{
			setShoot(true);
		}
	}

	private void ThrowGrenade()
	{
		int tier = GameData.curSelectedProps[(int)PropsClassify.Grenade];
		if (tier < 0 || GameData.GrenadeCP[0, tier] <= 0)
		{
			return;
		}
		// One grenade per cool-down; PlayLineFire shows the cool-down from gStartCoolTime.
		if (Time.time - PlayLineFire.gStartCoolTime <= PlayLineFire.gCoolTime)
		{
			return;
		}
		PlayLineFire.gStartCoolTime = Time.time;
		GameData.shootCount++;
		if (gunAnim)
		{
			gunAnim.shoot1();
		}

		Camera c = ViewCamera();
		Transform from = c ? c.transform : transform;
		RaycastHit hit;
		Vector3 point;
		if (Aim(out hit) && hit.distance <= grenadeRange)
		{
			point = hit.point;
		}
		else
		{
			point = from.position + from.forward * grenadeRange;
		}

		// Every living enemy whose root is within the radius (measured on the ground) is hit once.
		bool any = false;
		string[] tags = { ZombieModeManager.ZombieTag, "Gangsters" };
		foreach (string tag in tags)
		{
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag(tag))
			{
				Vector3 a = enemy.transform.position;
				Vector3 b = point;
				a.y = b.y = 0f;
				if (Vector3.Distance(a, b) <= grenadeRadius)
				{
					any = true;
					enemy.SendMessageUpwards("ApplyDamage", false, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		if (any)
		{
			GameData.shoothited++;
		}
		FindGameSniper();
		if (gameSniper)
		{
			gameSniper.PlayHitWallEffect(point);
		}

		GameData.savePropCount((int)PropsClassify.Grenade, tier, GameData.GrenadeCP[0, tier] - 1, true);
		Messenger.Broadcast("updatePlayData");
	}

	/// <summary>
	/// The ray from the view camera along its forward; colliders of this player are passed through.
	/// </summary>
	private bool Aim(out RaycastHit hit)
	{
		Camera c = ViewCamera();
		Transform from = c ? c.transform : transform;
		Vector3 origin = from.position;
		Vector3 dir = from.forward;
		float range = shootRange;
		for (int i = 0; i < 8; i++)
		{
			if (!Physics.Raycast(origin, dir, out hit, range, Physics.DefaultRaycastLayers))
			{
				return false;
			}
			if (!hit.collider.transform.IsChildOf(transform))
			{
				return true;
			}
			float step = hit.distance + 0.01f;
			origin += dir * step;
			range -= step;
			if (range <= 0f)
			{
				break;
			}
		}
		hit = new RaycastHit();
		return false;
	}

	private void FindGameSniper()
	{
		if (!gameSniper)
		{
			gameSniper = FindObjectOfType(typeof(GameSniper)) as GameSniper;
		}
	}

	/// <summary>
	/// 1 for a living enemy (tag ZombieModeManager.ZombieTag or "Gangsters" on it or a parent),
	/// 2 for a body, 0 for anything else.
	/// </summary>
	private static int EnemyState(Transform t)
	{
		for (; t; t = t.parent)
		{
			string tag = t.gameObject.tag;
			if (tag == ZombieModeManager.ZombieTag || tag == "Gangsters")
			{
				return 1;
			}
			if (tag == ZombieModeManager.ZombieDeathTag || tag == "GangstersDeath")
			{
				return 2;
			}
		}
		return 0;
	}

	private static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c)
			{
				return c;
			}
		}
		return null;
	}

	/// <summary>
	/// Crouch behind cover: the camera holder goes down.
	/// </summary>
	public void DoHide()
	{
		Init();
		bSquat = true;
		SetHolderHeight(holderStandY - squatDrop);
	}

	/// <summary>
	/// Stand up again.
	/// </summary>
	public void DoNoHide()
	{
		Init();
		bSquat = false;
		SetHolderHeight(holderStandY);
	}

	private void SetHolderHeight(float y)
	{
		if (!cameraHolder)
		{
			return;
		}
		Vector3 p = cameraHolder.localPosition;
		p.y = y;
		cameraHolder.localPosition = p;
	}

	/// <summary>
	/// Sent by the enemies with their attack force.
	/// </summary>
	public void ApplyDamage(float damage)
	{
		if (bGameOver)
		{
			return;
		}
		// The store's defence formula.
		lifeValue -= damage / (0.0005f * GameData.defensePower + 1f);
		FindGameSniper();
		Camera c = ViewCamera();
		if (gameSniper && c)
		{
			gameSniper.PlayPlayerBloodOutEffect(c.transform.position + c.transform.forward * 0.5f);
		}
		if (lifeValue <= 0f)
		{
			lifeValue = 0f;
			bGameOver = true;
			GameOverC.bWin = false;
			Messenger.Broadcast("updatePlayData");
			Messenger.Broadcast("showGameOver");
			return;
		}
		Messenger.Broadcast("updatePlayData");
	}
}
