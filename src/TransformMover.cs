/*
 * Moves a ground transform, and optionally a flying transform above it, from the ground
 * transform's current position to a target position. MoveToPos sets up the move, and Update
 * advances it only during the action phase. Update moves the ground transform along a straight
 * line by the fraction timer/flightDuration and adds a gravity-driven vertical offset to the
 * flying transform. When the time is used up, both transforms snap to the target. JumpToPos places
 * the transforms at once and clears the move state that MoveToPos and Update share (startPos,
 * diffVector, isMoving, vertical speed and offset). The timer and the vertical speed both scale
 * with general.gameSpeed / 1000.
 */
using UnityEngine;

public class TransformMover : MonoBehaviour
{
    [HideInInspector]
    public Transform traFly;
    [HideInInspector]
    public Transform traGround;
    [HideInInspector]
    public Vector3 targetPosVisual;
    [HideInInspector]
    public float flightDuration;
    Vector3 startPos;
    Vector3 diffVector;
    /// <summary>
    /// A value above 0 means Update is interpolating toward targetPosVisual.
    /// </summary>
    [HideInInspector]
    public int isMoving;
    float gravity;
    MovingMode movingMode;
    float initialVisualVspeed;
    float visualVspeed;
    float yOffset;
    int hasFlyingObject;
    int errorsShown;
    float timer;

    General general;
    ManagePhases managePhases;
    Net net;

    public void OnEnable()
    {
        GameObject managerGO = GameObject.Find("Manager");
        general = managerGO.GetComponent<General>();
        managePhases = managerGO.GetComponent<ManagePhases>();
        net = managerGO.GetComponent<Net>();
        timer = 0;
    }
    public void MoveToPos(Vector3 realStartPosNoAngle, Vector3 targetV3NoAngle, float speedInTransformUnits, float tgravity, int thasFlyingObject, MovingMode movingMode)
    {
        if (traGround == null || (thasFlyingObject > 0 && traFly == null))
        {
            Debug.LogError("transform null");
            return;
        }

        // Only y is scaled by general.angleY / 1000, so angleY 500 turns a target y of 4 into 2. x
        // passes through unchanged and z is set to 0.
        Vector3 targetV3Visual = new Vector3(targetV3NoAngle.x, targetV3NoAngle.y * general.angleY / 1000, 0); //No need to angle Z as it is in use as form of y axis
        this.movingMode = movingMode;
        gravity = tgravity;
        hasFlyingObject = thasFlyingObject;
        startPos = traGround.position;
        timer = 0;
        targetPosVisual = targetV3Visual;

        // When the start already equals the target, isMoving and diffVector keep their previous
        // values.
        if (startPos != targetPosVisual)
        {
            isMoving = 1;
            diffVector = targetPosVisual - startPos;
        }

        if (movingMode == MovingMode.angled) //not for movingmode nomove
        {
            // After the units cancel, flightDuration is distance / speedInTransformUnits. For
            // example, a distance of 10 at speed 5 gives 2 (as long as the 0.0001 floor does not
            // apply). Distance is measured on the unscaled positions, so angleY does not change
            // the duration.
            float speedPerSec = speedInTransformUnits * net.dTime / 1000;
            speedPerSec = Mathf.Max(0.0001f, speedPerSec);
            float distance;
            distance = (targetV3NoAngle - realStartPosNoAngle).magnitude;
            flightDuration = distance / speedPerSec * net.dTime / 1000;

            if (float.IsNaN(flightDuration))
            {
                errorsShown++;
                Debug.LogError("traveltine NaN");
                return;
            }
            // The floor keeps the timer / flightDuration division in Update away from zero.
            flightDuration = Mathf.Max(0.01f, flightDuration);

            // The starting vertical speed has the opposite sign to gravity, so yOffset first moves
            // against gravity and is then pulled back as Update adds gravity each frame.
            initialVisualVspeed = -0.5f * gravity * flightDuration * general.gameSpeed / 1000;
            visualVspeed = initialVisualVspeed;
            yOffset = 0;

        }
    }

    void Update()
    {
        // Outside Phase.action, neither the timer nor the transforms advance, so a move pauses
        // where it is.
        if (managePhases.phase != Phase.action)
        {
            return;
        }
        // The timer is in scaled time; at gameSpeed 1000 it runs at real-time speed. It is
        // compared with flightDuration, which MoveToPos computes in the same units.
        timer += Time.deltaTime * general.gameSpeed / 1000;

        if (isMoving > 0)
        {
            if (timer < flightDuration)
            {
                float elapsedFraction = Mathf.Min(1, timer / flightDuration);

                // The ground position is a linear blend: at a fraction of 0.25 it sits a quarter
                // of diffVector from startPos.
                Vector3 newPos = startPos + elapsedFraction * diffVector;
                Vector3 flyPos = newPos;
                // Only flyPos receives the vertical offset; traGround stays on the straight line.
                if (gravity != 0)
                {
                    float gravityPerSec = gravity * general.gameSpeed / 1000;
                    visualVspeed += gravityPerSec * Time.deltaTime * general.gameSpeed / 1000;
                    yOffset += visualVspeed / 1000;
                    flyPos.y += yOffset;
                }
                if (!float.IsNaN(newPos.x) && !float.IsNaN(newPos.y))
                {
                    traGround.position = newPos;
                    if (hasFlyingObject > 0)
                    {
                        traFly.position = flyPos;
                    }
                }
                else
                {
                    errorsShown++;
                    Debug.LogError("Transform position x: " + flyPos.x.ToString() + " y: " + flyPos.y.ToString() + " (showing once per transformmover)");
                }
            }
            else
            {
                // Once the timer reaches flightDuration, both transforms are placed exactly on the
                // target. The flying transform loses its offset at that point.
                isMoving = 0;
                if (!float.IsNaN(targetPosVisual.x) && !float.IsNaN(targetPosVisual.y))
                {
                    traGround.position = targetPosVisual;
                    if (hasFlyingObject > 0)
                    {
                        traFly.position = targetPosVisual;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Teleports the transforms and stops any running move, so Update no longer interpolates.
    /// traFly moves if either this call's flag or the flag stored by the last MoveToPos is set.
    /// </summary>
    public void JumpToPos(Vector3 v3Visual, int thasFlyingObject = 0)
    {
        if (traGround == null || (thasFlyingObject > 0 && traFly == null))
        {
            Debug.LogError("transform null");
            return;
        }
        if (!float.IsNaN(v3Visual.x) && !float.IsNaN(v3Visual.y))
        {
            traGround.position = v3Visual;
        }
        if ((thasFlyingObject > 0 || hasFlyingObject > 0) && traFly != null)
        {
            traFly.position = v3Visual;
        }
        // Start and target are read back from traGround, so a NaN input that was rejected above
        // leaves both at the transform's unchanged position.
        targetPosVisual = traGround.position; ;
        startPos = traGround.position;
        diffVector = Vector3.zero;
        visualVspeed = 0;
        yOffset = 0;
        isMoving = 0;
    }


}
