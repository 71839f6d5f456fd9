/*
 * Sprites come from Resources through one cache keyed by path, and every other lookup builds a
 * path and goes through TryGetSprite. Element layers have a separate cache keyed by id, and each
 * entry holds one sprite at zero offset.
 */
using System.Collections.Generic;
using UnityEngine;

// NOTE: Loads and caches sprites by resource path; a missing one is the Warning sprite. The sprite layers of an element
// are one layer per part, the sprite Textures/Elements/<entity id>[_<part>] (art is absent: blank placeholders).
public class SpriteLoader : Singleton<SpriteLoader>
{
    private const string SPRITE_WARNING = "Textures/Debug/Warning";
    private const string PATH_ELEMENTS = "Textures/Elements/";
    private const string PATH_PRODUCTS = "Textures/Products/Group_{0}/";
    private const string PATH_CURRENCY = "Textures/UI/ui_icon_currency_";

    private readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, SpriteLayers> m_SpriteLayers = new Dictionary<string, SpriteLayers>();

    public Sprite TryGetSprite(string path)
    {
        Sprite sprite;
        if (path == null)
        {
            path = string.Empty;
        }
        // A cached entry is reused only while it still holds a live sprite; a null or destroyed
        // one is loaded again.
        if (m_Sprites.TryGetValue(path, out sprite) && sprite)
        {
            return sprite;
        }

        sprite = path.Length > 0 ? Resources.Load<Sprite>(path) : null;
        if (!sprite)
        {
            // A failed load falls back to the Warning sprite. When the Warning path itself fails,
            // the result is null, which stops the recursion.
            sprite = path == SPRITE_WARNING ? null : TryGetSprite(SPRITE_WARNING);
        }
        // The requested path is cached with whatever was found, so later calls for a missing path
        // get the Warning sprite without another load.
        m_Sprites[path] = sprite;
        return sprite;
    }

    public Sprite TryGetProductSprite(string id, ProductGroup group, int index)
    {
        return TryGetSprite(string.Format(PATH_PRODUCTS, (int)group) + id);
    }

    public Sprite TryGetProductUISprite(ProductGroup group, int index)
    {
        // Group 2, index 7 gives Textures/Products/Group_2/ui_product_7.
        return TryGetSprite(string.Format(PATH_PRODUCTS, (int)group) + "ui_product_" + index);
    }

    public Sprite TryGetProductUISprite(Product product)
    {
        return product == null ? TryGetSprite(SPRITE_WARNING) : TryGetProductUISprite(product.Type, product.Index);
    }

    public Sprite TryGetPackageSprite(ProductGroup group, int index)
    {
        return TryGetSprite(PATH_CURRENCY + (int)group.GetPackageCurrency(index));
    }

    public SpriteLayers TryGetSpriteLayers(string id)
    {
        SpriteLayers layers;
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        if (!m_SpriteLayers.TryGetValue(id, out layers))
        {
            // Null or empty ids already returned null above. Any other id gets one layer, and its
            // sprite may be the Warning one.
            layers = new SpriteLayers(id, new SpriteLayer(TryGetSprite(PATH_ELEMENTS + id), Vector2.zero));
            m_SpriteLayers[id] = layers;
        }
        return layers;
    }

    public List<SpriteLayers> TryGetSpriteLayers(Entity entity)
    {
        List<SpriteLayers> result = new List<SpriteLayers>();
        ElementEntity element = entity as ElementEntity;
        if (element == null || string.IsNullOrEmpty(element.ID))
        {
            return result;
        }

        if (!element.HasMultiParts)
        {
            result.Add(TryGetSpriteLayers(element.ID));
            return result;
        }

        for (int i = 0; i < element.Parts.Count; i++)
        {
            // Parts are numbered from 1: three parts give <id>_1, <id>_2 and <id>_3.
            result.Add(TryGetSpriteLayers(element.ID + "_" + (i + 1)));
        }
        return result;
    }
}
