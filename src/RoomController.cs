/*
 * Switches the scene between the rooms listed in Rooms, one active at a time, through the
 * singleton I. Changeroom does nothing if the target is already current. Otherwise it resets the
 * bear's animation and eating state, stops any running need fills, and activates the target room.
 * It then moves the bear to that room's anchor and starts its sleep or normal behaviour. The
 * numbered wrappers also set each room's looping sound.
 */
using UnityEngine;

public class RoomController: MonoBehaviour
{
    public static RoomController I;
    /// <summary>
    /// 0 - предбанник, 1 - кухня, 2 - прихожая, 3 - спальня
    /// </summary>
    public GameObject[] Rooms;
    public int CurrentRoom;
    public Transform Bear;
    public Transform[] RoomPositions;
    BearBehaviour BearAnim;
    public BadroomController Badroom;
    public KitchenController Kitchen;
    void Awake()
    {
        I = this;
    }
    public void Changeroom(int roomNumber)
    {
        if (CurrentRoom != roomNumber)
        {
            if (roomNumber == 3)
                BearBehaviour.I.Bear.Play("Sleep");
            else
            {
                BearBehaviour.I.Bear.Play("Idle");
                BearBehaviour.I.Bear.SetInteger("State",0);
            }
            if (roomNumber == 1)
            {
                // Entering room 1 moves any food object back under the grid and asks the grid to
                // lay out again.
                if (Kitchen.food != null)
                    Kitchen.food.transform.parent = Kitchen.grid.transform;
                    
                Kitchen.grid.GetComponent<UIGrid>().repositionNow = true;
            }
            AudioManager.I.StopSound();
            BearBehaviour.I.EatCount = BearBehaviour.I.EatTimes;
            BearBehaviour.I.up = true;
            foreach (GameObject room in Rooms)
            {
                room.SetActive(false);
            }
            foreach(Need need in NeedsController.I.Needs)
            {
                if (need.isSatisfaction)
                    need.Satisfaction(true);
            }
            // Leaving room 3 switches its light when Badroom.active is false.
            if (CurrentRoom == 3 && !Badroom.active)
                Badroom.SwitchLight();
            Rooms[roomNumber].SetActive(true);
            // CurrentRoom must be updated before RefreshBearPosition, which reads it to pick the
            // anchor.
            CurrentRoom = roomNumber;
            RefreshBearPosition();

            if (roomNumber == 3)
                BearAnim.Sleep();
            else
                BearAnim.Init();
        }
    }
    public void RefreshBearPosition()
    {
        Bear.position = RoomPositions[CurrentRoom].position;
        // The bear keeps its x and z tilt, and its yaw is set to 180.
        Bear.rotation = Quaternion.Euler(Bear.transform.rotation.eulerAngles.x, 180, Bear.transform.rotation.eulerAngles.z);
    }
    public void Changeroom0()
    {
        Changeroom(0);
        AudioManager.I.StopLoopSound();
    }
    public void Changeroom1()
    {
        Changeroom(1);
        // The loop sound changes even when Changeroom returned early because the room was already
        // current.
        AudioManager.I.PlayLoopSound(AudioClips.I.sounds[1]);
    }
    public void Changeroom2()
    {
        Changeroom(2);
        AudioManager.I.PlayLoopSound(AudioClips.I.sounds[2]); 
    }
    public void Changeroom3()
    {
        Changeroom(3);
        AudioManager.I.StopLoopSound();
    }
    void Start()
    {
        // BearAnim must be set before Changeroom, which calls it at the end. While CurrentRoom is
        // still 0, its default, the call that follows returns at once and activates nothing.
        BearAnim = GetComponent<BearBehaviour>();
        Changeroom(0);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
