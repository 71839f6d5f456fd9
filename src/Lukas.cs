/*
 * Drives a character animator with one bool per known state and sets only the requested one to
 * true.
 */
using System.Linq;

using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Lukas : MonoBehaviour
{
    public const string STATE_WELCOME = "Greeting";
    public const string STATE_SHOWING = "Showing";
    public const string STATE_CHEER = "GoodJob";
    public const string STATE_HINT = "Tips";

    public static string[] STATES = { STATE_WELCOME, STATE_SHOWING, STATE_CHEER, STATE_HINT };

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
        if (!Animator.isInitialized) return;

        // An unknown state name leaves every bool false yet is still stored as CurrentState.
        // Nothing changes before the animator is initialized.
        STATES.ToList().ForEach(s => Animator.SetBool(s, s == state));
        CurrentState = state;
    }
}
