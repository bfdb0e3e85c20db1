using UnityEngine;

public class DungeonFloorObject : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Faces the party but keeps only the yaw, so the object stays upright.
        transform.LookAt(DungeonManager.Instance.dungeonPartyMover.position);
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z);
    }
}
