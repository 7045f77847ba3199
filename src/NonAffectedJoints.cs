using UnityEngine;
 
/**
*This class is used just to store the adress to non-affected joints
*/
[System.Serializable]
public class NonAffectedJoints
{
    /// <summary>
    /// Serializable so that lists of joints show and save in the inspector.
    /// </summary>
    public Transform joint;
    public float effect;
}
