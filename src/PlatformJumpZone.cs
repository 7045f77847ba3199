/*
 * When the Player enters, the inherited dog is forced to jump, with this zone in its JumpingPoints
 * only during the ForceJump(true) call.
 */
using UnityEngine;

public class PlatformJumpZone : JumpPoint 
{
    public void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            dog.JumpingPoints.Add(this);
            dog.ForceJump(true);
            dog.JumpingPoints.Remove(this);
        }
    }

    void OnTriggerExit (Collider coll)
    {
        
    }

}
