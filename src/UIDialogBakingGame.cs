/*
 * Configures the baking mini-game dialog for three cases: start, reward, and any other type
 * treated as failed. Init also shows a tutorial hint during the baking-station quest. Invalidate
 * builds localisation keys from the Type number; for example, a Type of 2 reads
 * "dialog_baking_game_2_title". It also switches the icons, countdown, reward row and layout
 * spacing to match the case.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogBakingGame : UIDialogMiniGame
{
  public enum ButtonId { PRICE = BUTTON_POSITIVE }
  public int ProductIndex { get; private set; }

  public void Init(
    int type,
    int productIndex,
    int reward,
    DialogManager.OnDialogClickListener listener,
    bool cancelable = true,
    int duration = 0)
  {
    ProductIndex = productIndex;
    base.Init(type, reward, listener, cancelable, duration);
    if (Type != TYPE_START || !Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_BAKING_STATION))
      return;
    // The arrow points at the second button, placed 250 units below it.
    SetHintArrow(HintTag.BAKING_STATION_MENU, m_Buttons[1].TryGetRectTransform(), new Vector2(0.0f, -250f));
  }

  protected override void Invalidate()
  {
    base.Invalidate();
    m_TextHeader.text = LanguageManager.GetInstance().GetString(string.Format("dialog_baking_game_{0}_title", (Type)));
    m_TextMessage.text = LanguageManager.GetInstance().GetString(string.Format("dialog_baking_game_{0}_message", (Type)));
    // The start case uses the baking icon, the reward case uses the baked product's sprite, and
    // any other type uses the sad icon.
    m_ImageHeaderIcon.sprite = Type == TYPE_START ? SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_baking") : (Type == TYPE_REWARD ? SpriteLoader.GetInstance().TryGetProductUISprite(ProductGroup.BACKERY, ProductIndex) : SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_icon_dialog_lukas_sad"));
    m_CountdownBar.gameObject.SetActive(Type == TYPE_START);
    m_ImagePreviewIcon.gameObject.SetActive(Type == TYPE_START);
    if (Type == TYPE_START)
    {
      Sprite productUiSprite = SpriteLoader.GetInstance().TryGetProductUISprite(ProductGroup.BACKERY, ProductIndex);
      Debug.Log("ProductIndex: " + ProductIndex);
      Debug.Log("sprite: " + productUiSprite);
      m_ImagePreviewIcon.sprite = productUiSprite;
    }
    m_Reward.gameObject.SetActive(Type == TYPE_REWARD);
    // The reward's row container is hidden only for failure, so the start dialog keeps the row but
    // hides the reward widget itself.
    m_Reward.transform.parent.parent.gameObject.SetActive(Type != TYPE_FAILED);
    VerticalLayoutGroup layoutGroup = Content.GetChild(1).GetChild(2).GetComponent<VerticalLayoutGroup>();
    // Bottom padding is 50 for failure and 100 otherwise, and spacing is 10 only on the start
    // dialog.
    layoutGroup.padding.bottom = Type != TYPE_FAILED ? 100 : 50;
    layoutGroup.spacing = Type == TYPE_START ? 10f : 0.0f;
    if (Type != TYPE_REWARD)
      return;
    // The reward amount is paid in the bakery package currency of this product index.
    m_Reward.SetReward(new Quantity(ProductGroup.BACKERY.GetPackageCurrency(ProductIndex), Reward), true);
  }
}
