/*
 * Fills a list with Count random integers from 0 to 999 at start, then every frame sums it
 * iterationCount times using the loop style chosen in type, keeping the total in result.
 */
using UnityEngine;
using System.Collections.Generic;

public class testspeed : MonoBehaviour {
	public enum LoopType
	{
		none,
		for_loop,
		for_loop_no_count,
		foreach_loop,
		ListintForEach
	}
	public LoopType type;
	int[] alint;
	List<int>lint=new List<int>();
	long result;
	public int Count=2;
	public int iterationCount=1000;
	void Start () {
	 	for(int i=0;i<Count;i++)
		{
			int a=Random.Range(0,1000);
			lint.Add(a);
		}
	}
	
	// Update is called once per frame
	void Update () {
		for(int iteration=0;iteration<iterationCount;iteration++)
		{
		result=0;
		switch(type)
		{
		case LoopType.for_loop:
			for (int i=0;i<lint.Count;i++) 
			{
				result+=lint[i];
			}
			break;
		case LoopType.for_loop_no_count:
			// Reads the list size once before the loop instead of on every pass.
			int count=lint.Count;
			for (int i=0;i<count;i++) 
			{
				result+=lint[i];
			}
			break;
		case LoopType.foreach_loop:
			foreach(var a in lint)
			{
				result+=a;
			}
			break;
		case LoopType.ListintForEach:
			lint.ForEach (i=> {
				result+=i;
			});
			break;
		}
		}
	}
}
