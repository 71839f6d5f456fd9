/*
 * Drives the supplier upgrade screen: a level bar with dividers, a preview of the products and new
 * product groups that the next upgrade brings, the costs, and an upgrade button enabled only while
 * cash covers them. Init finds children by name and child index, wires the buttons and subscribes
 * to cash changes. OnResume, after Init, resets the scroll and calls NotifyDataSetChanged, which
 * picks the open or done layout from the upgrade state. The supplier is read from ElementManager
 * on every access. Dividers and preview items are cloned from the first child as a template, and
 * surplus ones are hidden rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

public class UISupplierMenu : UIComponent
{
	/// <summary>
	/// These are indices into the Content buttons in hierarchy order; buttons 0 and 2 both route to
	/// OnClick(0).
	/// </summary>
	public const int BUTTON_CHANGE_GOODS = 1;
	public const int BUTTON_UPGRADE = 3;
	public enum ButtonId { CLOSE = 0, UPGRADE = BUTTON_UPGRADE }

	public const int LAYOUT_OPEN = 0;
	public const int LAYOUT_DONE = 1;

	public const int TEXT_COLOR_NORMAL = 0;
	public const int TEXT_COLOR_DISABLED = 1;

	private List<Button> m_Buttons;
	private Luigi m_Luigi;
	private RectTransform[] m_Layouts;
	private ScrollRect m_ScrollRect;
	private Image m_ImageLevelColor;
	private Image m_ImageLevelCheck;
	private RectTransform m_LevelDivider;
	private RectTransform m_NewProducts;
	private RectTransform m_NewProductGroups;
	private UIRequiredResourcePanel m_RequiredResourcePanel;
	private Text m_TextUpgrade;
	private UIHintArrow m_HintArrow;

	/// <summary>
	/// Holds the normal colour and a half-alpha copy for the disabled upgrade label.
	/// </summary>
	private Color[] m_TextColors;

	private bool m_Initialized = false;
	private int m_CurrentLayout = 0;

	/// <summary>
	/// Found lazily and cached; while the lookup returns null it is repeated on the next access.
	/// </summary>
	private UIHintArrow HintArrow
	{
		get
		{
			return m_HintArrow ?? (m_HintArrow = UI.GetInstance().Find<UIHintArrow>());
		}
	}

	public Supplier Supplier
	{
		get
		{
			return Singleton<ElementManager>.GetInstance().Supplier;
		}
	}

	public bool IsFullyUpgraded
	{
		get
		{
			return Supplier.IsFullyUpgraded;
		}
	}

	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);

		RectTransform[] rects = Content.GetComponentsInChildren<RectTransform>(true);
		m_Buttons = Content.GetComponentsInChildren<Button>(true).ToList();
		m_Buttons.ForEach(b => b.onClick.RemoveAllListeners());

		m_Buttons[0].onClick.AddListener(() => OnClick(0));
		m_Buttons[2].onClick.AddListener(() => OnClick(0));
		m_Buttons[BUTTON_UPGRADE].onClick.AddListener(() => OnClick(BUTTON_UPGRADE));
		m_Buttons[BUTTON_CHANGE_GOODS].onClick.AddListener(() => DialogManager.GetInstance().CreateChangeGoodsDialog());

		m_Luigi = Content.GetComponentInChildren<Luigi>(true);
		// The array order must match LAYOUT_OPEN and LAYOUT_DONE, since SetCurrentLayout shows the
		// entry at that index.
		m_Layouts = new RectTransform[]
		{
			rects.First(l => l.name == "Layout_Open"),
			rects.First(l => l.name == "Layout_Done")
		};

		m_ScrollRect = Content.GetComponentInChildren<ScrollRect>();

		// Children of Level: 1 is the fill image, 2 holds the dividers and 3 is the check mark.
		RectTransform level = rects.First(t => t.name == "Level");
		m_ImageLevelColor = level.GetChild(1).GetComponent<Image>();
		m_ImageLevelCheck = level.GetChild(3).GetComponent<Image>();
		m_LevelDivider = level.GetChild(2).TryGetRectTransform();

		// Child 1 of each preview layout is the container whose first child serves as the item
		// template.
		m_NewProducts = rects.First(t => t.name == "Layout_Products").GetChild(1).TryGetRectTransform();
		m_NewProductGroups = rects.First(t => t.name == "Layout_ProductGroups").GetChild(1).TryGetRectTransform();

		m_RequiredResourcePanel = Content.GetComponentInChildren<UIRequiredResourcePanel>();

		m_TextUpgrade = m_Buttons[BUTTON_UPGRADE].GetComponentInChildren<Text>();
		Color color = ResourceManager.GetInstance().GetColor("primary_normal");
		// The disabled colour halves the alpha, so 1 becomes 0.5.
		m_TextColors = new Color[] { color, new Color(color.r, color.g, color.b, color.a * 0.5f) };

		// Removing the handler before adding it stops repeated Init calls from subscribing twice;
		// OnDestroy removes it again.
		CashManager.GetInstance().OnValueChangedEvent -= OnValueChangedEvent;
		CashManager.GetInstance().OnValueChangedEvent += OnValueChangedEvent;

		m_Initialized = true;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (CashManager.GetInstance() != null)
		{
			CashManager.GetInstance().OnValueChangedEvent -= OnValueChangedEvent;
		}
	}

	public override void OnPause()
	{
		base.OnPause();

		// The arrow is hidden only when this menu showed it.
		if (HintArrow && HintArrow.IsActive && HintArrow.LatestTag == HintTag.SUPPLIER_MENU)
		{
			HintArrow.IsActive = false;
		}
	}

	public override void OnResume()
	{
		base.OnResume();

		if (!m_Initialized)
		{
			return;
		}

		m_ScrollRect.verticalNormalizedPosition = 1;

		NotifyDataSetChanged();

		UpdateHintArrow();

		Singleton<TrackingManager>.GetInstance().LogScreen(ScreenName.SUPPLIER);
		Help.GetInstance().Validate(this, HelpTag.SUPPLIER_2, delay: 0.5f);
	}

	public override void NotifyDataSetChanged()
	{
		base.NotifyDataSetChanged();

		SetLevel(Supplier.Level, Supplier.LevelMax);
		SetCurrentLayout(IsFullyUpgraded ? LAYOUT_DONE : LAYOUT_OPEN);

		// Costs are refreshed only while upgrades remain, since the done layout shows none.
		if (!IsFullyUpgraded)
		{
			UpdateCosts();
		}

		UpdateUpgradeButton();
	}

	private void OnValueChangedEvent(Currency currency, int newValue, int oldValue)
	{
		// Cash changes are ignored while the menu is hidden or the supplier is fully upgraded.
		if (!IsActive || IsFullyUpgraded)
		{
			return;
		}

		UpdateUpgradeButton();
	}

	private void UpdateHintArrow()
	{
		bool isRequestQuestActive = Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_SUPPLIER);

		// The arrow targets the upgrade button's parent with a 30-unit downward offset and is
		// shown only when ValidateActive agrees.
		if (HintArrow.ValidateActive(HintTag.SUPPLIER_MENU, isRequestQuestActive, m_Buttons[UISupplierMenu.BUTTON_UPGRADE].transform.parent.TryGetRectTransform(), new Vector2(0f, -30f)))
		{
			HintArrow.IsActive = true;
			HintArrow.transform.SetAsLastSibling();
		}
	}

	public bool IsReadyForUpgrade()
	{
		// The check reads UpgradeCosts, so the costs cleared in UpdateCosts during the tutorial
		// also affect readiness.
		return CashManager.GetInstance().Validate(Supplier.Entity.UpgradeCosts, true);
	}

	/// <summary>
	/// Shows level out of maxLevel; the fill is level/maxLevel, so 2 of 5 gives 0.4, and the check
	/// shows only at the maximum.
	/// </summary>
	public void SetLevel(int level, int maxLevel)
	{
		//Create missing dividers
		for (int i = m_LevelDivider.childCount; i < maxLevel - 1; i++)
		{
			// maxLevel − 1 dividers are needed: with maxLevel 5 and only the template present, i
			// runs 1 to 3, creating Divider_2 to Divider_4 for 4 in all.
			CreateClone(i + 1, "Divider", m_LevelDivider.GetChild(0), m_LevelDivider);
		}

		//Update all Dividers
		for (int i = 0; i < m_LevelDivider.childCount; i++)
		{
			// Every child is visited, so dividers left over from a larger earlier maxLevel are
			// hidden.
			UpdateLevelDivider(i, maxLevel);
		}

		//Update Color Bar (fillAmount)
		m_ImageLevelColor.fillAmount = (float)level / maxLevel;

		//Update Check mark
		m_ImageLevelCheck.gameObject.SetActive(level == maxLevel);

		//Check for new Products
		List<Product> products = Supplier.UpgradeEntity.NewProducts;

		// Products with Index 1 stand for a whole new group and go to the group section; all the
		// others go to the product section.
		IEnumerable<Product> groups = products.Where(p => p.Index == 1);
		UpdateNewProducts(products.Except(groups));
		UpdateNewProductGroups(groups.Select(p => p.Type).ToArray());
	}

	private void SetCurrentLayout(int layout)
	{
		m_CurrentLayout = layout;

		// The upgrade button's container shows only in the open layout.
		m_Buttons[BUTTON_UPGRADE].transform.parent.gameObject.SetActive(m_CurrentLayout == LAYOUT_OPEN);

		m_Luigi.SetState(m_CurrentLayout == LAYOUT_OPEN ? "Welcome" : "Complete");

		for (int i = 0; i < m_Layouts.Length; i++)
		{
			m_Layouts[i].gameObject.SetActive(i == m_CurrentLayout);
		}

		if (layout == LAYOUT_DONE)
		{
			m_ScrollRect.verticalNormalizedPosition = 1;
		}
	}

	private RectTransform CreateClone(int index, string prefix, Transform prefab, Transform parent)
	{
		// The clone is put at the template's position and then parented; SetParent keeps the world
		// transform by default, so the local scale is reset to one.
		RectTransform clone = Instantiate(prefab).TryGetRectTransform();
		clone.name = prefix + "_" + index.ToString();
		clone.position = prefab.position;
		clone.SetParent(parent);
		clone.localScale = Vector3.one;

		return clone;
	}

	private void UpdateLevelDivider(int index, int maxLevel)
	{
		RectTransform divider = m_LevelDivider.GetChild(index).TryGetRectTransform();

		// Divider i sits at (i + 1)/maxLevel; with maxLevel 4 that gives 0.25, 0.5 and 0.75.
		if (index < maxLevel - 1)
		{
			//Calculate Anchor
			float anchor = (float)(index + 1) / maxLevel;

			//Set Anchor and Position
			divider.anchorMin = new Vector2(anchor, divider.anchorMin.y);
			divider.anchorMax = new Vector2(anchor, divider.anchorMax.y);
			divider.anchoredPosition = Vector2.zero;
			// 3 units wide; a height delta of 0 makes it follow its vertical anchors.
			divider.sizeDelta = new Vector2(3, 0);
			divider.gameObject.SetActive(true);
		}
		else
		{
			divider.gameObject.SetActive(false);
		}
	}

	private void UpdateNewProducts(IEnumerable<Product> products)
	{
		if (products.NullOrEmpty())
		{
			m_NewProducts.parent.gameObject.SetActive(false);
			return;
		}

		m_NewProducts.parent.gameObject.SetActive(true);

		// products is a lazy query, so Count and each ElementAt rerun the Where and Except
		// filters.
		int numProducts = products.Count();
		int childs = m_NewProducts.childCount;

		//Create: Add missing items
		for (int i = childs; i < numProducts; i++)
		{
			CreateClone(i + 1, "Item", m_NewProducts.GetChild(0), m_NewProducts);
		}

		childs = m_NewProducts.childCount;

		//Update: Spawn Children depending on the items amount
		for (int i = 0; i < childs; i++)
		{
			Transform product = m_NewProducts.GetChild(i);

			if (i < numProducts)
			{
				product.GetChild(1).GetComponent<Image>().sprite = Singleton<SpriteLoader>.GetInstance().TryGetProductUISprite(products.ElementAt(i));
				product.gameObject.SetActive(true);
			}
			else
			{
				product.gameObject.SetActive(false);
			}
		}
	}

	private void UpdateNewProductGroups(params ProductGroup[] groups)
	{
		if (groups.NullOrEmpty())
		{
			m_NewProductGroups.parent.gameObject.SetActive(false);
			return;
		}

		m_NewProductGroups.parent.gameObject.SetActive(true);

		// A new factory is made on every call, used only to build shelf ids.
		IDFactory idFactory = new IDFactory();
		int numProductGroups = groups.Length;
		int childs = m_NewProductGroups.childCount;

		//Create: Add missing items
		for (int i = childs; i < numProductGroups; i++)
		{
			CreateClone(i + 1, "Item", m_NewProductGroups.GetChild(0), m_NewProductGroups);
		}

		childs = m_NewProductGroups.childCount;

		//Update: Spawn Children depending on the items amount
		for (int i = 0; i < childs; i++)
		{
			Transform productGroup = m_NewProductGroups.GetChild(i);

			if (i < numProductGroups)
			{
				// The label key is "product_group_" plus the group's numeric value.
				productGroup.GetComponentInChildren<Text>().text = LanguageManager.GetInstance().GetString("product_group_" + (int)groups[i]);
				// The fixed child path must match the item prefab; the image is the first sprite
				// layer of the group's shelf id at the supplier's market level.
				productGroup.GetChild(1).GetChild(0).GetChild(1).GetComponent<Image>().sprite = Singleton<SpriteLoader>.GetInstance().TryGetSpriteLayers(idFactory.GetShelfId(groups[i], Supplier.MarketLevel, 1)).Values[0].Sprite;
				productGroup.GetChild(1).GetChild(2).GetChild(1).GetComponent<Image>().sprite = Singleton<SpriteLoader>.GetInstance().TryGetProductUISprite(groups[i], 1);
				productGroup.gameObject.SetActive(true);
			}
			else
			{
				productGroup.gameObject.SetActive(false);
			}
		}
	}

	private void UpdateCosts()
	{
		if (Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_SUPPLIER))
		{
			// During the supplier tutorial quest the additional costs on the entity are replaced
			// with an empty list, which changes both the displayed costs and the readiness check.
			Supplier.Entity.AdditionalUpgradeCosts = new List<Quantity>();
		}

		m_RequiredResourcePanel.Set(Supplier.Entity.UpgradeCosts);
	}

	private void UpdateUpgradeButton()
	{
		bool isReady = IsReadyForUpgrade();
		m_Buttons[BUTTON_UPGRADE].interactable = isReady;
		m_TextUpgrade.color = isReady ? m_TextColors[TEXT_COLOR_NORMAL] : m_TextColors[TEXT_COLOR_DISABLED];
	}
}
