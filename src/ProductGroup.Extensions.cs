/*
 * Precomputes, for every product at market levels 1 to 5, the market level that introduces it and
 * the level of the supplier that provides it. Lookups, counts and package-currency questions are
 * answered from that table. The table is built lazily on first use from EntityLoader's products
 * and suppliers, so EntityLoader must be loaded first; Init forces the build early. Products
 * absent from the table yield -1.
 */
using System.Collections.Generic;
using System.Linq;

public static class ProductGroupExtensions
{
    public static void Init()
    {
        var dict = ProductMap;
    }

    private const int INDEX_MARKET_LEVEL  = 0;
    private const int INDEX_SUPPLIER_LEVEL = 1;

    private static Dictionary<int, int[]> s_ProductMap;
    /// <summary>
    /// Keyed by Product.GetHashCode. Each value is a two-element array indexed by
    /// INDEX_MARKET_LEVEL and INDEX_SUPPLIER_LEVEL.
    /// </summary>
    private static Dictionary<int, int[]> ProductMap =>
            s_ProductMap ?? (s_ProductMap = CreateProductMap());


    private static Dictionary<int, int[]> CreateProductMap()
    {
        var productMap = new Dictionary<int, int[]>();
        System.Func<ProductEntity, IEnumerable<SupplierEntity>, int> findProductSupplierLevel = (product, suppliers) =>
        {
            // Picks the first supplier at the same market level whose NewProducts include a
            // product with the same type and index. The value -1 marks a product that no supplier
            // provides.
            var supplier = suppliers.FirstOrDefault(s => s.NewProducts.Any(p => p.Type == product.Type && p.Index == product.Index));
            if (supplier == null)
            {
                Logger.Log.General.PrintDebug("Not assigned supplier for product: " + product);
                return -1;
            }

            return supplier.Level;
        };
        for (var marketLevel = 1; marketLevel <= 5; marketLevel++)
        {
            var suppliers = Singleton<EntityLoader>.GetInstance().Suppliers.Where(s => s.MarketLevel == marketLevel);
            var products  = Singleton<EntityLoader>.GetInstance().Products.Where(p => p.Level == marketLevel);
            foreach (var product in products)
            {
                // Dictionary.Add throws if two products share a hash code.
                productMap.Add(product.Product.GetHashCode(),
                               new[]
                               {
                                       product.Level,
                                       findProductSupplierLevel(product, suppliers)
                               });
            }
        }


        return productMap;
    }

    public static int GetSupplierLevel(this Product product)
    {
        return ProductMap.TryGetValue(product.GetHashCode(), out var data)
                       ? data[INDEX_SUPPLIER_LEVEL]
                       : -1;
    }

    public static int GetSupplierLevel(this ProductGroup type, int index = 1)
    {
        return ProductMap.TryGetValue(Product.GetHashCode(type, index), out var data)
                       ? data[INDEX_SUPPLIER_LEVEL]
                       : -1;
    }

    public static int GetMarketLevel(this ProductGroup type)
    {
        // Uses index 1 as the representative product of the group.
        return ProductMap.TryGetValue(Product.GetHashCode(type, 1), out var data)
                       ? data[INDEX_MARKET_LEVEL]
                       : -1;
    }

    public static int GetMarketLevel(this Product product)
    {
        return product.Type.GetMarketLevel(product.Index);
    }

    public static int GetMarketLevel(this ProductGroup type, int index)
    {
        return ProductMap.TryGetValue(Product.GetHashCode(type, index), out var data)
                       ? data[INDEX_MARKET_LEVEL]
                       : -1;
    }

    public static int GetProductCount(this ProductGroup type, int marketLevel = -1, int supplierLevel = -1)
    {
        return ProductMap.Keys.Count(p =>
        {
            if (Product.GetType(p) == type)
            {
                // A market level of -1 counts products of any level; otherwise only products
                // introduced at or below that level count.
                if (marketLevel == -1 || ProductMap[p][INDEX_MARKET_LEVEL] <= marketLevel)
                {
                    // Products from earlier market levels always count, and products of exactly
                    // this level count only if their supplier level is at most supplierLevel. For
                    // example, with marketLevel 3 and supplierLevel 2, a level-2 product counts
                    // but a level-3 product with supplier level 3 does not.
                    return supplierLevel == -1 || ProductMap[p][INDEX_MARKET_LEVEL] < marketLevel || ProductMap[p][INDEX_SUPPLIER_LEVEL] <= supplierLevel;
                }
            }

            return false;
        });
    }

    public static Currency GetPackageCurrency(this Product product)
    {
        return product.Type.GetPackageCurrency(product.Index);
    }

    public static Currency GetPackageCurrency(this ProductGroup type, int index)
    {
        // Package currencies are numbered as the group value times 100 plus the index, so group
        // value 4 with index 2 maps to currency 402.
        return (Currency)(100 * (int)type + index);
    }

    public static int GetPackageCount(this Product product)
    {
        return product.Type.GetPackageCount(product.Index);
    }

    public static int GetPackageCount(this ProductGroup type, int index)
    {
        return CashManager.GetInstance().GetValue(type.GetPackageCurrency(index));
    }

    public static bool HasPackageCurrency(this ProductGroup type, Interactable interactable)
    {
        // True only for shelves, in markets above level 3, for the BACKERY group.
        return interactable is Shelf && Singleton<GameManager>.GetInstance().Market.Level > 3 &&
               type == ProductGroup.BACKERY;
    }
}
