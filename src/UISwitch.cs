/*
 * Runs an on/off switch: a click on the cached Button flips IsOn, and every write to IsOn redraws
 * the state images and fires OnToggleChanged. Init must run first, because it caches the images
 * and the button and creates the event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events; 


public class UISwitch : UIComponent
{
    public UnityEvent OnToggleChanged { get; set; }  

    public const int IMAGE_TOGGLE_CROSS = 2;
    public const int IMAGE_TOGGLE_OFF = 3;
    public const int IMAGE_TOGGLE_ON = 4;

    //Cache
    private Image[] m_Images;
    private Button m_Button;
    bool m_IsOn;


    #region [[====METHODS====]]./
    public override void Init(CanvasTag canvas, bool active = true)
    {
        //Cache         
        m_Images = this.GetComponentsInChildren<Image>(true);
        m_Button = GetComponent<Button>();

        //Listener
        m_Button.onClick.RemoveAllListeners();
        // Clearing first means a second Init call leaves one click handler rather than two. Init
        // also builds a new UnityEvent each time, so listeners added earlier are dropped.
        m_Button.onClick.AddListener(OnToggleClick);

        //Event
        OnToggleChanged = new UnityEvent();

        //Init
        base.Init(canvas, active);
    }

    public override void OnResume()
    {
        base.OnResume();
    } 

    //State
    public bool IsOn { get { return m_IsOn; } set { m_IsOn = value; OnToggleStateChanged(value); } }
    /// <summary>
    /// Runs on every IsOn write, even when the value did not change.
    /// </summary>
    void OnToggleStateChanged(bool isOn) {

        Invalidate();

        if(OnToggleChanged != null)
        {
            OnToggleChanged.Invoke();
        }
    }

    //Listener
    void OnToggleClick() {       
        IsOn = !IsOn; 
    }

    public void Invalidate()
    {
        // The indices refer to child Images in hierarchy order, so at least five must exist. The
        // cross and off images show together while off.
        m_Images[IMAGE_TOGGLE_CROSS].gameObject.SetActive(!IsOn);
        m_Images[IMAGE_TOGGLE_OFF].gameObject.SetActive(!IsOn);
        m_Images[IMAGE_TOGGLE_ON].gameObject.SetActive(IsOn);
    }
    #endregion 
}
