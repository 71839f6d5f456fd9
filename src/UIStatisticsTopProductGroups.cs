/*
 * Shows the three most-purchased product groups as an icon and a count, filling the slots once in
 * Init and again on each later resume. Init gathers the icon images named "ProductGroupIcon" and
 * every child text after the first. SetTopProducts then asks the statistics manager for ranked
 * group/value pairs plus matching counts, and writes each result into the slot with the same
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIStatisticsTopProductGroups : UIComponent
{
    private Image[] m_Images;
    private Text[] m_Texts;

    public UIStatisticsTopProductGroups() : base()
    {

    }

    private bool m_IsInitialized = false;
    public Button ScrollButton { get; private set; }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_Images = GetComponentsInChildren<Image>().Where(i => i.name == "ProductGroupIcon").ToArray();
        // Skip(1) drops the first Text in hierarchy order, so the remaining texts must line up by
        // index with the icon images.
        m_Texts = GetComponentsInChildren<Text>().Skip(1).ToArray();
        ScrollButton = GetComponent<Button>();
        base.Init(canvas, active);
        SetTopProducts();
        m_IsInitialized = true;
    }

    public override void OnResume()
    {
        base.OnResume();

        // The flag stops a resume that arrives before Init has gathered the arrays from writing
        // into them.
        if (m_IsInitialized)
        {
            SetTopProducts();
        }
    }

    private void SetTopProducts()
    {
        int[] numbers;
        KeyValuePair<ProductGroup, int>[] kvps = Singleton<StatisticsManager>.GetInstance().GetMostPurchasedProducts(out numbers, 3);

        // The loop runs over the returned counts, so when fewer than three come back, the later
        // slots keep what they showed before.
        for (int i = 0; i < numbers.Length; i++)
        {
            // Mathf.Max raises the group value to at least 1, so a key that casts to 0 is shown
            // with group 1's sprite; the pair's int value goes along as the second argument.
            m_Images[i].sprite = Singleton<SpriteLoader>.GetInstance().TryGetProductUISprite((ProductGroup)Mathf.Max(1, (int)kvps[i].Key), kvps[i].Value);
            m_Texts[i].text = numbers[i].ToString();
        }
    }
}
