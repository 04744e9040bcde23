/*
 * Rocks an object back and forth between two tilt angles once its linked PushButton is pressed. It
 * can also slide a second object, the tongue, in step with the tilt. Start builds the two tilt
 * rotations and the two tongue end positions for the chosen axis. Update alternates direction
 * between the two tilts and places the tongue by how far the rotation has gone. DestroyAll opens a
 * short static window in which every instance destroys itself.
 */
using UnityEngine;

public class SeeSaw : MonoBehaviour
{
    public float MinTiltAngle = 79;
    public float MaxTiltAngle = 101;

    Vector3 minWagglePos;
    Vector3 maxWagglePos;

    /// <summary>
    /// Picks the rotation axis and the tongue's slide axis in Start; Y and Z both slide along world
    /// right.
    /// </summary>
    public Axii axis = Axii.Z;
    public float tiltSpeed = 1f;

    public float MinWaggle = -4;
    public float MaxWaggle = 4;

    public enum Axii
    {
        X,
        Y,
        Z
    }

    enum Directions
    {
        Increase,
        Decrease
    }

    /// <summary>
    /// Starts as Increase, the enum's default value, so the first swing heads toward maxTilt.
    /// </summary>
    Directions direction;

    Quaternion minTilt;
    Quaternion maxTilt;

    public GameObject button;
    public GameObject waggleTongue;

    static float euthinasiaTimer = 0;
    static bool euthinasia = false;

    // Use this for initialization
    void Start()
    {
        Vector3 rotationAxis;
        Vector3 waggleAxis;
        switch (axis)
        {
            case Axii.X:
                rotationAxis = Vector3.left;
                waggleAxis = Vector3.forward;
                break;
            case Axii.Y:
                rotationAxis = Vector3.up;
                waggleAxis = Vector3.right;
                break;
            case Axii.Z:
                rotationAxis = Vector3.forward;
                waggleAxis = Vector3.right;
                break;
            default:
                rotationAxis = Vector3.forward;
                waggleAxis = Vector3.right;
                break;
        }

        // Both tilts are absolute local rotations about the axis, 79 and 101 degrees by default,
        // not offsets from the starting rotation.
        minTilt = Quaternion.AngleAxis(MinTiltAngle, rotationAxis);
        maxTilt = Quaternion.AngleAxis(MaxTiltAngle, rotationAxis);

        if (waggleTongue)
        {
            // The tongue's range runs from 4 units before to 4 after its starting position along
            // the slide axis.
            minWagglePos = waggleTongue.gameObject.transform.position + (waggleAxis * MinWaggle);
            maxWagglePos = waggleTongue.gameObject.transform.position + (waggleAxis * MaxWaggle);
        }
    }

    static float PercentOfRotation(Quaternion CurrentRotation, Quaternion StartRotation, Quaternion EndRotation)
    {
        // The result is the share of the path covered from StartRotation. At 90 degrees between 79
        // and 101, that is 11 / (11 + 11) = 0.5.
        float stepThere = Quaternion.Angle(CurrentRotation, StartRotation);
        float stepTheRest = Quaternion.Angle(CurrentRotation, EndRotation);

        float totalRotation = stepTheRest + stepThere;
        return (stepThere / (totalRotation));
    }

    Vector3 CalculateWagglePos(Vector3 minWagglePos, Vector3 maxWagglePos, float percentThere)
    {
        // A fraction of 0 returns maxWagglePos and 1 returns minWagglePos, so the tongue is at the
        // max end when the tilt is at minTilt.
        return (((minWagglePos - maxWagglePos) * percentThere) + (maxWagglePos));
    }

    /// <summary>
    /// Same 0.1 second self-destroy window as the rocks, but with separate static fields.
    /// </summary>
    public static void DestroyAll()
	{
		euthinasia = true;
		euthinasiaTimer = Time.time + .1f;
	}



    // Update is called once per frame
    void Update()
    {
        if (euthinasiaTimer > 0 && euthinasiaTimer < Time.time)
        {
            euthinasiaTimer = 0;
            euthinasia = false;
        }
        if (euthinasia)
        {
            Destroy(gameObject);
        }
        // Requires button to be set and to carry a PushButton; nothing moves until it reports
        // Pushed.
        if (button.gameObject.GetComponent<PushButton>().Pushed)
        {
            switch (direction)
            {
                case Directions.Increase:
                    // Rotates at tiltSpeed degrees per second and reverses once within 2 degrees
                    // of the target tilt.
                    if (Quaternion.Angle(gameObject.transform.localRotation, maxTilt) > 2)
                    {
                        gameObject.transform.localRotation = Quaternion.RotateTowards(gameObject.transform.localRotation,
                                                                                      maxTilt,
                                                                                      tiltSpeed * Time.deltaTime);
                    }
                    else
                    {
                        direction = Directions.Decrease;
                    }
                    break;
                case Directions.Decrease:
                    if (Quaternion.Angle(gameObject.transform.localRotation, minTilt) > 2)
                    {
                        gameObject.transform.localRotation = Quaternion.RotateTowards(gameObject.transform.localRotation,
                                                                                      minTilt,
                                                                                      tiltSpeed * Time.deltaTime);
                    }
                    else
                    {
                        direction = Directions.Increase;
                    }
                    break;
            }
            if (waggleTongue)
            {
                // The tongue is placed from the current rotation each frame, so it follows the
                // tilt rather than moving on its own.
                float rotationDone = PercentOfRotation(gameObject.transform.localRotation, minTilt, maxTilt);
                waggleTongue.gameObject.transform.position = CalculateWagglePos(minWagglePos, maxWagglePos, rotationDone);
            }
        }
    }
}
