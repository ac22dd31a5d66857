using UnityEngine;

/// <summary>
/// On every NGUI button. A click records the button's name, plays the click sound, moves the
/// tutorial on when this button is the current step's target, and passes the name to the panel's
/// response message (responseMsg, e.g. "MapBtnResponse").
/// </summary>
public class BtnClick : MonoBehaviour
{
	public string responseMsg;

	public static string btnname;

	public static Lead lead;

	void Awake()
	{
		if (!lead)
		{
			lead = FindObjectOfType(typeof(Lead)) as Lead;
		}
	}

	void OnClick()
	{
		btnname = gameObject.name;
		Messenger.Broadcast("buttonClick");

		if (lead)
		{
			if (Lead.bLead)
			{
				if (gameObject.name.Equals(lead.getCurLead()))
				{
					lead.ShowNextLead();
				}
			}
			else if (Lead.bLead2 && !Lead.bFirstLead2)
			{
				// StoreC shows the second tutorial's first step and clears Lead.bFirstLead2; before that
				// the step index is still -1.
				if (gameObject.name.Equals(lead.getCurLead2()))
				{
					lead.ShowNextLead2();
				}
			}
		}

		if (!string.IsNullOrEmpty(responseMsg))
		{
			Messenger<string>.Broadcast(responseMsg, gameObject.name);
		}
	}
}
