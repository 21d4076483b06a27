/*
 * A component that only declares one int and two string public fields, each with a default.
 */
using UnityEngine;

public class testste : MonoBehaviour {
	public int sajhdaskjd = 435435;
	public string fdsf = "dsfdsfds45";
	public string fdsf1 = "dsfdsfds435t";
}
