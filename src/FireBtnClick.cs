using UnityEngine;

/// <summary>
/// On the fire button: the gun fires while the button is held.
/// </summary>
public class FireBtnClick : MonoBehaviour
{
	void OnPress(bool isPressed)
	{
		Player.bPressedFireBtn = isPressed;
	}
}
