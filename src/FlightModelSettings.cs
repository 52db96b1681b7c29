/*
 * Serializable holder pairing a lift coefficient curve with a drag coefficient.
 */
using UnityEngine;

[System.Serializable]
public class FlightModelSettings
{
    public AnimationCurve liftCoefficient;
    public float dragCoefficient = 0.05f;
}
