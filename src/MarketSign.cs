/*
 * Shows a market's name on a child Text label and keeps it current: Init subscribes to the
 * market's rename event and writes the present name once.
 */
using UnityEngine;
using UnityEngine.UI;

// NOTE: The sign in front of the market: shows the market's name and follows its renaming.
public class MarketSign : MonoBehaviour
{
    private Market m_Market;
    private Text m_Text;

    public void Init(Market market)
    {
        // On a second Init the old market's handler is removed first, so only the new market
        // drives the label.
        if (m_Market != null)
        {
            m_Market.OnMarketNameChangedEvent -= OnMarketNameChanged;
        }

        m_Market = market;
        m_Text = GetComponentInChildren<Text>(true);
        m_Market.OnMarketNameChangedEvent += OnMarketNameChanged;
        OnMarketNameChanged(m_Market.Name);
    }

    public void OnDestroy()
    {
        if (m_Market != null)
        {
            m_Market.OnMarketNameChangedEvent -= OnMarketNameChanged;
        }
    }

    private void OnMarketNameChanged(string marketName)
    {
        if (m_Text != null)
        {
            m_Text.text = marketName;
        }
    }
}
