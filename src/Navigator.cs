/*
 * Moves an actor through a NavMeshAgent and reports which way it faces. Init enables and warps the
 * agent and resets all state. SetDestination, Pause and Resume steer the agent. Update measures
 * the flattened movement each frame to derive RelativeSpeed, and raises OnDirectionChangedEvent
 * when the movement turns more than 30 degrees away from the stored direction.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class Navigator : MonoBehaviour
{
    private const float DIRECTION_CHANGE_ANGLE = 30f;
    private const float MOVEMENT_THRESHOLD = 0.001f;

    public delegate void OnDirectionChangedListener(Vector3 direction);

    public event OnDirectionChangedListener OnDirectionChangedEvent;

    private NavMeshAgent m_Agent;
    private Vector3 m_Destination;
    private Vector3 m_LastPosition;
    /// <summary>
    /// This is the starting facing, so the first automatic event needs movement more than 30
    /// degrees away from it.
    /// </summary>
    private Vector3 m_Direction = Actor.DIRECTION_SOUTH;
    private float m_CurrentSpeed;

    public NavMeshAgent Agent
    {
        get
        {
            if (m_Agent == null)
            {
                m_Agent = GetComponent<NavMeshAgent>();
            }
            return m_Agent;
        }
    }

    public bool IsPaused { get; private set; }

    // The update switch: while on, the direction follows the movement.
    public bool IsUpdateEnabled { get; set; }

    public bool IsActive
    {
        get { return Agent.enabled; }
        set { Agent.enabled = value; }
    }

    public bool TargetUnReachable { get; set; }

    public float RelativeSpeed
    {
        // For example, 1.5 units per second at agent speed 2 gives 0.75; a zero agent speed
        // returns 0 instead of dividing by zero.
        get { return Agent.speed > 0f ? Mathf.Clamp01(m_CurrentSpeed / Agent.speed) : 0f; }
    }

    public void Init(Vector3 position)
    {
        IsActive = true;
        Agent.Warp(position);

        m_Destination = position;
        m_LastPosition = position;
        m_CurrentSpeed = 0f;

        IsPaused = false;
        IsUpdateEnabled = true;
        TargetUnReachable = false;
    }

    public Vector3 GetDestination()
    {
        return m_Destination;
    }

    public bool SetDestination(Vector3 destination)
    {
        m_Destination = destination;
        // Checked before the active test: an inactive agent makes IsReachable return false, so
        // TargetUnReachable ends up true.
        TargetUnReachable = !IsReachable(destination);

        if (!IsActive)
        {
            return false;
        }

        Agent.SetDestination(destination);
        return !TargetUnReachable;
    }

    public bool IsReachable(Vector3 destination)
    {
        if (!IsActive)
        {
            return false;
        }

        NavMeshPath path = new NavMeshPath();
        // Partial paths count as unreachable; only PathComplete passes.
        return Agent.CalculatePath(destination, path) && path.status == NavMeshPathStatus.PathComplete;
    }

    public void Pause()
    {
        IsPaused = true;

        if (IsActive)
        {
            Agent.isStopped = true;
        }
    }

    public void Resume(bool updateDirection = false, bool enableUpdate = false)
    {
        IsPaused = false;

        if (enableUpdate)
        {
            IsUpdateEnabled = true;
        }

        if (IsActive)
        {
            Agent.isStopped = false;
        }

        if (updateDirection)
        {
            // Faces the straight line to the stored destination, not the agent's path, when
            // resuming.
            TriggerDirectionChanged(m_Destination - transform.position);
        }
    }

    public void TriggerDirectionChanged(Vector3 direction)
    {
        direction.y = 0f;

        // Ignores near-zero or purely vertical vectors so the stored direction never becomes
        // zero-length.
        if (direction.magnitude < MOVEMENT_THRESHOLD)
        {
            return;
        }

        m_Direction = direction.normalized;

        if (OnDirectionChangedEvent != null)
        {
            OnDirectionChangedEvent(m_Direction);
        }
    }

    private void Update()
    {
        Vector3 movement = transform.position - m_LastPosition;
        movement.y = 0f;

        m_LastPosition = transform.position;
        // A zero deltaTime, as with time scale 0, gives speed 0 instead of a division by zero.
        m_CurrentSpeed = Time.deltaTime > 0f ? movement.magnitude / Time.deltaTime : 0f;

        if (IsUpdateEnabled && !IsPaused && movement.magnitude > MOVEMENT_THRESHOLD && Vector3.Angle(movement, m_Direction) > DIRECTION_CHANGE_ANGLE)
        {
            TriggerDirectionChanged(movement);
        }
    }
}
