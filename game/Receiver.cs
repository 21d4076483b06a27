/*
 * Provides three public methods, StartGame, Random and Explode, whose bodies are empty, so calling
 * them has no effect.
 */
using UnityEngine;

public class Receiver : MonoBehaviour {
	public void StartGame(){
        
	}
    public void Random() {

    }
    public void Explode() {

    }
}
