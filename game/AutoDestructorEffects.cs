/*
 * Each time the object is enabled, it waits for the particle system's duration and then either
 * deactivates itself, when OnlyDeactivate is set, or destroys itself.
 */
using System.Collections;
using UnityEngine;
[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructorEffects : MonoBehaviour { 
	public bool OnlyDeactivate;
    void OnEnable(){
        StartCoroutine("CheckIfTime",particleSystem.duration);
		gameObject.SetActiveRecursively(true);
    }
    IEnumerator CheckIfTime(float d) {
        while (true) {
			yield return new WaitForSeconds(d);
			if(OnlyDeactivate){
				gameObject.SetActiveRecursively(false);
			}
			else	
			Destroy(gameObject);
            // The break ends the loop after the first wait, so each enable produces one
            // deactivation or destroy.
            break;
        }
    }
}
