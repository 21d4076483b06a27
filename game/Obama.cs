/*
 * Switches between a menu view and a play view, and reacts to trigger contacts with coins and
 * hittable objects. _SetView(true) disables the Smash camera, shows MainScene, restores normal
 * time scale and sets four prm values to 0.01. _SetView(false) reverses the camera and scene setup
 * and uses a fixed camera angle. On contact, coins add money and are removed from play. Other
 * colliders take Damage, but only while disco is active or a tap is held during a smash animation.
 */
using UnityEngine;
using Assets.Scripts;

public class Obama : MonoBehaviour {

	public ThirdPersonCamera TPC;

	public Transform camera;
	
	public bool centr;

	bool c;

	public void _SetView(bool menu)
	{

		if(menu)
		{
            Singleton<Smash>.Instance.camera.enabled = false;
            Singleton<Smash>.Instance.MainScene.SetActive(true);

			TPC.SetView(2);

			Time.timeScale = 1;

			// The pitch is fixed at 67 and the yaw is opposite the character's. Example: a
			// character yaw of 30 gives a camera yaw of 210.
			camera.transform.rotation = Quaternion.Euler(67, Singleton<Smash>.Instance.Obama.transform.rotation.eulerAngles.y + 180, 0);

			prm.cofe = 0.01f;
			prm.disco = 0.01f;
			prm.mushroom = 0.01f;
			prm.clock = 0.01f;
		}
		else
		{
            Singleton<Smash>.Instance.camera.enabled = true;
            Singleton<Smash>.Instance.MainScene.SetActive(false);
			
			TPC.SetView(6);
			

			camera.transform.rotation = Quaternion.Euler(67, 0 ,0);
		}


	}

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("COOIDE!!! " + other.gameObject.name);
        // This is a substring match on the name, so any object named with "Coin" anywhere counts.
        if (other.name.Contains("Coin"))
        {
            // Each coin is worth 2 while prm.doublecoin is set, otherwise 1.
            Singleton<Smash>.Instance.UpdateMoney(prm.doublecoin ? 2 : 1);

            // The coin is removed from the shared coin list before it is hidden.
            Smash.coinsInGame.Remove(other.transform);

            other.gameObject.SetActive(false);

        }
        else if (IsDisco() || (IsPressed() && IsAnimated()))
        {
            // The lookup uses the interface type, so any component implementing IPlayerHitMe
            // qualifies. Colliders without one are skipped.
            IPlayerHitMe interf = (IPlayerHitMe)other.GetComponent(typeof(IPlayerHitMe));
            if (interf != null)
                interf.PlayerHitMe(Damage);
        }
    }

    bool IsDisco()
    {
        if (prm.disco > 0)
            return true;
        else
            return false;
    }
    bool IsPressed()
    {
        // A press counts while tap.lastcond is set or tap.lastcondf is still positive.
        if (tap.lastcond || (tap.lastcondf > 0))
            return true;
        else
            return false;
    }
    bool IsAnimated()
    {
        // Hits count only while one of the three smash animator flags is on.
        if (Singleton<Smash>.Instance.animator.GetBool("Smash1") ||
            Singleton<Smash>.Instance.animator.GetBool("Smash2") ||
            Singleton<Smash>.Instance.animator.GetBool("Smash3"))
            return true;
        else
            return false;
    }

    float Damage
    {

        //select current weapon
        get 
        {
            // Damage is 9999 while prm.mushroom is positive; otherwise it is the current weapon's
            // dps.
            return prm.mushroom > 0 ? 9999 : Singleton<Smash>.Instance.currentWeapone.dps; 
        }

    }
}
