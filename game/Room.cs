/*
 * Builds a rectangular room from a floor and four named walls sized by RoomSquare, and picks which
 * wall doors act as entrance and exit. During play, each enable re-rolls the room's content:
 * bonuses, coolers, fires and, in haunted mode, one obsessed Stuff. Each disable shows everything
 * again for the next reuse. In the editor, Update repeats the wall, door and size setup every
 * frame so changes show immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;

[ExecuteInEditMode]
public class Room : MonoBehaviour
{
   #region Data

	public int NumberOfRoom;

	public Vector2 RoomSquare;

	public Transform Floor;

	public Transform StartPersonLocation;

	public Wall BackWall,FrontWall,LeftWall,RightWall;

	public Door Enter;
	public DoorPos EnterDoor;

	public Door Exit;
	public DoorPos ExitDoor;
    
	public enum DoorPos
	{none,front,right,back,left}

    public bool stretch = true;
    #endregion Data


	DoorPos lastenter, lastexit;

	public Stuff[] allStuff;

	public Bonuses[] allbonus;

	/// <summary>
	/// Walls must be found first, because CheckDoorsInRoom reads FrontWall and the other wall
	/// fields.
	/// </summary>
	void Awake()
	{		
		CheckWallsInRoom();
		CheckDoorsInRoom();
		UpdateRoomSize(RoomSquare);
		// The arrays are cached once here. Objects hidden later in OnEnable stay in them, which
		// matters because GetComponentsInChildren skips inactive children by default.
		allStuff = gameObject.GetComponentsInChildren<Stuff>();
		allbonus = gameObject.GetComponentsInChildren<Bonuses>();
	}

    void OnEnable()
    {
        UpdateRoomSize(RoomSquare);

        if (Application.isPlaying)
        {
            // All bonuses are hidden; outside permanent mode exactly one random bonus is shown
            // again.
            for (int j = 0; j < allbonus.Length; j++)
                allbonus[j].gameObject.SetActive(false);

            if(prm.currentGameMode != prm.GameMode.permanent)
                 allbonus[Random.Range(0, allbonus.Length)].gameObject.SetActive(true);


            List<GameObject> coolers = new List<GameObject>();
            List<GameObject> fires = new List<GameObject>();
                
           foreach (Stuff stf in allStuff)
           {   
               stf.Obscessed = false;

               // Coolers and fires are collected and hidden so that only randomly chosen ones
               // reappear; every other item is shown.
               if (stf.typeStuff == prm.Goods.cooler)//колонка
               {
                   coolers.Add(stf.gameObject);
                   stf.gameObject.SetActive(false);
                  
               }
               else if( stf.typeStuff == prm.Goods.fire ) //fire
               {
                   fires.Add(stf.gameObject);
                   stf.gameObject.SetActive(false);
                  
               }
               else
               {
                   stf.gameObject.SetActive(true);
                   stf.Obscessed = false;
               }

    

           }

           // Random.Range with int bounds excludes the maximum, so one cooler appears with a 1 in
           // 2 chance in permanent mode and 1 in 3 otherwise.
           if (Random.Range(0, prm.currentGameMode == prm.GameMode.permanent ? 2 : 3) == 0)
               coolers[Random.Range(0, coolers.Count)].gameObject.SetActive(true);

           // The two fire picks can land on the same item, so one or two fires end up shown.
           fires[Random.Range(0, fires.Count)].gameObject.SetActive(true);
           fires[Random.Range(0, fires.Count)].gameObject.SetActive(true);


           if (prm.currentGameMode == prm.GameMode.haunted)
           {
               
               int length = allStuff.Length;
               int index = Random.Range(0, length);
               // The loop walks forward from a random start, wrapping around. Each pass sets the
               // current item's flag, then tests the item just before the new index. Since all
               // flags were cleared above, it stops right after the first enabled item that is
               // neither cooler nor fire. Example: with length 5 and start 3, if item 3 is a fire
               // and item 4 qualifies, item 4 is marked and the loop ends.
               while (!allStuff[((index = index % length) + length - 1) % (length)].Obscessed)
               {
                   allStuff[index].Obscessed = allStuff[index].enabled && allStuff[index].typeStuff != prm.Goods.cooler && allStuff[index].typeStuff != prm.Goods.fire;
                   index = index + 1;
               }
              

           }
           else
           {

               // Outside haunted mode no item is obsessed.
               for (int i = 0; i < allStuff.Length; i++)
               {
                   allStuff[i].Obscessed = false;
               }

           }

        }

    }

    void OnDisable()
    {
        // Restoring everything on disable leaves the room fully populated, so the next OnEnable
        // starts from a known state.
        if (Application.isPlaying)
        {
            foreach (Stuff stf in allStuff)
            {
                stf.Obscessed = false;
            }

            foreach (Stuff stf in allStuff)
            {
                stf.gameObject.SetActive(true);
            }

           foreach (Bonuses bns in allbonus)
               bns.gameObject.SetActive(true);

           if(Enter)
               Enter.gameObject.SetActive(true);
           if (Exit)
               Exit.gameObject.SetActive(true);

        }
    }

	/// <summary>
	/// Walls sit at half extents, at height 1. Example: square (10,6) puts the back and front walls
	/// at z ±3 and the side walls at x ±5, with lengths 10 and 6.
	/// </summary>
	public void UpdateRoomSize(Vector2 square)
	{
		Floor.transform.localScale = new Vector3(RoomSquare.x,RoomSquare.y,1);
		Floor.transform.localPosition = new Vector3(0,0,0);

		BackWall.transform.localPosition = new Vector3(0,1,-square.y*.5f);
		FrontWall.transform.localPosition = new Vector3(0,1,square.y*.5f);
		LeftWall.transform.localPosition = new Vector3(-square.x*.5f,1,0);
		RightWall.transform.localPosition = new Vector3(square.x*.5f,1,0);

		FrontWall.length = square.x;
		BackWall.length = square.x;
		LeftWall.length = square.y;
		RightWall.length = square.y;

        if (stretch)
        {
            // Each solid wall gets 0.4 extra length, a height of 2 and a depth of 0.4. The ruined
            // version has the same length but a height of 0.5.
            FrontWall.Solid.transform.localScale = new Vector3(square.x + .4f, 2, .4f);
            BackWall.Solid.transform.localScale = new Vector3(square.x + .4f, 2, .4f);
            LeftWall.Solid.transform.localScale = new Vector3(square.y + .4f, 2, .4f);
            RightWall.Solid.transform.localScale = new Vector3(square.y + .4f, 2, .4f);

            FrontWall.Ruine.transform.localScale = new Vector3(square.x + .4f, .5f, .4f);
            BackWall.Ruine.transform.localScale = new Vector3(square.x + .4f, .5f, .4f);
            LeftWall.Ruine.transform.localScale = new Vector3(square.y + .4f, .5f, .4f);
            RightWall.Ruine.transform.localScale = new Vector3(square.y + .4f, .5f, .4f);
        }
    }

	public void CheckWallsInRoom()
	{
		// Walls are matched by exact GameObject name; walls with any other name are ignored.
		Wall[] walls = gameObject.GetComponentsInChildren<Wall>();

		foreach(Wall wall in walls)
		{
			switch(wall.name)
			{
			case "Back Wall":BackWall = wall;break;
			case "Front Wall":FrontWall = wall;break;
			case "Left Wall":LeftWall = wall;break;
			case "Right Wall":RightWall = wall;break;
			}
		}
	}


	public void CheckDoorsInRoom()
	{
		// Every door is reset to hidden and unflagged, then only the chosen ones are enabled. If
		// EnterDoor equals ExitDoor, the same door becomes both.
		foreach(Wall wall in gameObject.GetComponentsInChildren<Wall>())
		{
			wall.door.Exit = false;
			wall.door.Enter = false;
			wall.door.gameObject.SetActive(false);
		}
		switch(EnterDoor)
		{
		case DoorPos.front:Enter = FrontWall.door; Enter.Enter = true;Enter.gameObject.SetActive(true);break;
		case DoorPos.back: Enter = BackWall.door; Enter.Enter = true;Enter.gameObject.SetActive(true);break;
		case DoorPos.left: Enter = LeftWall.door; Enter.Enter = true;Enter.gameObject.SetActive(true);break;
		case DoorPos.right: Enter = RightWall.door; Enter.Enter = true;Enter.gameObject.SetActive(true);break;
		case DoorPos.none: Enter = null;break;
		}
		
		
		switch(ExitDoor)
		{
		case DoorPos.front: Exit = FrontWall.door; Exit.Exit = true;Exit.gameObject.SetActive(true);break;
		case DoorPos.back: Exit = BackWall.door; Exit.Exit = true;Exit.gameObject.SetActive(true);break;
		case DoorPos.left: Exit = LeftWall.door; Exit.Exit = true;Exit.gameObject.SetActive(true);break;
		case DoorPos.right: Exit = RightWall.door; Exit.Exit = true;Exit.gameObject.SetActive(true);break;
		case DoorPos.none: Exit = null;break;
		}


		


		
	}

	void Update ()
	{	

		if(!Application.isPlaying)
		{

			CheckWallsInRoom();
			CheckDoorsInRoom();
			UpdateRoomSize(RoomSquare);

			// This looks up a direct child named "SPL" each frame in the editor.
			StartPersonLocation = transform.FindChild("SPL");

		}
	}
}
