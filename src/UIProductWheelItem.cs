// NOTE: An item of the element menu's product wheel: the icon of the product at its place (index + 1) in the
// product group of the shelf, the baking station (BACKERY) or the advertisement; a campaign has only its one product.
public class UIProductWheelItem : UIActionWheelItem
{
    public void SetItem(Shelf shelf)
    {
        SetProduct(shelf.Type, shelf.Type == ProductGroup.CAMPAIGN ? shelf.Product.Index : StartIndex + 1);
    }

    public void SetItem(BakingStation bakingStation)
    {
        SetProduct(ProductGroup.BACKERY, StartIndex + 1);
    }

    public void SetItem(Advertisement advertisement)
    {
        ProductGroup group = advertisement.LastSelectedProductGroup;
        SetProduct(group, group == ProductGroup.CAMPAIGN ? Singleton<GameManager>.GetInstance().CampaignIndex : StartIndex + 1);
    }

    private void SetProduct(ProductGroup group, int index)
    {
        m_Button.image.sprite = SpriteLoader.GetInstance().TryGetProductUISprite(group, index);
    }
}
