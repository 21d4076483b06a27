/*
 * Breakable prop that players smash for score, coins and effects. Each accepted hit lowers health,
 * and once it reaches zero DestroyStuff places a break effect, adds score, runs the item's extra
 * behaviour (time bonus or explosion), spawns coins and deactivates the object. OnEnable and Start
 * record the local pose, and OnDisable restores it in play mode, so a reactivated object starts
 * where it began. In edit mode, Update derives typeStuff from the object's name and reapplies
 * parameters. In haunted mode an Obscessed item shows its shiny child and is pushed away from
 * Singleton<Smash>.Instance.Obama when within 4 units.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class Stuff : MonoBehaviour, IPlayerHitMe
{
	/// <summary>
	/// In edit mode Update fills this from the object's name; DestroyStuff chooses the effect and
	/// any extra behaviour by it.
	/// </summary>
	public prm.Goods typeStuff;
	public int money;
	public int score;
	/// <summary>
	/// Each accepted hit subtracts its dps, and the object breaks once this is no longer above
	/// zero: with the default 1, a Weapone hit of 50 leaves -49 and destroys it.
	/// </summary>
	public float health = 1;
	public bool expl;
	public float explradius;
	public float explDPS;
	public int addtime;
	/// <summary>
	/// Recomputed on every accepted hit as whether health is still above zero.
	/// </summary>
	public bool solidstate = true;
	/// <summary>
	/// Captured in OnEnable and Start and written back in OnDisable; in edit mode, ticking posNOW
	/// recaptures it.
	/// </summary>
	public Vector3 iniPos;
	public Quaternion iniRot;
	public Rigidbody rig;
	public bool Obscessed;
	public bool posNOW;
	public Transform shiny;
	private Transform _myTransform;


	void OnEnable()
	{
		_myTransform = transform;
		// Runs 0.2 s later, so it reads Obscessed as it stands then rather than at the moment of
		// enabling.
		Invoke("CheckObscessed", 0.2f);
		prm.SetUpStuffParams(this);

		iniPos = _myTransform.localPosition;
		iniRot = _myTransform.localRotation;
	}

	void Start()
	{
		prm.SetUpStuffParams(this);

		// Boom finds its candidates by this tag, so every Stuff takes part in explosions.
		tag = "Things";
		iniPos = _myTransform.localPosition;
		iniRot = _myTransform.localRotation;


	}

	public void CheckObscessed()
	{
		// Outside haunted mode the flag is always cleared, whatever set it.
		if (prm.currentGameMode != prm.GameMode.haunted)
		{
			Obscessed = false;
			return;
		}

		if (Obscessed)
		{
			if (shiny != null)
				shiny.gameObject.SetActive(true);
			else
			{
				prm.SetUpEffect(_myTransform, Singleton<Smash>.Instance.GetEffect(prm.EffectType.obsession).transform);
				shiny.gameObject.SetActive(true);
			}

		}
		else
		{
			// Searches the children first so the shiny marker can be hidden.
			SetShiny();
			if (shiny != null)
				shiny.gameObject.SetActive(false);
		}

	}

	void SetShiny()
	{
		var childs = gameObject.GetComponentsInChildren<Transform>();
		if (childs.Length > 0)
			for (int i = 0; i < childs.Length; i++)
			{
				// If several children carry the tag, the last one in the returned order is kept;
				// if none do, shiny keeps what it held.
				if (childs[i].tag == "ShinyItem")
				{
					shiny = childs[i];
				}
			}
	}


	void OnDisable()
	{
		// Disabling in edit mode leaves the pose and flags untouched.
		if (!Application.isPlaying) return;
		_myTransform.localPosition = iniPos;
		_myTransform.localRotation = iniRot;
		Obscessed = false;
		prm.SetUpStuffParams(this);
		// Cleared so the next CheckObscessed searches the children again.
		shiny = null;
	}


	void Update()
	{
		if (!Application.isPlaying)
		{
			if (posNOW)
			{
				posNOW = false;
				iniPos = _myTransform.localPosition;
				iniRot = _myTransform.localRotation;
			}
			if (!rig) rig = gameObject.GetComponent<Rigidbody>();
			// Maps known object names to goods types; any other name keeps the current typeStuff.
			switch (name)
			{
				case "Table01": typeStuff = prm.Goods.table; break;
				case "Table02": typeStuff = prm.Goods.table; break;
				case "table001": typeStuff = prm.Goods.table; break;
				case "Table_Big": typeStuff = prm.Goods.table; break;
				case "Potted01": typeStuff = prm.Goods.plant; break;
				case "Cabinet01": typeStuff = prm.Goods.cabinet; break;
				case "Cabinet03": typeStuff = prm.Goods.cabinet; break;
				case "Cabinet04": typeStuff = prm.Goods.cabinet; break;
				case "Cabinet05": typeStuff = prm.Goods.cabinet; break;
				case "Cabinet06A": typeStuff = prm.Goods.cabinet; break;
				case "Chess": typeStuff = prm.Goods.chess; break;
				case "fruitbowl001": typeStuff = prm.Goods.fruitbow; break;
				case "Globe": typeStuff = prm.Goods.globe; break;
				case "Sofa01": typeStuff = prm.Goods.sofa; break;
				case "Sofa02": typeStuff = prm.Goods.sofa; break;
				case "Sofa03": typeStuff = prm.Goods.sofa; break;
				case "Chair03": typeStuff = prm.Goods.chair; break;
				case "Chair": typeStuff = prm.Goods.chair; break;
				case "planter001": typeStuff = prm.Goods.planter; break;
				case "planter002": typeStuff = prm.Goods.planter; break;
			}
			// Reapplied every edit-mode frame so the parameters follow the chosen type.
			prm.SetUpStuffParams(this);

		}
		else
		{
			if (Obscessed)
				if (Vector3.Distance(_myTransform.TransformPoint(0, 0, 0), Singleton<Smash>.Instance.Obama.transform.TransformPoint(0, 0, 0)) < 4)
				{

					Vector3 forceVector = -Singleton<Smash>.Instance.Obama.transform.position + _myTransform.position;
					forceVector = new Vector3(forceVector.x, 0, forceVector.z);
					// The horizontal impulse grows with distance and mass: at 3 units along x the
					// impulse is mass × 3 × 0.08 = 0.24 × mass along +x.
					GetComponent<Rigidbody>().AddForce(forceVector.normalized * (rigidbody.mass * (forceVector.magnitude * 0.08f)), ForceMode.Impulse);
				}
		}

	}

	public void DestroyStuff()
	{
		switch (typeStuff)
		{
			case prm.Goods.cooler:
				Singleton<Smash>.Instance.GetEffect(prm.EffectType.cooler_pickup).transform.position = _myTransform.position;
				break;
			case prm.Goods.fire:
				Singleton<Smash>.Instance.GetEffect(prm.EffectType.explosion).transform.position = _myTransform.position;
				break;
			case prm.Goods.cabinet:
				Singleton<Smash>.Instance.GetEffect(prm.EffectType.crush_electronic).transform.position = _myTransform.position;
				break;
			default:
				// Subtracting the y component puts the effect at height zero.
				Singleton<Smash>.Instance.GetEffect(prm.EffectType.crush_furniture).transform.position = _myTransform.position - Vector3.up * _myTransform.position.y;
				break;
		}



		Singleton<Smash>.Instance.ShowScoreBubble(this);
		// The cast truncates: score 15 with multiplier 1.5 adds 22.
		Singleton<Smash>.Instance.UpdateScore((int)(score * prm.multiplier));
		// A fire item is deactivated before Boom, so FindGameObjectsWithTag, which returns only
		// active objects, leaves it out of its own blast.
		if (typeStuff == prm.Goods.fire)
			gameObject.SetActive(false);

		switch (typeStuff)
		{
			case prm.Goods.cooler: Singleton<Smash>.Instance.ShowAddTime(addtime); break;
			// A fire item destroyed inside the blast runs its own Boom, so explosions can chain.
			case prm.Goods.fire: Boom(explradius, explDPS); break;
		}
		// Coins spawn only while the in-game panel is shown.
		if (Singleton<Smash>.Instance.IngamePanel.activeSelf)
		{
			if (money > 0)
				CoinExpl();
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Objects within radius get PlayerHitMeWithoutSound(DPS), which deals damage only under the
	/// usual hit condition. Objects between radius and 1.5 × radius get an impulse of 100 times
	/// their unnormalised offset, so farther ones in that ring are pushed harder; with radius 4,
	/// the ring runs from 4 to 6 units.
	/// </summary>
	public void Boom(float radius, float DPS)
	{
		var things = GameObject.FindGameObjectsWithTag("Things");

		foreach (GameObject thing in things)
		{
			float dist = Vector3.Distance(_myTransform.TransformPoint(0, 0, 0), thing.transform.TransformPoint(0, 0, 0));
			if (dist < radius)
			{
				IPlayerHitMe hitable = (IPlayerHitMe)thing.GetComponent(typeof(IPlayerHitMe));
				if (hitable != null)
				{
					hitable.PlayerHitMeWithoutSound(DPS);
				}
			}
			else
				if (dist < radius * 1.5f)
				{
					thing.rigidbody.AddForce((thing.transform.position - _myTransform.position) * (100), ForceMode.Impulse);
				}


		}

	}
	public void CoinExpl()
	{
		// An Obscessed item always drops 20 coins, whatever money holds.
		int imax = Obscessed ? 20 : money;
		for (int i = 0; i < imax; i++)
		{
			GameObject Coin = Singleton<Smash>.Instance.loc.GetCoin();
			// Each coin starts within ±0.2 on every axis of the item's position.
			Coin.transform.position = _myTransform.position + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f));
			// The upward kick is skipped while prm.magnit is set.
			if (!prm.magnit)
				Coin.GetComponent<Rigidbody>().AddForce(Vector3.up * 5, ForceMode.Impulse);

			Smash.coinsInGame.Add(Coin.transform);
		}
	}

	/// <summary>
	/// Spawns money coins, one per frame, each with an upward impulse of 10; the imax argument
	/// plays no part in the count.
	/// </summary>
	IEnumerator CE(int imax)
	{

		for (int i = 0; i < money; i++)
		{
			GameObject Coins = Instantiate(Singleton<Smash>.Instance.loc.CoinPrefab, _myTransform.position, Quaternion.identity) as GameObject;
			Coins.GetComponent<Rigidbody>().AddForce(Vector3.up * 10, ForceMode.Impulse);
			Smash.coinsInGame.Add(Coins.transform);
			yield return new WaitForEndOfFrame();
		}
	}



	#region IPlayerHitMe

	public void GetDamage(float dps)
	{
		print("test old GetDamage ");
		Singleton<Smash>.Instance.GetEffect(prm.EffectType.woodhit).transform.position = _myTransform.position - Vector3.up * _myTransform.position.y;
		solidstate = (health -= dps) > 0;
		if (!solidstate)
		{
			DestroyStuff();
		}
	}
	public void PlayerHitMe(float dps)
	{
		// A hit counts only while prm.disco is positive, or while tap reports a press and the
		// Smash animator has one of its three smash bools set.
		if (IsDisco() || (IsPressed() && IsAnimated()))
		{
			Singleton<Smash>.Instance.GetEffect(prm.EffectType.woodhit).transform.position = _myTransform.position - Vector3.up * _myTransform.position.y;
			// health is reduced first, then solidstate records whether any remains.
			solidstate = (health -= dps) > 0;
			if (!solidstate)
			{
				DestroyStuff();
			}
		}
	}


	/// <summary>
	/// Same gate and damage as PlayerHitMe but without placing the hit effect; Boom relies on this.
	/// </summary>
	public void PlayerHitMeWithoutSound(float dps)
	{

		if (IsDisco() || (IsPressed() && IsAnimated()))
		{
			solidstate = (health -= dps) > 0;
			if (!solidstate)
			{
				DestroyStuff();
			}
		}


	}

	bool IsDisco()
	{
		if (prm.disco > 0) return true;
		return false;
	}
	bool IsPressed()
	{
		if (tap.lastcond || tap.lastcondf>0) return true;

		return false;
	}
	bool IsAnimated()
	{
		if (Singleton<Smash>.Instance.animator.GetBool("Smash1") || Singleton<Smash>.Instance.animator.GetBool("Smash2") || Singleton<Smash>.Instance.animator.GetBool("Smash3"))
			return true;

		return false;
	}



	#endregion
	// удаление призрака со стола
	public void RemoveObscessed()
	{
		Obscessed = false;
		// Hides the first child directly rather than going through shiny.
		this.transform.GetChild(0).gameObject.SetActive(false);
	}
}
