/*
 * Raises a platform by driving a PlatformController on the same object whenever a "Player"-tagged
 * collider is on it. Start records the rest and raised positions and queues a move up with the
 * controller paused. Each frame, a recent trigger keeps a short time window open. The selected
 * movement type then decides how that window moves or pauses the platform. StayTriggered makes the
 * first trigger last for good.
 */
using UnityEngine;

public class MoveUpAndDown : MonoBehaviour
{
    public float MoveHeight = 4, TriggerPadding = 3;
    public bool StayTriggered;

    private Vector3 StartPosition, HighPosition;
    /// <summary>
    /// Starting at -10 means the window (-10 + 3 = -7 with the default padding) is already closed
    /// at time 0, so the platform waits for the player.
    /// </summary>
    private float TimelastTriggered = -10;

    private bool AlreadyTriggered;

    public bool TriggeredYet
    {
        get { return AlreadyTriggered; }
    }

    public MovementTypes movementType;

    public enum MovementTypes
    {
        DownWhenInactive,
        PauseWhileInactive,
        UpAndStay,
    }

    private PlatformController platformController;

    void Start()
    {
        platformController = gameObject.GetComponent<PlatformController>();
        StartPosition = gameObject.transform.position;
        HighPosition = StartPosition + Vector3.up * MoveHeight;
        // MoveTo also records the current position as the controller's origin; PauseWhileInactive
        // later uses it through Return.
        platformController.MoveTo(HighPosition);
        platformController.Active = false;
    }

    void Update()
    {
        // Once AlreadyTriggered is set, StayTriggered refreshes the timestamp every frame, so the
        // window never closes again.
        if ((StayTriggered && AlreadyTriggered) || platformController.IsPresent("Player"))
        {
            TimelastTriggered = Time.time;
        }

        switch (movementType)
        {
            case MovementTypes.DownWhenInactive:
                // The window stays open for TriggerPadding seconds after the last trigger: last
                // trigger at 12.0 with padding 3 keeps it open until 15.0.
                if (TimelastTriggered + TriggerPadding > Time.time)
                {
                    // MoveTo is reissued every frame, so the target flips back to StartPosition as
                    // soon as the window closes.
                    platformController.MoveTo(HighPosition);
                    platformController.Active = true;
                    AlreadyTriggered = true;
                }
                else
                {
                    platformController.MoveTo(StartPosition);
                    platformController.Active = true;
                }
                break;

            case MovementTypes.PauseWhileInactive:
                if (TimelastTriggered + TriggerPadding > Time.time)
                {
                    // Each Return swaps origin and destination, so the platform shuttles between
                    // the rest and raised positions while the window is open.
                    if (platformController.Idle)
                    {
                        platformController.Return();
                    }
                    platformController.Active = true;
                    AlreadyTriggered = true;
                }
                else
                {
                    platformController.Active = false;
                }
                break;

            // The only MoveTo here is the one from Start, so this mode rises once and then stays
            // at the raised position.
            case MovementTypes.UpAndStay:
                if (TimelastTriggered + TriggerPadding > Time.time)
                {
                    platformController.Active = true;
                    AlreadyTriggered = true;
                }
                else
                {
                    platformController.Active = false;
                }
                break;

            default:
                break;
        }
    }
}
