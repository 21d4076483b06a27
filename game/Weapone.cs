/*
 * Deals damage to whatever it touches: on a collision or on entering a trigger, it calls
 * PlayerHitMe with Damage on any IPlayerHitMe component it finds, and the receiver decides whether
 * the hit counts.
 */
using UnityEngine;
using Assets.Scripts;

public class Weapone : MonoBehaviour {
	public float dps = 50f;
	void OnCollisionEnter(Collision collision)
	{
		IPlayerHitMe hitable = (IPlayerHitMe)collision.gameObject.GetComponent(typeof(IPlayerHitMe));
		if (hitable != null)
		{
			hitable.PlayerHitMe(Damage);
		}
		
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		IPlayerHitMe hitable = (IPlayerHitMe)other.GetComponent(typeof(IPlayerHitMe));
		if (hitable != null)
		{
			hitable.PlayerHitMe(Damage);
		}
		
	}
	
	void  OnTriggerStay (Collider other)
	{
		IPlayerHitMe hitable = (IPlayerHitMe)other.GetComponent(typeof(IPlayerHitMe));
		if (hitable != null)
		{
		}
	}
	
	/// <summary>
	/// 9999 while prm.mushroom is positive, otherwise dps.
	/// </summary>
	float Damage {
					get {
					return prm.mushroom > 0 ? 9999f : dps;
					}
				}
}
