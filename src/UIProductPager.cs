/*
 * Keeps a list of product rows that grows by cloning the first row and never shrinks. InitButtons
 * sizes the list and wires each row's click to its index. UpdateContent fills the names and the
 * scanned state, and Clear hides every row. Rows beyond the current count stay hidden for reuse.
 * The coin text is refreshed after content and scan updates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// NOTE: The product list of the barcode game: one button per product to scan (clones of the first child of
// "Products": Button, Text = name, child "Check" = scanned mark); a product click reports its index, the back button
// (Button "ButtonBack") -1. Button "ButtonBonus" opens the slot machine, Button "ButtonCountry" (with Image "Flag")
// the country choice; Texts "Coins" and "Scanned" show the coins and the products scanned.
public class UIProductPager : UIComponent
{
    /// <summary>
    /// Ties a row's transform to the entity it shows and to whether that entity is already scanned
    /// (Disabled).
    /// </summary>
    public class ProductItem
    {
        public ProductItem(Transform root)
        {
            Root = root;
        }

        public Transform Root { get; private set; }

        public EANEntity Entity { get; set; }

        public bool Disabled { get; set; }
    }

    public delegate void OnPagerEventListener();

    public event OnPagerEventListener OnBonusButtonClick;

    public event OnPagerEventListener OnCountrySelectOpened;

    private readonly List<ProductItem> m_Items = new List<ProductItem>();

    /// <summary>
    /// Indexes every row, including hidden ones, so an index at or past the row count throws.
    /// </summary>
    public ProductItem this[int index]
    {
        get { return m_Items[index]; }
    }

    private Transform Products
    {
        // This is looked up by name on each access and is not cached.
        get { return transform.FindInChildren("Products"); }
    }

    public void Init()
    {
        // Passes the current active state, so the pager is not shown or hidden by this call.
        Init(CanvasTag.SCREEN, gameObject.activeSelf);
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
        // Clearing before adding keeps repeated Init calls from stacking handlers.
        GetButton("ButtonBack").onClick.RemoveAllListeners();
        GetButton("ButtonBack").onClick.AddListener(() => OnClick(-1));
        GetButton("ButtonBonus").onClick.RemoveAllListeners();
        GetButton("ButtonBonus").onClick.AddListener(() =>
        {
            if (OnBonusButtonClick != null)
            {
                OnBonusButtonClick();
            }
        });
    }

    public void InitCountryButton()
    {
        Button button = GetButton("ButtonCountry");
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            if (OnCountrySelectOpened != null)
            {
                OnCountrySelectOpened();
            }
        });
        UpdateCountryButton(LanguageManager.GetInstance().CountryCode);
    }

    public void UpdateCountryButton(CountryCode country)
    {
        // First throws if no child Image is named "Flag".
        Image flag = GetButton("ButtonCountry").GetComponentsInChildren<Image>(true).First(i => i.name == "Flag");
        flag.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/Flags/ui_flag_" + country.ToString().ToLower());
    }

    public void InitButtons(List<EANEntity> infos)
    {
        int count = infos != null ? infos.Count : 0;
        Transform products = Products;
        // On the first call, the existing first child becomes the template row, so one row exists
        // even when infos is null or empty.
        if (m_Items.Count == 0)
        {
            m_Items.Add(new ProductItem(products.GetChild(0)));
        }
        while (m_Items.Count < count)
        {
            GameObject clone = Instantiate(m_Items[0].Root.gameObject);
            clone.transform.SetParent(products, false);
            // Names count from the new size; with rows X already present, three infos add clones
            // X_2 and X_3.
            clone.name = m_Items[0].Root.name + "_" + (m_Items.Count + 1);
            m_Items.Add(new ProductItem(clone.transform));
        }
        for (int i = 0; i < m_Items.Count; i++)
        {
            // A per-iteration copy; capturing the loop variable i would make every lambda report
            // the final value of i, which is m_Items.Count.
            int index = i;
            Button button = m_Items[i].Root.GetComponentInChildren<Button>(true);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnClick(index));
            // Surplus rows are hidden, not destroyed.
            m_Items[i].Root.gameObject.SetActive(i < count);
        }
    }

    public void UpdateContent(List<EANEntity> infos, Dictionary<EANEntity, bool> scanned)
    {
        int count = infos != null ? infos.Count : 0;
        for (int i = 0; i < m_Items.Count; i++)
        {
            ProductItem item = m_Items[i];
            // Only rows made by InitButtons are filled, so infos past m_Items.Count are not shown.
            // With 5 rows and 3 infos, rows 3 and 4 get a null entity and are hidden.
            item.Entity = i < count ? infos[i] : null;
            // A row is disabled only if scanned maps its entity to true; a null dictionary or a
            // missing key counts as not scanned.
            item.Disabled = item.Entity != null && scanned != null && scanned.ContainsKey(item.Entity) && scanned[item.Entity];
            item.Root.gameObject.SetActive(item.Entity != null);
            item.Root.GetComponentInChildren<Text>(true).text = item.Entity != null ? item.Entity.Name : string.Empty;
            item.Root.GetComponentInChildren<Button>(true).interactable = !item.Disabled;
            item.Root.Find("Check").gameObject.SetActive(item.Disabled);
        }
        UpdateCoins();
    }

    public void UpdateAmountScanned(int amount)
    {
        // The divisor counts visible rows: 2 scanned with 3 visible shows "2/3".
        GetText("Scanned").text = amount + "/" + m_Items.Count(i => i.Root.gameObject.activeSelf);
        UpdateCoins();
    }

    public void UpdateCoins()
    {
        GetText("Coins").text = CashManager.GetInstance().GetValue(Currency.COINS).ToString();
    }

    public void Clear()
    {
        foreach (ProductItem item in m_Items)
        {
            item.Entity = null;
            item.Disabled = false;
            item.Root.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A linear search on each call, which throws if no Button has that name.
    /// </summary>
    private Button GetButton(string name)
    {
        return GetComponentsInChildren<Button>(true).First(b => b.name == name);
    }

    private Text GetText(string name)
    {
        return GetComponentsInChildren<Text>(true).First(t => t.name == name);
    }
}
