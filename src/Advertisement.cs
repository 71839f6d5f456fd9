using UnityEngine;

// NOTE: The advertising board on the market wall (market level 2 on): it advertises one product, which customers may
// buy on impulse. The element menu picks a product group and product (LastSelected…), Apply puts it on the board.
public class Advertisement : Element
{
    public new AdvertisementEntity Entity
    {
        get { return (AdvertisementEntity)(m_Entity ?? (m_Entity = new AdvertisementEntity())); }
        set { m_Entity = value; }
    }

    public ProductGroup ProductGroup
    {
        get { return Entity.ProductGroup; }
    }

    public int ProductIndex
    {
        get { return Entity.ProductIndex; }
    }

    public Product Product
    {
        get { return new Product(ProductGroup, ProductIndex); }
    }

    public ProductGroup LastSelectedProductGroup { get; set; }

    public int LastSelectedProductIndex { get; set; }

    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);

        Movable = false;

        if (Entity.ProductGroup == ProductGroup.NONE || Entity.ProductIndex < 1)
        {
            Entity.ProductGroup = ProductGroup.FRUITS_AND_VEGETABLES;
            Entity.ProductIndex = 1;
        }

        LastSelectedProductGroup = ProductGroup;
        LastSelectedProductIndex = ProductIndex;
        UpdateLastProductChoice();
    }

    public override bool IsSelectionEnabled(int level)
    {
        return Clickable && level == 0;
    }

    public override bool IsMovementEnabled()
    {
        return false;
    }

    public override bool IsSellable()
    {
        return false;
    }

    // NOTE: Shows the product chosen in the menu on the board (its front sprite layer) until applied or left.
    public void UpdateLastProductChoice()
    {
        Sprite sprite = Singleton<SpriteLoader>.GetInstance().TryGetProductUISprite(LastSelectedProductGroup, LastSelectedProductIndex);
        if (Count > 0 && Parts[0].Count > 1)
        {
            Parts[0][Parts[0].Count - 1].sprite = sprite;
        }

        if (GameManager.DEBUG_BUILD)
        {
            SetInfoText(string.Format("{0} {1}", LastSelectedProductGroup, LastSelectedProductIndex));
        }
    }

    public void Apply()
    {
        Entity.ProductGroup = LastSelectedProductGroup;
        Entity.ProductIndex = LastSelectedProductIndex;

        UpdateLastProductChoice();
        PlayNewContentEffect();
    }

    public override void OnDeselected()
    {
        base.OnDeselected();

        LastSelectedProductGroup = ProductGroup;
        LastSelectedProductIndex = ProductIndex;
        UpdateLastProductChoice();
    }
}
