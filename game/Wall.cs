/*
 * Wall segment that switches between a solid piece and a ruined piece. When it is not solid, it
 * measures the gaps between its door and its neighbour wall's door, then resizes the solid piece's
 * first child and shows the matching ruin pieces. An entrance wall links to the previous room's
 * exit wall on enabling. In edit mode, Update rebinds the child references by name and reapplies
 * the state every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Wall : MonoBehaviour {
	public GameObject Solid;
	public GameObject Ruine;
	public Door door;
	public BoxCollider bc;
	public float length;
	public bool solidstate = true;
	public Wall neighbour;
	public float xl; //левый зазор в цельной стене
	public float xr;	// правый
	public float dl; // разрыв с левым соседом
	public float dr;	//правый
	
	
	void OnEnable(){
		// The collider sits on the Solid object's first child, the same transform CheckWallState
		// moves and scales.
		if (!bc) bc = Solid.transform.GetChild(0).GetComponent<BoxCollider>();
		CheckWallState(solidstate);
		
		// Only an entrance wall links itself, pairing with the previous room's exit wall in both
		// directions.
		if (door.Enter && Singleton<Smash>.Instance.loc.currentLevel.Count>0){
			int ind = Singleton<Smash>.Instance.loc.currentLevel.FindIndex((Room r) =>{
				
				return r!=null && r.Enter==door;
			});
			// The first room has no predecessor.
			if (ind==0) neighbour = null; 
			else
			{
				neighbour = Singleton<Smash>.Instance.loc.currentLevel[ind-1].Exit.parentWall;
				neighbour.neighbour = this;
			}
		}
		
		
		if (door.Enter || door.Exit){
			
			// Distances from the door to each end of the wall: length 10 with the door at local x
			// 1 gives xr 4 and xl 6.
			xr = length/2- (door.transform.localPosition.x); 
			xl = length/2 + (door.transform.localPosition.x); 
			
			
			
		}
	}
	
	public void SetSolidWall(){
		Solid.transform.GetChild(0).transform.localPosition = new Vector3(0,-0.46f,-0.01f);
		Solid.transform.GetChild(0).transform.localScale = new Vector3(2.5f,0.13f,0.5f);
	}
	
	
	public void CheckWallState(bool state)
	{
		if (state)
		{
			Solid.SetActive(true);//solid wall
			Solid.transform.GetChild(0).transform.localPosition = new Vector3(0,-0.46f,-0.01f);
			Solid.transform.GetChild(0).transform.localScale = new Vector3(2.5f,0.13f,0.5f);
			Ruine.SetActive(false);//ruine wall
			
		}
		else
		{
			Solid.SetActive(true);//solid wall
		 
			
			// Needs neighbour to be set; each gap is compared with the neighbour's gap on the
			// opposite side.
			dr = xr - neighbour.xl;
			dl = xl - neighbour.xr;
		
			// With length 10 and dr 1, x = (10 - 1 - 0.4) / 20 = 0.43 and the y scale = 0.13 × 1.4
			// / 10 = 0.0182; the 0.4 offsets apply only when dr is non-zero.
			Solid.transform.GetChild(0).transform.localPosition = new Vector3((length-dr+(dr<0 ? 0.4f: dr>0 ? -0.4f:0)) /(2*length),-0.46f,-0.01f);
			Solid.transform.GetChild(0).transform.localScale = new Vector3(2.5f,0.13f*(dr+(dr<0 ? -0.4f: dr>0 ? 0.4f:0)) /length,0.5f);
			
			Ruine.SetActive(true);//ruine wall
			// Which ruin piece maps to which side swaps when the door is an exit.
			Ruine.transform.GetChild(0).gameObject.SetActive(door.Exit ? dl<=0: dr<=0);
			Ruine.transform.GetChild(1).gameObject.SetActive(door.Exit ? dr<=0: dl<=0);

			
		}
		
		
	}

	void Update () {
		if (!Application.isPlaying){
			
			if (!bc) bc = Solid.transform.GetChild(0).GetComponent<BoxCollider>();
			
			foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()) {
				switch(child.name)
				{
				case "Solid Wall": Solid = child.gameObject;break;
				case "Ruine Wall": Ruine = child.gameObject;break;
				case "Door": door = child.gameObject.GetComponent<Door>();break;
				}
				
			}
			
			
			
			CheckWallState(solidstate);
			
		}
	}
}
