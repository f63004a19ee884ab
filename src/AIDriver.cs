using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Steers a car along the child nodes of Track whose names start with "TrackNode(", in hierarchy
/// order, and stops after the last one.
/// </summary>
public class AIDriver : MonoBehaviour
{
    private int CurrNode = 0;   // current node
    private List<Vector3> TrackNodes = new List<Vector3>();    // a list of track nodes
    private Vector3 NextPos;     // next node position
    private Vector3 CurrPos;     // current position
    private float Angle;        // angle

    public Transform Track;     // track reference;
    /// <summary>
    /// Moved every frame without deltaTime, so the real speed depends on frame rate: 0.03 at 60 fps
    /// is 1.8 units per second.
    /// </summary>
    private float Speed = 0.03f;

    void Start()
    {
        if (Track == null)
        {
            return;
        }

        // GetComponentsInChildren also returns Track itself, so the name filter is what keeps the
        // parent out of the node list.
        Transform[] Nodes = Track.GetComponentsInChildren<Transform>();

        if (Nodes != null)
        {
            // if found nodes included in the current track
            foreach (Transform Node in Nodes)
            {
                if (Node != null && Node.name.IndexOf("TrackNode(") == 0)
                {

                    // if name starts with TrackNode(
                    TrackNodes.Add(new Vector3(Node.position.x, Node.position.y, Node.position.z));
                }
            }
        }

        // save track node position
        NextPos = TrackNodes[CurrNode];
    }

    // Update is called once per frame
    void Update()
    {
        // save current position
        CurrPos = transform.position;

        // calculate angle between two positions
        Angle = Mathf.Atan2(
            NextPos.z - CurrPos.z,
            NextPos.x - CurrPos.x
        );

        // Angle above is never used for steering; the turn comes only from the side offset of the
        // next node measured below.
        float FixAngle = 0f;
        Vector3 RelativeWaypointPosition = new Vector3(
            NextPos.x - CurrPos.x,
            NextPos.y - CurrPos.y,
            NextPos.z - CurrPos.z);

        // Dot with the car's left axis gives how far the node lies to the left (positive) or right
        // (negative), in world units.
        float value_dot =
            Vector3.Dot(RelativeWaypointPosition, -transform.right);
        // The 0.01 dead band stops jitter when the node is almost straight ahead; the turn is
        // capped at 0.2 degrees per frame, so an offset of 5 still turns only 0.2.
        if (value_dot < -0.01f)
        {
            FixAngle = -value_dot;
            if (FixAngle > 0.2f)
            {
                FixAngle = 0.2f;
            }
            transform.Rotate(Vector3.up, FixAngle);
        }
        else if (value_dot > 0.01f)
        {
            FixAngle = value_dot;
            if (FixAngle > 0.2f)
            {
                FixAngle = 0.2f;
            }
            transform.Rotate(Vector3.up, -FixAngle);
        }

        // move car once ahead 
        transform.Translate(0f, 0f, Speed);

        // measure distance between two nodes
        float WaypointDistance = Vector2.Distance(new Vector2(CurrPos.x, CurrPos.z), new Vector2(NextPos.x, NextPos.z));

        // Distance is taken on the ground plane only, so a node above or below the car still
        // counts as reached within 3 units.
        if (WaypointDistance < 3f)
        {
            // increase to next node
            CurrNode++;

            // if next node reachable
            if (CurrNode < TrackNodes.Count)
            {
                // save next node position
                NextPos = TrackNodes[CurrNode];

                // say I have next node
                Debug.Log("Next node");
            }
            else
            {
                // say I idled
                Debug.Log("Target reached");
                // With Speed zero the car stops but keeps steering toward the last node each
                // frame.
                this.Speed = 0;
            }
        }

    }
}
