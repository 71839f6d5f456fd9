using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// NOTE: The tombola drum over the market. ChooseWinner spins it and OnSpinCompletedEvent tells when it stops;
// SetWinner shows the winner's ticket, here and on the HUD (the UITombolaTicket of UIMarketMain), where it stays while
// the player looks for the winner among the customers. The button closes the drum once a winner is drawn.
public class UITombola : UIComponent
{
    private const float SPIN_SECONDS = 2f;

    private readonly UnityEvent m_OnSpinCompletedEvent = new UnityEvent();

    private UITombolaTicket m_Ticket;
    private Button m_ButtonClose;
    private bool m_IsSpinning;
    private float m_SpinEndTime;

    public UnityEvent OnSpinCompletedEvent
    {
        get { return m_OnSpinCompletedEvent; }
    }

    private UITombolaTicket HudTicket
    {
        get
        {
            UIMarketMain marketMain = UI.GetInstance().Find<UIMarketMain>();
            return marketMain != null ? marketMain.GetComponentInChildren<UITombolaTicket>(true) : null;
        }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);

        m_Ticket = GetComponentInChildren<UITombolaTicket>(true);
        m_Ticket.gameObject.SetActive(false);

        m_ButtonClose = GetComponentInChildren<Button>(true);
        m_ButtonClose.onClick.RemoveAllListeners();
        m_ButtonClose.onClick.AddListener(OnCloseClick);
    }

    public void ChooseWinner()
    {
        m_IsSpinning = true;
        m_SpinEndTime = Time.time + SPIN_SECONDS;
        m_Ticket.gameObject.SetActive(false);
    }

    public void Update()
    {
        if (!m_IsSpinning || Time.time < m_SpinEndTime)
        {
            return;
        }

        m_IsSpinning = false;
        OnSpinCompletedEvent.Invoke();
    }

    public void SetWinner(Customer customer)
    {
        m_Ticket.SetWinner(customer);
        m_Ticket.gameObject.SetActive(true);

        UITombolaTicket hudTicket = HudTicket;
        if (hudTicket != null)
        {
            hudTicket.SetWinner(customer);
            hudTicket.gameObject.SetActive(true);
        }
    }

    public void HideTicket()
    {
        if (m_Ticket != null)
        {
            m_Ticket.gameObject.SetActive(false);
        }

        UITombolaTicket hudTicket = HudTicket;
        if (hudTicket != null)
        {
            hudTicket.gameObject.SetActive(false);
        }
    }

    private void OnCloseClick()
    {
        if (m_IsSpinning)
        {
            return;
        }

        IsActive = false;
    }
}
