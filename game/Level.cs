/*
 * Holds the ordered room list read by GenerateLevel and sets timeScale to 0 on Start.
 */
using System.Collections.Generic;
using UnityEngine;
public class Level : MonoBehaviour {
    public List<Room> rooms;
    void Start() {
        Time.timeScale = 0f;      
    }
}
