using UnityEngine;

/// <summary>
/// On-screen stick: a GUITexture on this GameObject. A touch (or the mouse) that starts on it is
/// followed until it is released; position runs from -1 to 1 on each axis, measured from the
/// centre of the stick's rest place, and is zero while nothing holds it.
/// </summary>
public class Joystick : MonoBehaviour
{
	public Vector2 position;

	private GUITexture gui;

	private Rect restRect;

	private Vector2 restCenter;

	// -1: free, -2: held by the mouse, otherwise the finger id.
	private int holder = -1;

	void Awake()
	{
		gui = GetComponent<GUITexture>();
		JoystickAdjust();
	}

	/// <summary>
	/// Takes the stick's current place as its rest place and centres it there (MoveR moves the
	/// stick under a new press, then calls this).
	/// </summary>
	public void JoystickAdjust()
	{
		position = Vector2.zero;
		if (!gui)
		{
			return;
		}
		restRect = gui.pixelInset;
		restCenter = new Vector2(restRect.x + restRect.width * 0.5f, restRect.y + restRect.height * 0.5f);
	}

	void Update()
	{
		if (!gui)
		{
			return;
		}

		bool held = false;
		Vector2 point = Vector2.zero;

		if (holder != -2)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				// A finger is taken when it is on the stick, also after it began elsewhere: MoveR may
				// move the stick under a new press only after this Update ran.
				if (holder == -1 && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && gui.HitTest(touch.position))
				{
					holder = touch.fingerId;
				}
				if (holder == touch.fingerId)
				{
					if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					{
						held = true;
						point = touch.position;
					}
					break;
				}
			}
		}

		if (holder == -1 && Input.GetMouseButton(0) && gui.HitTest(Input.mousePosition))
		{
			holder = -2;
		}
		if (holder == -2 && Input.GetMouseButton(0))
		{
			held = true;
			point = Input.mousePosition;
		}

		if (!held)
		{
			if (holder != -1)
			{
				Release();
			}
			return;
		}

		// The stick's own width in pixels gives a full deflection.
		float r = restRect.width;
		if (r <= 0f)
		{
			r = 1f;
		}
		Vector2 offset = new Vector2(Mathf.Clamp(point.x - restCenter.x, -r, r), Mathf.Clamp(point.y - restCenter.y, -r, r));
		position = new Vector2(offset.x / r, offset.y / r);

		// The stick follows the finger, at most its width away from its rest place.
		Rect rect = restRect;
		rect.x += offset.x;
		rect.y += offset.y;
		gui.pixelInset = rect;

		// Tutorial step 21 asks the player to move with the stick.
		if (Lead.bLead && !Lead.bHasLeft && BtnClick.lead && BtnClick.lead.leadIndex == 21 && (position.x != 0f || position.y != 0f))
		{
			Lead.bHasLeft = true;
			Invoke("ShowNextLead", 3.5f);
		}
	}

	private void Release()
	{
		holder = -1;
		position = Vector2.zero;
		gui.pixelInset = restRect;
	}

	void ShowNextLead()
	{
		if (BtnClick.lead)
		{
			BtnClick.lead.ShowNextLead();
		}
	}
}
