/*
 * Fills one product row in the sales statistics with the product sprite, the sold total, the
 * impulsive-purchase total and three bars giving the young, adult and elder shares of sales. Init
 * caches child components by their position in the hierarchy, so it must run before
 * SetProductStatistic, and reordering the row's children changes which Text and Image get written.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStatisticProductItem : UIComponent
{
    public const int SCROLLBAR_YOUNG = 0;
    public const int SCROLLBAR_ADULT = 1;
    public const int SCROLLBAR_ELDER = 2;

    public const int TEXT_SOLD = 0;
    public const int TEXT_IMPULSIVE = 2;

    private Scrollbar[] m_Scrollbars;
    private Text m_TextSold;
    private Text m_TextImpulsive;
    private Image m_Image;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_Scrollbars = GetComponentsInChildren<Scrollbar>();
        // Text index 0 holds the sold count and index 2 the impulsive count; the Text at index 1
        // is left untouched.
        m_TextSold = GetComponentsInChildren<Text>()[TEXT_SOLD];
        m_TextImpulsive = GetComponentsInChildren<Text>()[TEXT_IMPULSIVE];
        // The second Image found by GetComponentsInChildren, which also searches this object,
        // receives the product sprite.
        m_Image = GetComponentsInChildren<Image>()[1];

        base.Init(canvas, active);
    }

    public void SetProductStatistic(ProductGroup productGroup, int productIndex, int countYoung, int countAdult, int coundElder, int impulsiveCountYoung, int impulsiveCountAdult, int impulsiveCountElder)
    {
        SetImage(SpriteLoader.GetInstance().TryGetProductUISprite(productGroup, productIndex));

        // Worked example: counts 2, 1, 1 give a total of 4 and shares 0.5, 0.25, 0.25; all zeros
        // make each float division 0/0, which is NaN.
        var count = countYoung + countAdult + coundElder;
        var impulsiveCount = impulsiveCountYoung + impulsiveCountAdult + impulsiveCountElder;


        SetScrollbars((float)countYoung / count, (float)countAdult / count, (float)coundElder / count);
        SetSoldText(count.ToString());
        SetImpulsvieText(impulsiveCount.ToString());
    }

    void SetImage(Sprite sprite)
    {
        m_Image.sprite = sprite;
    }

    void SetScrollbars(float percentageYoung, float percentageAdult, float percentageElder)
    {
        // NaN from a zero total becomes an empty bar, and the clamp keeps every size within the
        // Scrollbar range of 0 to 1.
        if (float.IsNaN(percentageYoung))
        {
            percentageYoung = 0;
        }

        if (float.IsNaN(percentageAdult))
        {
            percentageAdult = 0;
        }

        if (float.IsNaN(percentageElder))
        {
            percentageElder = 0;
        }

        m_Scrollbars[SCROLLBAR_YOUNG].size = Mathf.Clamp(percentageYoung, 0, 1);
        m_Scrollbars[SCROLLBAR_ADULT].size = Mathf.Clamp(percentageAdult, 0, 1);
        m_Scrollbars[SCROLLBAR_ELDER].size = Mathf.Clamp(percentageElder, 0, 1);
    }

    void SetSoldText(string text)
    {
        m_TextSold.text = text;
    }

    void SetImpulsvieText(string text)
    {
        m_TextImpulsive.text = text;
    }
}
