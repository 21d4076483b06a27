/*
 * A pickup that grants one bonus type when the player's collider touches it. A bonus set to random
 * picks a concrete type on every enable and spawns the matching model as a child. On disable it
 * destroys that model and resets the type to random, so the next enable rolls again.
 */
using System;
using UnityEngine;

public class Bonuses : MonoBehaviour {
    public prm.Bonus typeBonus;
    public GameObject ModelBonusPowerUp;
    public GameObject ModelBonusSpeedUp;
    public GameObject ModelBonusTimeFreeze;
    public GameObject ModelBonusDisco;

    private bool random;
    private GameObject RandomBonus;
    private Transform _myTransform;
   
	void Awake () {
        // Captured in Awake, before OnEnable overwrites typeBonus, so the object remembers it was
        // random across later enables.
        random=typeBonus == prm.Bonus.random;
	}
	
	void OnEnable () {
        _myTransform = transform; 
        if (random) {
            // Integer Range excludes the upper bound, giving 0 to 3; for example, 2 selects clock.
            int value = UnityEngine.Random.Range(0, 4);
            typeBonus = (value == 0) ? prm.Bonus.mushroom : (value == 1) ? prm.Bonus.cofe : (value == 2) ? prm.Bonus.clock : prm.Bonus.disco;
        }
        if (random) {
            switch (typeBonus) {
     	         case prm.Bonus.mushroom:
                     RandomBonus = Instantiate(ModelBonusPowerUp) as GameObject;
                     RandomBonus.transform.parent = _myTransform;
                    break;
                 case prm.Bonus.cofe:
                     RandomBonus = Instantiate(ModelBonusSpeedUp) as GameObject;
                     RandomBonus.transform.parent = _myTransform;
                     RandomBonus.transform.localPosition += Vector3.up;
                    break;
                 case prm.Bonus.clock:
                     RandomBonus = Instantiate(ModelBonusTimeFreeze) as GameObject;
                     RandomBonus.transform.parent = _myTransform;
                     break;
                 case prm.Bonus.disco:
                     RandomBonus = Instantiate(ModelBonusDisco) as GameObject;
                     RandomBonus.transform.parent = _myTransform;
                    break;

            }
            RandomBonus.transform.localPosition = Vector3.zero;
        }
	}
	void OnDisable () {
         if (random) {
                Destroy(RandomBonus);
            }
            // Putting random back lets the next OnEnable roll a fresh type.
            typeBonus = random ? prm.Bonus.random : typeBonus; // For random bonus;
	}
	
	void Update () {
        if (!Application.isPlaying) return;
        // Spins the first child 45 degrees per second about its local z axis, only while playing.
        _myTransform.GetChild(0).Rotate(0,0, 45 * Time.deltaTime);
   
	}
    private void OnTriggerEnter(Collider other) {
        // Only the collider of the player object held by Smash triggers the pickup; the bonus is
        // granted and then the pickup is deactivated.
        if (other == Singleton<Smash>.Instance.Obama.collider) {
			prm.PickupBonus (typeBonus);
            gameObject.SetActive(false);
        }

    }


}
