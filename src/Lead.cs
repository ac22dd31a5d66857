/*
 * Walks the player through tutorial steps by placing a pointer at each target in turn. leadsObj
 * and leads2ModeObj are two ordered target lists, advanced by the "ShowNextLead" and
 * "ShowNextLead2" messages. Each step hides all four pointers, then after 0.25 seconds shows one
 * pointer for the target at the new index. Reaching the last target of a list clears the static
 * bLead or bLead2 flag, stores it under "BLEAD" or "BLEAD2", and shows the finish message.
 * getCurLead and getCurLead2 return the current target's name.
 */
using UnityEngine;

public class Lead : MonoBehaviour
{

    public Transform[] leadsObj;

    public Transform[] leads2ModeObj;

    public GameObject lObj;

    public Transform lead0;
    public Transform lead1;
    public Transform lead2;
    public Transform lead3;

    public static bool bHasLeft;
    public static bool bHasRight;


    public static bool bLead2 = true;
    public static bool bFirstLead2 = true;
    public static bool bLead = true;
    /// <summary>
    /// Set in the inspector. Start shows the pointer for this index directly, and ShowNextLead
    /// advances it by one.
    /// </summary>
    public int leadIndex;
    /// <summary>
    /// Starts at -1 so the first ShowNextLead2 call moves to element 0; getCurLead2 is only valid
    /// after that call.
    /// </summary>
    private int leadIndex2 = -1;

