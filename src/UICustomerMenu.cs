/*
 * Shows a side panel for one selected actor: its name and, for customers, a happiness bar, an
 * age-group icon, four preference bars and a shopping list. Init must run first. It finds child
 * widgets by their position in the hierarchy, wires the close and pin buttons, and starts a
 * once-per-second Invalidate that refreshes happiness, pin visibility and the shopping list while
 * the panel is active. Assigning Actor goes through OnActorChanged, which resets the scroll
 * position and rebuilds the preference bars with the CreateBarsRoutine coroutine. Opening slides
 * the panel in from the right, and it deactivates only after the slide-out animation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICustomerMenu : UIComponent
{
  private const float UPDATE_INTERVALL_SECONDS = 1f;
  public enum ButtonId { CLOSE = 0 }
  public Text TextDebugDuration;
  public Text TextDebugDurationHalf;
  public Text TextDebugDurationMax;
  private const int TEXT_HAPPINES = 0;
  private const int TEXT_PREFERENCES = 1;
  private const int TEXT_SHOPPINGLIST = 2;
  private const int PROGRESSBAR_HAPPINESS = 0;
  private const int PROGRESSBAR_PREFERENCE = 1;
  private const int PREFERENCE_AMOUNT = 4;
  private const int FONT_SIZE = 25;
  private LocalizedText[] m_Texts;
  private Image m_ImageCustomerAgeGroup;
  private Text m_Name;
  /// <summary>
  /// Holds the preference bars, and its first entry is the template bar itself, which is why Clear
  /// takes the template out of the list before destroying the rest.
  /// </summary>
  private readonly List<UIProgressBar> m_Bars = new List<UIProgressBar>();
  [SerializeField]
  private Button m_ButtonPin;
  private Actor m_Actor;
  private UIProgressBar m_HappinessBar;
  private UIProgressBar m_BarTemplate;
  private UIShoppingList m_UIShoppingList;
  private Customer m_Customer;
  private Staff m_Staff;
  /// <summary>
  /// The scroll content position captured in Init, put back whenever a new customer is shown so
  /// each customer starts at the same scroll position.
  /// </summary>
  private Vector2 m_ScrollOrigin;

  public Actor Actor
  {
    set
    {
      m_Actor = value;
      OnActorChanged(value);
    }
    get => m_Actor;
  }

  public int BarCount => m_Bars.Count;

  public override void Init(CanvasTag canvas, bool active = true)
  {
    base.Init(canvas, active);
    // The search includes inactive children. The first button found acts as the overlay, and both
    // it and the close button call OnClick(0), the CLOSE id. Removing listeners before adding them
    // keeps repeated Init calls from stacking handlers.
    Button buttonOverlay = GetComponentInChildren<Button>(true);
    buttonOverlay.onClick.RemoveAllListeners();
    buttonOverlay.onClick.AddListener((() => OnClick(0)));
    // The child path 1→0→1, images[3], the text array order and the progress bar order all depend
    // on the prefab layout, so reordering children breaks these lookups.
    Transform child = transform.GetChild(1).GetChild(0).GetChild(1);
    child.GetComponentInChildren<LocalizedText>().Key = "ui_customer_menu";
    Button buttonClose = child.GetComponentInChildren<Button>();
    buttonClose.onClick.RemoveAllListeners();
    buttonClose.onClick.AddListener((() => OnClick(0)));
    List<Image> images = GetComponentsInChildren<Image>().ToList();
    m_ImageCustomerAgeGroup = images[3];
    m_Texts = GetComponentsInChildren<LocalizedText>();
    m_Name = GetComponentInChildren<Text>();
    InitTexts();
    // The first UIProgressBar in the hierarchy is the happiness bar and the second is the template
    // for preference bars. Unsubscribing before subscribing keeps a single click handler across
    // repeated Init calls.
    m_HappinessBar = GetComponentsInChildren<UIProgressBar>()[PROGRESSBAR_HAPPINESS];
    m_HappinessBar.UseGradiant = true;
    m_HappinessBar.OnClickEvent -= new UIComponent.OnClickListener(OnHappinessBarClickEvent);
    m_HappinessBar.OnClickEvent += new UIComponent.OnClickListener(OnHappinessBarClickEvent);
    m_BarTemplate = GetComponentsInChildren<UIProgressBar>()[PROGRESSBAR_PREFERENCE];
    m_UIShoppingList = GetComponentInChildren<UIShoppingList>();
    m_ScrollOrigin = GetComponentInChildren<ScrollRect>().content.anchoredPosition;
    if (TextDebugDuration != null && TextDebugDurationMax != null && TextDebugDurationHalf != null)
    {
      TextDebugDuration.SetVisible(false);
      TextDebugDurationHalf.SetVisible(false);
      TextDebugDurationMax.SetVisible(false);
    }
    m_ButtonPin.onClick.RemoveAllListeners();
    m_ButtonPin.onClick.AddListener(new UnityAction(OnPinClicked));
    // Cancelling first keeps a single timer when Init runs again. The first refresh comes one
    // second after Init and then every second.
    CancelInvoke("Invalidate");
    InvokeRepeating("Invalidate", UPDATE_INTERVALL_SECONDS, UPDATE_INTERVALL_SECONDS);
  }

  public override void OnActiveStateChanged(bool active)
  {
    if (active)
    {
      base.OnActiveStateChanged(active);
      StartAnimation(ANIMATION_SLIDE_IN_RIGHT);
    }
    else
    {
      // If no animation has played yet, deactivation is ignored. Otherwise the slide-out starts,
      // and the base deactivation waits for OnAnimationEnd.
      if (LatestAnimation == null)
        return;
      StartAnimation(ANIMATION_SLIDE_OUT_RIGHT);
    }
  }

  public override void OnAnimationEnd(string animation)
  {
    base.OnAnimationEnd(animation);
    if (!(animation == ANIMATION_SLIDE_OUT_RIGHT))
      return;
    // Only the end of the slide-out completes deactivation, and other animations leave the panel
    // active.
    base.OnActiveStateChanged(false);
  }

  private void OnActorChanged(Actor actor)
  {
    m_Customer = actor as Customer;
    m_Staff = actor as Staff;
    // Staff actors leave the panel unchanged. For any other non-customer actor only the name is
    // updated, and Unity's object test skips a destroyed actor.
    if (m_Staff != null)
      return;
    if (actor)
      m_Name.text = actor.Name;
    if (m_Customer == null)
      return;
    GetComponentInChildren<ScrollRect>().content.anchoredPosition = m_ScrollOrigin;
    m_HappinessBar.SetValue(m_Customer.Happiness);
    m_ImageCustomerAgeGroup.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_age_group_" + m_Customer.Type.GetAgeGroup());
    // The pin appears from market level 3, and only while the customer is still working on its
    // shopping list. Invalidate re-checks this every second.
    m_ButtonPin.gameObject.SetActive(GameManager.GetInstance().Market.Level >= 3 && m_Customer.IsWorkingOnShoppingList);
    StartCoroutine("CreateBarsRoutine");
    m_UIShoppingList.SetCustomer(m_Customer);
  }

  public void OnPinClicked()
  {
    GameManager.GetInstance().Market.UI_ADAPTER.OnShoppingListPin(m_Customer);
  }

  private void Invalidate()
  {
    // The Unity object test also catches a customer that has been destroyed.
    if (!IsActive || !m_Customer)
      return;
    m_ButtonPin.gameObject.SetActive(GameManager.GetInstance().Market.Level >= 3 && m_Customer.IsWorkingOnShoppingList);
    m_HappinessBar.SetValue(m_Customer.Happiness);
    m_UIShoppingList.Invalidate();
    // The debug labels update only in a debug build and only when all three are assigned.
    if (!GameManager.DEBUG_BUILD || TextDebugDuration == null || TextDebugDurationMax == null || TextDebugDurationHalf == null)
      return;
    TextDebugDuration.text = "Left: " + m_Customer.Duration;
    TextDebugDurationHalf.text = "Half: " + m_Customer.DurationMax / 2;
    TextDebugDurationMax.text = "Max: " + m_Customer.DurationMax;
  }

  public void Clear()
  {
    m_Bars.Remove(m_BarTemplate);
    // DestroyImmediate removes the cloned bars in the same frame.
    m_Bars.ForEach(i => DestroyImmediate(i.gameObject));
    m_Bars.Clear();
  }

  public void CreateItems()
  {
    StartCoroutine("CreateBarsRoutine");
  }

  private void InitTexts()
  {
    m_Texts[TEXT_HAPPINES].Key = "ui_customer_menu_happiness";
    m_Texts[TEXT_HAPPINES].fontSize = FONT_SIZE;
    m_Texts[TEXT_HAPPINES].UseUpper = true;
    m_Texts[TEXT_PREFERENCES].Key = "ui_customer_menu_preferences";
    m_Texts[TEXT_PREFERENCES].fontSize = FONT_SIZE;
    m_Texts[TEXT_PREFERENCES].UseUpper = true;
    m_Texts[TEXT_SHOPPINGLIST].Key = "ui_customer_menu_shopping_list";
    m_Texts[TEXT_SHOPPINGLIST].fontSize = FONT_SIZE;
    m_Texts[TEXT_SHOPPINGLIST].UseUpper = true;
  }

  /// <summary>
  /// Position 0 reuses the template itself with 3 steps, and other positions clone the template
  /// under the same parent and Init it with this panel's canvas. m_Actor must be a Customer, or the
  /// cast throws. Preferences are read by index in the order tidiness 0, swiftness 1, decoration 2,
  /// freshness 3, and each is shown as an int out of 3.
  /// </summary>
  private UIProgressBar CreateBar(int position, CustomerPreferences preference)
  {
    UIProgressBar component;
    if (position > 0)
    {
      GameObject gameObject = Instantiate(m_BarTemplate.gameObject);
      gameObject.transform.SetParent(m_BarTemplate.transform.parent, false);
      component = gameObject.GetComponent<UIProgressBar>();
      component.Init(Canvas);
    }
    else
    {
      component = m_BarTemplate;
      component.StepCount = 3;
    }
    switch (preference)
    {
      case CustomerPreferences.TIDINESS:
        component.SetPreferenceValue((int) ((Customer) m_Actor).Preferences[0], 3);
        component.SetIcon(SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_tidiness"), 0);
        break;
      case CustomerPreferences.SWIFTNESS:
        component.SetPreferenceValue((int) ((Customer) m_Actor).Preferences[1], 3);
        component.SetIcon(SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_swiftness"), 0);
        break;
      case CustomerPreferences.DECORATION:
        component.SetPreferenceValue((int) ((Customer) m_Actor).Preferences[2], 3);
        component.SetIcon(SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_decoration"), 0);
        break;
      case CustomerPreferences.FRESHNESS:
        component.SetPreferenceValue((int) ((Customer) m_Actor).Preferences[3], 3);
        component.SetIcon(SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_freshness"), 0);
        break;
    }
    return component;
  }

  public void OnHappinessBarClickEvent(int id)
  {
    // Clicks on the happiness bar close the panel only when the market name, compared in
    // lowercase, matches a fixed name and the easter-egg counter's Increment returns true.
    if (!GameManager.GetInstance().Market.Name.ToLower().Equals("cydabex") || !EasterEggs.GetInstance().Increment(this, EasterEggTag.PROJECT_TEAM_CUSTOMERS, true))
      return;
    OnClick(0);
  }

  private IEnumerator CreateBarsRoutine()
  {
    // With more than one bar left from a previous customer, the old bars are cleared and one
    // physics step passes before four new bars are added. On the first run the count is 0, so
    // building starts at once.
    if (BarCount > 1)
    {
      Clear();
      yield return new WaitForFixedUpdate();
    }
    m_Bars.Add(CreateBar(0, CustomerPreferences.TIDINESS));
    m_Bars.Add(CreateBar(1, CustomerPreferences.SWIFTNESS));
    m_Bars.Add(CreateBar(2, CustomerPreferences.DECORATION));
    m_Bars.Add(CreateBar(3, CustomerPreferences.FRESHNESS));
  }
}
