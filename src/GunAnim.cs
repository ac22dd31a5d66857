/*
 * Plays a gun's animation clips. Reload and draw clear bShoot; Update, once no clip is still
 * playing, sends setShoot(true) upward once.
 */
using UnityEngine;

public class GunAnim : MonoBehaviour {
	
	private bool bShoot = true;
	// Use this for initialization
	void Awake () {

        // Stops any clip that would start automatically.
        animation.Stop();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (!bShoot && !animation.isPlaying)
        {
            bShoot = true;
            gameObject.SendMessageUpwards("setShoot", true);
        }
	}
	
	public void idle()
    {
        animation.CrossFade("idle");
	}

    public void reload()
    {
        bShoot = false;
        animation.Play("reload");
    }

    public void draw()
    {
        bShoot = false;
        animation.Play("draw");
    }

	public void shoot1()
    {
        animation.Stop();

        // Resets shoot1 to normal playback speed.
        animation["shoot1"].speed = 1F;
        animation.CrossFade("shoot1");
	}

	public void shootEmpty()
    {
		animation.Stop();
		animation.Play("shoot_empty");
	}
}
