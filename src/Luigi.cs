/*
 * Drives a character animator by firing a trigger named after the requested state and remembering
 * that state.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Luigi : MonoBehaviour
{
    public const string STATE_WELCOME = "Welcome";
    public const string STATE_COMPLETE = "Complete";

    public static string[] STATES = {STATE_WELCOME, STATE_COMPLETE};

    private Animator m_Animator;

    public Animator Animator
    {
        get { return m_Animator ?? (m_Animator = GetComponent<Animator>()); }
    }

    public string CurrentState { get; private set; }

    public void Init(string state)
    {
        SetState(state);
    }

    public void SetState(string state)
    {
        // Before the animator is initialized the call is ignored and CurrentState keeps its old
        // value.
        if (!Animator.isInitialized) return;
        Animator.SetTrigger(state);
        CurrentState = state;
    }
}
