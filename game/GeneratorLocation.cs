/*
 * Builds a chain of rooms by moving Room objects between two lists: sourceRooms, a pool of
 * inactive rooms, and currentLevel, the rooms in play. GenerateRandomRoom draws a random room from
 * the pool, rotates it and positions it so that its Enter door meets the previous room's Exit
 * door. Once more than three rooms exist, it recycles the room three steps back. NewGame, NewLevel
 * and PrepareLevel clear the chain and start it again. GenerateLevel applies the same
 * door-matching layout to a fixed room list. It also keeps a reusable pool of coins.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class GeneratorLocation : MonoBehaviour {
    public List<Room> sourceRooms;
    public List<Room> currentLevel;
    public GameObject CoinPrefab;
    public List<GameObject> Coins;

    public bool firstpull = false;

    bool firstroom = true;

    void Start() {
        firstpull = true;
        PrepareLevel();
    }
    /// <summary>
    /// Reuses the first inactive coin it finds and reactivates it. Only when all coins are active
    /// does it instantiate a new one and add it to the list.
    /// </summary>
    public GameObject GetCoin() {
        foreach (GameObject go in Coins) {
            if (!go.activeSelf)
            {
                go.SetActive(true);
                return go;
            }
        }
        Coins.Add((GameObject)Instantiate(CoinPrefab));
        return Coins[Coins.Count - 1];
    }
    public void NewGame() {
        // Clears all four bonus timers and resets the room counter, then rebuilds the pool from
        // every child Room, inactive ones included.
        prm.clock = prm.mushroom = prm.disco = prm.cofe=0;
        foreach (Room r in currentLevel) {
            if (r)
            r.gameObject.SetActive(false);  
        }
        currentLevel.Clear();
        sourceRooms.Clear();
        prm.currentGenerateNumberOfRoom = 0;
        foreach (Room r in GetComponentsInChildren<Room>(true)) {
			sourceRooms.Add(r);
		}
        GenerateRandomRoom();
        print("NewGame");
    }
    public void NewLevel() {
        prm.clock=prm.mushroom=prm.disco=prm.cofe=0;
        // Unlike NewGame, this returns the rooms in play to the pool instead of rescanning
        // children. Null slots, already recycled at the end of GenerateRandomRoom, are skipped.
        foreach (Room r in currentLevel) {
            if (r) {
                r.gameObject.SetActive(false);
                sourceRooms.Add(r);
            }
        }
        currentLevel.Clear();
        prm.currentGenerateNumberOfRoom = 0;
        GenerateRandomRoom();
    }
    public void PlayLevel() {
    }
    /// <summary>
    /// Rebuilds the pool like NewGame, but leaves the bonus timers and the room counter untouched.
    /// </summary>
    public void PrepareLevel() {
        foreach (Room r in currentLevel) {
            if (r)
                r.gameObject.SetActive(false);
        }
		currentLevel.Clear();
        sourceRooms.Clear();
        foreach (Room r in GetComponentsInChildren<Room>(true)) {
            sourceRooms.Add(r);
        }
        GenerateRandomRoom();
    }

    public void GenerateRandomRoom() {
        prm.currentGenerateNumberOfRoom++;
        // The pool must not be empty: Range(0, 0) returns 0, and sourceRooms[0] would be out of
        // range.
        int randomNum = Random.Range(0, sourceRooms.Count);
        currentLevel.Add(sourceRooms[randomNum]);
        sourceRooms.RemoveAt(randomNum);
        int count = currentLevel.Count - 1;
        Room _room = currentLevel[count];
        _room.NumberOfRoom = prm.currentGenerateNumberOfRoom;
        _room.gameObject.SetActive(true);
        _room.transform.rotation = Quaternion.identity;
        _room.transform.localPosition = Vector3.zero;
        // The first room is placed at z = -4 + depth/2; a room 10 deep lands at z = 1.
        if (count == 0) {
            _room.transform.localPosition = new Vector3(0, 0, (-4 + _room.RoomSquare.y / 2));
        } else {

            // Turns a world yaw into 0, 90, 180 or 270, measured the opposite way. Adding 1080
            // keeps the value positive. For example, yaw 90 gives 990/90 = 11, 11 % 4 = 3, so 270;
            // yaw 270 gives 9 % 4 = 1, so 90.
            int curroomrot = Mathf.RoundToInt((1080f - (int)currentLevel[count - 1].Exit.parentWall.transform.eulerAngles.y) / 90f) % 4 * 90;

            int nextroomrot = Mathf.RoundToInt((1080f - (int)currentLevel[count].Enter.parentWall.transform.eulerAngles.y) / 90f) % 4 * 90;

            // Rotation for the new room so its Enter wall faces the previous Exit. For example,
            // curroomrot 0 with nextroomrot 90 gives 270.
            int nextroomrotdif = (-curroomrot + 180) + nextroomrot;

            int curroomlocalrot = Mathf.RoundToInt((1080f - (int)currentLevel[count - 1].Exit.parentRoom.transform.localEulerAngles.y) / 90f) % 4 * 90;

            // When the previous room is turned 90 or 270 degrees locally, its RoomSquare x and y
            // are swapped to get its world footprint.
            float x = curroomlocalrot == 0 | curroomlocalrot == 180 ? currentLevel[count - 1].RoomSquare.x : currentLevel[count - 1].RoomSquare.y;
            float z = curroomlocalrot == 0 | curroomlocalrot == 180 ? currentLevel[count - 1].RoomSquare.y : currentLevel[count - 1].RoomSquare.x;

            // Half the previous room's extent in the exit direction: +z for 0, -z for 180, -x for
            // 90, +x for 270. A room 10 deep exiting at 0 moves the new room 5 units along z.
            float x1 = curroomrot == 270 ? x / 2 : curroomrot == 90 ? -x / 2 : 0;
            float z1 = curroomrot == 0 ? z * 0.5f : curroomrot == 180 ? -z * 0.5f : 0;

            float p = currentLevel[count - 1].Exit.transform.localPosition.x;

            float p1 = currentLevel[count].Enter.transform.localPosition.x;

            currentLevel[count].transform.position = currentLevel[count - 1].transform.position + new Vector3(x1 != 0 ? x1 : 0, 0, z1 != 0 ? z1 : 0);

            currentLevel[count].transform.localEulerAngles = new Vector3(0, nextroomrotdif, 0);

            float pdx = 0;
            float pdz = 0;

            // Adds half the new room's extent on the same axis, with the same sign. RoomSquare.x
            // is used when its Enter wall is at 90 or 270, and RoomSquare.y at 0 or 180. For
            // example, curroomrot 0, nextroomrot 0 and depth 8 give pdz = 4.
            if (curroomrot == 0) {
                pdz = (nextroomrot == 90 ? currentLevel[count].RoomSquare.x * 0.5f : nextroomrot == 270 ? currentLevel[count].RoomSquare.x * 0.5f : 0)
                + (nextroomrot == 0 ? currentLevel[count].RoomSquare.y * 0.5f : nextroomrot == 180 ? currentLevel[count].RoomSquare.y * 0.5f : 0);
            }
            else if (curroomrot == 180) {
                pdz = -(nextroomrot == 90 ? currentLevel[count].RoomSquare.x * 0.5f : nextroomrot == 270 ? currentLevel[count].RoomSquare.x * 0.5f : 0)
                - (nextroomrot == 0 ? currentLevel[count].RoomSquare.y * 0.5f : nextroomrot == 180 ? currentLevel[count].RoomSquare.y * 0.5f : 0);
            }
            else if (curroomrot == 90) {
                pdx = -(nextroomrot == 90 ? currentLevel[count].RoomSquare.x * 0.5f : nextroomrot == 270 ? currentLevel[count].RoomSquare.x * 0.5f : 0)
                - (nextroomrot == 0 ? currentLevel[count].RoomSquare.y * 0.5f : nextroomrot == 180 ? currentLevel[count].RoomSquare.y * 0.5f : 0);
            }
            else if (curroomrot == 270) {
                pdx = (nextroomrot == 90 ? currentLevel[count].RoomSquare.x * 0.5f : nextroomrot == 270 ? currentLevel[count].RoomSquare.x * 0.5f : 0)
                + (nextroomrot == 0 ? currentLevel[count].RoomSquare.y * 0.5f : nextroomrot == 180 ? currentLevel[count].RoomSquare.y * 0.5f : 0);
            }
            else {
                print("None");
            }


            // On the axis with no pd offset, the door x-offsets p and p1 are added, negated for
            // 180 and 270, so the two doors line up. For example, with an exit at x = 1, an
            // entrance at x = 0.5 and curroomrot 0, x increases by 1.5.
            currentLevel[count].transform.localPosition += new Vector3(pdx != 0 ? pdx : curroomrot == 0 ? p + p1 : curroomrot == 180 ? -p - p1 : 0, 0, pdz != 0 ? pdz : curroomrot == 90 ? p + p1 : curroomrot == 270 ? -p - p1 : 0);
        }
        // When the fourth room is made, count is 3: room 0 is deactivated and returned to the
        // pool, and room 1's Enter wall is made solid. The slot is set to null, not removed, so
        // later indexes stay valid.
        if (prm.currentGenerateNumberOfRoom > 3) {
            currentLevel[count - 3].gameObject.SetActive(false);
            currentLevel[count - 2].Enter.parentWall.SetSolidWall();
            sourceRooms.Add(currentLevel[count - 3]);
            currentLevel[count - 3] = null;
        }
    }
    public void GenerateRoom(Room _room, Transform parent, Vector3 curpos)
    {
        _room.transform.localPosition = curpos;
    }
    /// <summary>
    /// Lays out the Level's rooms in order with the same door-matching math. The first room is
    /// placed at z = depth/2, with no -4 shift.
    /// </summary>
    public void GenerateLevel(Level level) {
        bool _continue = true;
        for (int i = 0; i < level.rooms.Count; i++)
        {
            level.rooms[i].transform.rotation = Quaternion.identity;
            if (_continue)
            {

                if (i == 0)
                {
                    level.rooms[i].transform.localPosition = new Vector3(0, 0, level.rooms[i].RoomSquare.y / 2);
                }
                else
                {

                    int curroomrot = Mathf.RoundToInt((1080f - (int)level.rooms[i - 1].Exit.parentWall.transform.eulerAngles.y) / 90f) % 4 * 90;

                    int nextroomrot = Mathf.RoundToInt((1080f - (int)level.rooms[i].Enter.parentWall.transform.eulerAngles.y) / 90f) % 4 * 90;

                    int nextroomrotdif = (-curroomrot + 180) + nextroomrot;

                    int curroomlocalrot = Mathf.RoundToInt((1080f - (int)level.rooms[i - 1].Exit.parentRoom.transform.localEulerAngles.y) / 90f) % 4 * 90;

                    float x = curroomlocalrot == 0 | curroomlocalrot == 180 ? level.rooms[i - 1].RoomSquare.x : level.rooms[i - 1].RoomSquare.y;
                    float z = curroomlocalrot == 0 | curroomlocalrot == 180 ? level.rooms[i - 1].RoomSquare.y : level.rooms[i - 1].RoomSquare.x;

                    float x1 = curroomrot == 270 ? x / 2 : curroomrot == 90 ? -x / 2 : 0;
                    float z1 = curroomrot == 0 ? z * 0.5f : curroomrot == 180 ? -z * 0.5f : 0;

                    float p = level.rooms[i - 1].Exit.transform.localPosition.x;

                    float p1 = level.rooms[i].Enter.transform.localPosition.x;

                    level.rooms[i].transform.position = level.rooms[i - 1].transform.position + new Vector3(x1 != 0 ? x1 : 0, 0, z1 != 0 ? z1 : 0);

                    level.rooms[i].transform.localEulerAngles = new Vector3(0, nextroomrotdif, 0);

                    float pdx = 0;
                    float pdz = 0;

                    if (curroomrot == 0)
                    {
                        pdz = (nextroomrot == 90 ? level.rooms[i].RoomSquare.x * 0.5f : nextroomrot == 270 ? level.rooms[i].RoomSquare.x * 0.5f : 0)
                        + (nextroomrot == 0 ? level.rooms[i].RoomSquare.y * 0.5f : nextroomrot == 180 ? level.rooms[i].RoomSquare.y * 0.5f : 0);
                    }
                    else if (curroomrot == 180)
                    {
                        pdz = -(nextroomrot == 90 ? level.rooms[i].RoomSquare.x * 0.5f : nextroomrot == 270 ? level.rooms[i].RoomSquare.x * 0.5f : 0)
                        - (nextroomrot == 0 ? level.rooms[i].RoomSquare.y * 0.5f : nextroomrot == 180 ? level.rooms[i].RoomSquare.y * 0.5f : 0);
                    }
                    else if (curroomrot == 90)
                    {
                        pdx = -(nextroomrot == 90 ? level.rooms[i].RoomSquare.x * 0.5f : nextroomrot == 270 ? level.rooms[i].RoomSquare.x * 0.5f : 0)
                        - (nextroomrot == 0 ? level.rooms[i].RoomSquare.y * 0.5f : nextroomrot == 180 ? level.rooms[i].RoomSquare.y * 0.5f : 0);
                    }
                    else if (curroomrot == 270)
                    {
                        pdx = (nextroomrot == 90 ? level.rooms[i].RoomSquare.x * 0.5f : nextroomrot == 270 ? level.rooms[i].RoomSquare.x * 0.5f : 0)
                        + (nextroomrot == 0 ? level.rooms[i].RoomSquare.y * 0.5f : nextroomrot == 180 ? level.rooms[i].RoomSquare.y * 0.5f : 0);
                    }
                    else
                    {
                        print("None");
                    }


                    level.rooms[i].transform.localPosition += new Vector3(pdx != 0 ? pdx : curroomrot == 0 ? p + p1 : curroomrot == 180 ? -p - p1 : 0, 0, pdz != 0 ? pdz : curroomrot == 90 ? p + p1 : curroomrot == 270 ? -p - p1 : 0);

                }
                // Door converts to false when it is missing, so after a room with no Exit, later
                // rooms only have their rotation reset.
                _continue = _continue && level.rooms[i].Exit;
            }
        }
    }
   
    void Update() {
        if (!Application.isPlaying) {

        }
    }

    /// <summary>
    /// Any object whose collider enters this trigger is deactivated.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        other.gameObject.SetActive(false);
    }

}
