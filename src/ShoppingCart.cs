using UnityEngine;

public class ShoppingCart : MonoBehaviour
{
    [SerializeField]
    private CartType m_Type;

    public CartType Type
    {
        get { return m_Type; }
    }

    public void Init(CartType type)
    {
        m_Type = type;
    }

    // NOTE: The content the cart shows for its amount, in the look of the market level, cart level and size: art
    // only, which is not drawn headless.
    public void SetFillState(int amount, int marketLevel, int cartLevel = 1, bool isChild = false)
    {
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
        Destroy(gameObject);
    }
}
