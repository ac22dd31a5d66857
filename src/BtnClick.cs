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

	/// <summary>
	/// Steps of the second tutorial that buttons have moved on, for countedLead. Lead keeps its
	/// step-2 index private and starts it at -1; StoreC shows the first step once (it clears
	/// Lead.bFirstLead2 when it does), and every later step comes from here, so the index of the
	/// shown step is lead2Steps once bFirstLead2 is false.
	/// </summary>
	private static int lead2Steps;

	private static Lead countedLead;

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
				// The last step ends the tutorial by itself, so only the steps before it are moved on.
				if (lead.leadIndex >= 0 && lead.leadIndex < lead.leadsObj.Length - 1 && gameObject.name.Equals(lead.getCurLead()))
				{
					lead.ShowNextLead();
				}
			}
			else if (Lead.bLead2 && !Lead.bFirstLead2)
			{
				if ((object)countedLead != (object)lead)
				{
					countedLead = lead;
					lead2Steps = 0;
				}
				if (lead2Steps < lead.leads2ModeObj.Length - 1 && gameObject.name.Equals(lead.getCurLead2()))
				{
					lead2Steps++;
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