    // Use this for initialization
    void Start()
    {
        Messenger.AddListener("ShowNextLead", ShowNextLead);
        Messenger.AddListener("ShowNextLead2", ShowNextLead2);
        //show lead
        if (bLead)
        {

            ShowCurLead();

        }
        else
        {
            lObj.SetActiveRecursively(false);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowNextLead2()
    {

        leadIndex2++;

        lead0.gameObject.SetActiveRecursively(false);
        lead1.gameObject.SetActiveRecursively(false);
        lead2.gameObject.SetActiveRecursively(false);
        lead3.gameObject.SetActiveRecursively(false);

        // The 0.25-second gap keeps all pointers hidden briefly between steps; the string must
        // match ShowNextLeadEX2 exactly.
        Invoke("ShowNextLeadEX2", 0.25f);
    }
    public string getCurLead2()
    {
        return leads2ModeObj[leadIndex2].gameObject.name;
    }
    void ShowNextLeadEX2()
    {

        lObj.SetActiveRecursively(true);
        Vector3 to = leads2ModeObj[leadIndex2].transform.localPosition;
        BoxCollider bc = leads2ModeObj[leadIndex2].GetComponent<BoxCollider>();
        float preZ = lead1.localPosition.z;
        // Moves the pointer below the target by the collider height times the target's vertical
        // scale; for example, size.y 40 at scale 0.5 drops it 20 units. The z value keeps the
        // pointer's own depth.
        to.y -= bc.size.y * leads2ModeObj[leadIndex2].transform.localScale.y;
        lead0.gameObject.SetActiveRecursively(false);
        lead1.gameObject.SetActiveRecursively(true);
        lead2.gameObject.SetActiveRecursively(false);
        lead3.gameObject.SetActiveRecursively(false);

        TweenScale ts = lead1.GetComponent<TweenScale>();
        ts.Reset();
        ts.Play(true);
        to.z = preZ;


        lead1.transform.localPosition = to;




        // On the last target the pointer is placed and then hidden in the same call, so the final
        // step shows only the finish message.
        if (leadIndex2 >= (leads2ModeObj.Length - 1))
        {
            Lead.bLead2 = false;
            PreviewLabs.PlayerPrefs.SetBool("BLEAD2", Lead.bLead2);
            PreviewLabs.PlayerPrefs.Flush();

            lead1.gameObject.SetActiveRecursively(false);
            lead2.gameObject.SetActiveRecursively(false);
            lead3.gameObject.SetActiveRecursively(false);
            lead0.gameObject.SetActiveRecursively(false);
            Messenger<string>.Broadcast("showMsg", GameData.leadOver);
            Messenger.Broadcast("ShowTuiJian");
        }


    }

    public void ShowNextLead()
    {

        leadIndex++;

        lead0.gameObject.SetActiveRecursively(false);
        lead1.gameObject.SetActiveRecursively(false);
        lead2.gameObject.SetActiveRecursively(false);
        lead3.gameObject.SetActiveRecursively(false);

        Invoke("ShowNextLeadEX", 0.25f);
    }

    void ShowNextLeadEX()
    {

        lObj.SetActiveRecursively(true);
        Vector3 to = leadsObj[leadIndex].transform.localPosition;
        BoxCollider bc = leadsObj[leadIndex].GetComponent<BoxCollider>();

        // Steps 21 and 22 use their own pointers, lead2 and lead3, and leave them where they
        // already are.
        if (leadIndex >= 21 && leadIndex <= 22)
        {

            if (leadIndex == 21)
            {
                lead0.gameObject.SetActiveRecursively(false);
                lead1.gameObject.SetActiveRecursively(false);
                lead2.gameObject.SetActiveRecursively(true);
                lead3.gameObject.SetActiveRecursively(false);
            }
            else if (leadIndex == 22)
            {
                lead0.gameObject.SetActiveRecursively(false);
                lead1.gameObject.SetActiveRecursively(false);
                lead2.gameObject.SetActiveRecursively(false);
                lead3.gameObject.SetActiveRecursively(true);
            }

        }
        else if (leadsObj[leadIndex].transform.name.Equals("SlightBtn") || leadsObj[leadIndex].transform.name.Equals("GenageBtn"))
        {
            // These two buttons get lead0 placed on the target itself, with no downward offset.
            float preZ = lead0.localPosition.z;
            lead0.gameObject.SetActiveRecursively(true);
            lead1.gameObject.SetActiveRecursively(false);
            lead2.gameObject.SetActiveRecursively(false);
            lead3.gameObject.SetActiveRecursively(false);
            to.z = preZ;

            lead0.transform.localPosition = to;
        }
        else
        {
            float preZ = lead1.localPosition.z;
            to.y -= bc.size.y * leadsObj[leadIndex].transform.localScale.y;
            lead0.gameObject.SetActiveRecursively(false);
            lead1.gameObject.SetActiveRecursively(true);
            lead2.gameObject.SetActiveRecursively(false);
            lead3.gameObject.SetActiveRecursively(false);

            TweenScale ts = lead1.GetComponent<TweenScale>();
            ts.Reset();
            ts.Play(true);
            to.z = preZ;


            lead1.transform.localPosition = to;
        }



        // Clears the flag for this session and writes it to the stored prefs, flushing at once.
        if (leadIndex >= (leadsObj.Length - 1))
        {
            Lead.bLead = false;
            PreviewLabs.PlayerPrefs.SetBool("BLEAD", Lead.bLead);
            PreviewLabs.PlayerPrefs.Flush();

            lead1.gameObject.SetActiveRecursively(false);
            lead2.gameObject.SetActiveRecursively(false);
            lead3.gameObject.SetActiveRecursively(false);
            lead0.gameObject.SetActiveRecursively(false);
            Messenger<string>.Broadcast("showMsg", GameData.leadOver);
        }




    }



    public void ShowCurLead()
    {
        lObj.SetActiveRecursively(true);
        // lead1 is positioned even for steps 21 and 22, where it is then hidden.
        float preZ = lead1.localPosition.z;
        Vector3 to = leadsObj[leadIndex].transform.localPosition;
        BoxCollider bc = leadsObj[leadIndex].GetComponent<BoxCollider>();
        to.y -= bc.size.y * leadsObj[leadIndex].transform.localScale.y;

        to.z = preZ;



        lead1.transform.localPosition = to;

        if (leadIndex >= 21 && leadIndex <= 22)
        {
            lead1.gameObject.SetActiveRecursively(false);
            // For steps 21 and 22, exactly one of lead2 and lead3 is shown, chosen by the index.
            lead2.gameObject.SetActiveRecursively(leadIndex == 21);
            lead3.gameObject.SetActiveRecursively(leadIndex == 22);

            lead0.gameObject.SetActiveRecursively(false);
        }
        else
        {
            lead1.gameObject.SetActiveRecursively(true);
            lead2.gameObject.SetActiveRecursively(false);
            lead3.gameObject.SetActiveRecursively(false);

            lead0.gameObject.SetActiveRecursively(false);

        }


    }

    public string getCurLead()
    {
        return leadsObj[leadIndex].gameObject.name;
    }

}
