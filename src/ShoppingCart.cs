using UnityEngine;

public class ShoppingCart : MonoBehaviour
{
    private const int FILL_STATE_MAX = 3;
    private const int FILL_STATE_STEP = 5;

    [SerializeField]
    private CartType m_Type;

    public CartType Type
    {
        get { return m_Type; }
    }

    public int Amount { get; private set; }

    public int FillState { get; private set; }

    public string ContentId { get; private set; }

    public void Init(CartType type)
    {
        m_Type = type;
        SetFillState(0, 1);
    }

    // The content shown in the cart: a fill state per started FILL_STATE_STEP products, in the look of
    // the cart's market level, cart level and size.
    public void SetFillState(int amount, int marketLevel, int cartLevel = 1, bool isChild = false)
    {
        Amount = Mathf.Max(0, amount);
        FillState = Amount == 0 ? 0 : Mathf.Min(FILL_STATE_MAX, 1 + (Amount - 1) / FILL_STATE_STEP);
        ContentId = new IDFactory().GetCartId(marketLevel, cartLevel, isChild);
    }

    public void ShowCart()
    {
        gameObject.SetActive(true);
    }

    public void HideCart()
    {
        gameObject.SetActive(false);
    }

    public void ClearCart()
    {
        SetFillState(0, 1);
        Destroy(gameObject);
    }
}
