/*
 * Manages two waiting queues of actors in front of an interactable object and turns queue
 * positions into world positions. Callers pick a queue with an int: any value above zero selects
 * the second queue, and zero or below selects the first. Init must run before any queue property
 * is read, because the list of queues starts empty. Asking for a waiting index adds the actor to
 * the back of the queue, and Next removes the head once its turn ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Interactable : Indicatable
{
    public bool IsLocked;

    /// <summary>
    /// Holds the two queues and stays empty until Init fills it, so Queue1 and Queue2 throw before
    /// then.
    /// </summary>
    private List<List<Actor>> m_Actors = new List<List<Actor>>();
    
    public Vector3 QueueDirection = new Vector3(0, 0, 1);

    public float QueueOffset = 0.3f;

    public List<Actor> Queue1
    {
        get { return m_Actors[0]; }
        set { m_Actors[0] = value; }
    }

    public List<Actor> Queue2
    {
        get { return m_Actors[1]; }
        set { m_Actors[1] = value; }
    }

    public int ActorCount { get { return m_Actors[0].Count + m_Actors[1].Count; } }

    public override void Init(Entity entity)
    {
        base.Init(entity);

        m_Actors = new List<List<Actor>>
        {
            new List<Actor>(),
            new List<Actor>()
        };
    }

    public abstract Vector3 GetAccessPoint(Actor actor, bool back = false, float offsetX = 0, float offsetY = 0);

    public virtual bool OnInteraction(Actor actor, Intent intent, out float duration)
    {
        duration = 0;
        return false;
    }

    public bool Next(int queue = 0)
    {
        List<Actor> targetQueue = queue > 0 ? Queue2 : Queue1;

        // Unlocks even when the queue is empty and nothing is removed.
        IsLocked = false;

        if (targetQueue.NullOrEmpty()) return false;

        targetQueue.RemoveAt(0);
        return true;
    }

    public virtual void RemoveActor(Actor actor)
    {
        if (actor != null && Queue1.Contains(actor)) Queue1.Remove(actor);
        if (actor != null && Queue2.Contains(actor)) Queue2.Remove(actor);
    }

    public void RemoveEmptyActors(int queue = 0)
    {
        List<Actor> targetQueue = queue > 0 ? Queue2 : Queue1;

        // Drops null entries and actors whose current interactable is no longer this one, so stale
        // entries don't hold the head slot.
        List<Actor> remove = targetQueue
            .Where(actor => actor == null || actor.CurrentInteractable != this)
            .ToList();

        foreach (Actor actor in remove)
        {
            targetQueue.Remove(actor);
        }
    }

    public virtual bool CanInteract(Actor actor, int queue = 0)
    {
        // Also adds the actor to the back of the queue through GetWaitingIndex if it was not
        // already queued.
        return GetWaitingIndex(actor, queue) == 0;
    }

    public virtual int GetWaitingIndex(Actor actor, int queue = 0)
    {
        List<Actor> targetQueue = queue > 0 ? Queue2 : Queue1;

        RemoveEmptyActors(queue);

        int index = targetQueue.IndexOf(actor);

        // Add if not in queue
        if (index == -1)
        {
            targetQueue.Add(actor);
            index = targetQueue.Count - 1;
        }

        return index;
    }

    public virtual Vector3 GetWaitingPosition(Actor actor, int queue = 0)
    {
        List<Actor> targetQueue = queue > 0 ? Queue2 : Queue1;

        int index = targetQueue.IndexOf(actor);
        // An actor not yet queued is placed one slot past the last, e.g. index 2 for a queue of
        // two.
        index = index < 0 ? targetQueue.Count : index;

        // Find target interactable access
        Vector3 interactPosition = GetAccessPoint(actor);
        // A zero access point is returned as is, with no queue offset.
        if (interactPosition.Equals(Vector3.zero)) return interactPosition;

        // Spacing grows with market level: an offset of 0.3 at level 2 gives 0.3 + 0.4 = 0.7, so
        // index 2 sits 1.4 units along QueueDirection.
        float queueOffset = QueueOffset + 0.2f * Singleton<GameManager>.GetInstance().Market.Level;

        // Apply queue offset
        return interactPosition + QueueDirection * index * queueOffset;
    }

    public virtual Vector3 GetCenter()
    {
        // Shifts half a unit on x and z from the transform's position.
        return transform.position + new Vector3(0.5f, 0, 0.5f);
    }

    public virtual Vector3 GetLookAtPosition(bool isStaff = false)
    {
        return GetCenter();
    }

    protected int GetQueueIndex(List<Actor> queue)
    {
        // Compares list references, and a list that is neither queue yields 0, the same as the
        // first queue.
        return !m_Actors.Contains(queue) ? 0 : m_Actors.IndexOf(queue);
    }
}
