/*
 * Each physics step, measures how far the suspension of the left and right wheels is extended and
 * pushes the two wheels in opposite directions in proportion to the difference. The compressed
 * side is lifted and the extended side pushed down, which reduces body lean.
 */
using UnityEngine;

public class AntiRollBar : MonoBehaviour
{

    public WheelCollider wheelL;
    public WheelCollider wheelR;
    public float antiRollVal = 5000.0f;

    // Use this for initialization
    void Start()
    {

    }

    // FixedUpdate runs once per physics step, so each step gets the force once
    void FixedUpdate()
    {
        WheelHit hit;
        float travelL = 1.0f;
        float travelR = 1.0f;

        bool groundedL = wheelL.GetGroundHit(out hit);
        // Travel is the fraction of suspension extension, from 0 when fully compressed to 1 when
        // fully extended, and a wheel off the ground keeps 1. Example: a hit 0.55 below the wheel,
        // radius 0.4 and suspension 0.3 give (0.55-0.4)/0.3 = 0.5.
        if (groundedL)
            travelL = (-wheelL.transform.InverseTransformPoint(hit.point).y - wheelL.radius) / wheelL.suspensionDistance;

        bool groundedR = wheelR.GetGroundHit(out hit);
        if (groundedR)
            travelR = (-wheelR.transform.InverseTransformPoint(hit.point).y - wheelR.radius) / wheelR.suspensionDistance;

        // Example: travelL 0.8, travelR 0.5 and antiRollVal 5000 give 1500, so the left wheel gets
        // 1500 downward and the right 1500 upward.
        float antiRollForce = (travelL - travelR) * antiRollVal;
        if (groundedL)
            GetComponent<Rigidbody>().AddForceAtPosition(wheelL.transform.up * -antiRollForce,
                                          wheelL.transform.position);
        if (groundedR)
            GetComponent<Rigidbody>().AddForceAtPosition(wheelR.transform.up * antiRollForce,
                                         wheelR.transform.position);
    }
}
