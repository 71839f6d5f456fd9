using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// NOTE: The help bubbles of the Help data, each shown once: Validate shows the bubble of a tag (after a delay, run on
// the caller) if it has not been shown yet. A bubble with a follower is followed by the next tag's bubble, with the same
// listener. What was shown is kept in Options ("help_<TAG>"); Cancel counts every bubble as shown, Reset as not shown.
public class Help
{
    private const string KEY_PREFIX = "help_";
    private const float FOLLOWER_DELAY = 0.25f;

    /// <summary>
    /// Created on first use. It is no MonoBehaviour, so delayed bubbles run their routines on the
    /// caller.
    /// </summary>
    private static Help s_Instance;

    private List<HelpEntity> m_Entities;

    // NOTE: The bubbles waiting for their delay, each with the time it ends (after it, a routine stopped with its caller
    // holds the bubble back no longer).
    private readonly Dictionary<HelpTag, float> m_Pending = new Dictionary<HelpTag, float>();
    /// <summary>
    /// Raised by StopPending; a routine started under an older value does not show its bubble.
    /// </summary>
    private int m_Generation;

    public static Help GetInstance()
    {
        return s_Instance ?? (s_Instance = new Help());
    }

    private List<HelpEntity> Entities
    {
        get { return m_Entities ?? (m_Entities = ResourceManager.GetInstance().GetScriptable<HelpListScriptable>(ResourceManager.SCRIPTABLE_HELP).Data.Items); }
    }

    // NOTE: The bubble of that tag is still to be shown.
    public bool IsActive(HelpTag tag)
    {
        // A running delay blocks a second Validate of the same tag. Once the end time has passed,
        // an entry left by a stopped routine no longer blocks it.
        return GetEntity(tag) != null && !(m_Pending.ContainsKey(tag) && Time.time < m_Pending[tag]) && !Options.GetInstance().GetBool(GetKey(tag));
    }

    // NOTE: Marks the bubble (and with followers, the bubbles that follow it) as to be shown or as shown.
    public void SetActive(HelpTag tag, bool active, bool followers)
    {
        // A follower is always the next HelpTag value, so the enum order must match the Help data.
        for (HelpEntity entity = GetEntity(tag); entity != null; entity = followers && entity.HasFollower ? GetEntity(entity.Item + 1) : null)
        {
            if (active)
            {
                Options.GetInstance().Clear(GetKey(entity.Item));
            }
            else
            {
                Options.GetInstance().SetBool(GetKey(entity.Item), true);
            }
        }
    }

    // NOTE: Shows the bubble of that tag after the delay if it is still to be shown; true if it will be shown.
    public bool Validate(MonoBehaviour context, HelpTag tag, DialogManager.OnDialogClickListener listener = null, float delay = 0f)
    {
        if (!IsActive(tag))
        {
            return false;
        }

        // An inactive caller cannot run a coroutine, so the bubble is then shown at once.
        if (delay > 0f && context != null && context.isActiveAndEnabled)
        {
            m_Pending[tag] = Time.time + delay;
            context.StartCoroutine(ShowDelayedRoutine(context, tag, listener, delay, m_Generation));
        }
        else
        {
            Show(context, tag, listener);
        }
        return true;
    }

    // NOTE: Stops the help: no bubble is shown any more, the one shown is closed.
    public void Cancel()
    {
        StopPending();
        Entities.ForEach(e => SetActive(e.Item, false, false));
        DialogManager dialogManager = DialogManager.GetInstance();
        if (dialogManager != null)
        {
            dialogManager.Cancel(DialogManager.DIALOG_TYPE_HELP);
        }
    }

    // NOTE: Every bubble is to be shown again.
    public void Reset()
    {
        StopPending();
        Entities.ForEach(e => SetActive(e.Item, true, false));
    }

    private IEnumerator ShowDelayedRoutine(MonoBehaviour context, HelpTag tag, DialogManager.OnDialogClickListener listener, float delay, int generation)
    {
        yield return new WaitForSeconds(delay);
        // Remove fails once Cancel or Reset has cleared the pending bubbles, so nothing is shown.
        if (generation == m_Generation && m_Pending.Remove(tag))
        {
            Show(context, tag, listener);
        }
    }

    private void Show(MonoBehaviour context, HelpTag tag, DialogManager.OnDialogClickListener listener)
    {
        HelpEntity entity = GetEntity(tag);
        // Marked shown before the dialog opens, so a Validate from the listener does not show it
        // again.
        Options.GetInstance().SetBool(GetKey(tag), true);
        Logger.Log.General.PrintDebug("Help " + tag);

        WakeBubble();
        DialogManager.GetInstance().CreateHelpDialog(entity, SoundTag.FX_UI_OPEN, (dialog, id) =>
        {
            if (listener != null)
            {
                listener(dialog, id);
            }
            if (entity.HasFollower)
            {
                // The follower still goes through Validate, so it is skipped if already shown.
                Validate(context, tag + 1, listener, FOLLOWER_DELAY);
            }
        });
    }

    // NOTE: DialogManager reuses the bubble and initialises it (which starts its layout routine) before it shows it, and a
    // hidden bubble is inactive: the shown one is closed here as DialogManager would, then the bubble is made active.
    private static void WakeBubble()
    {
        DialogManager dialogManager = DialogManager.GetInstance();
        dialogManager.Cancel(dialogManager[DialogManager.DIALOG_TYPE_HELP]);
        UIDialogHelp bubble = UI.GetInstance().Find<UIDialogHelp>();
        if (bubble != null)
        {
            bubble.gameObject.SetActive(true);
        }
    }

    // NOTE: The bubbles waiting for their delay are not shown.
    private void StopPending()
    {
        m_Generation++;
        m_Pending.Clear();
    }

    private HelpEntity GetEntity(HelpTag tag)
    {
        // NONE never has a bubble.
        return tag == HelpTag.NONE ? null : Entities.FirstOrDefault(e => e.Item == tag);
    }

    private static string GetKey(HelpTag tag)
    {
        return KEY_PREFIX + tag;
    }
}
