// NOTE: The code hunter's event (Portuguese markets): redeem a code from a product pack in the code hunter panel
// (market menu) before the time is up.
public class CodeHunterEvent : SpecialEvent
{
    private const int CODES = 1;
    private const int REWARD_POINTS = 20;

    private UICodeHunterPanel m_Panel;

    public override SpecialEventTag GetTag()
    {
        return SpecialEventTag.CODE_HUNTER_EVENT;
    }

    public override void Init()
    {
        base.Init();

        Count = CODES;
    }

    public override void OnStart()
    {
        base.OnStart();

        m_Panel = UI.GetInstance().Find<UICodeHunterPanel>();
        if (m_Panel != null)
        {
            m_Panel.OnRewardDialogClicked += OnCodeRedeemed;
        }
    }

    public override void OnEnd(bool success)
    {
        base.OnEnd(success);

        if (m_Panel != null)
        {
            m_Panel.OnRewardDialogClicked -= OnCodeRedeemed;
        }
    }

    private void OnCodeRedeemed()
    {
        Progress++;
    }

    public override Quantity[] GetReward()
    {
        return new Quantity[] { new Quantity(Currency.GARDEREN_POINTS, REWARD_POINTS) };
    }
}
