/*
 * Fetches leaderboard entries for the current market level from the service and shows them as
 * reused rows. The header's order and region callbacks both call LoadItems, which hides the list,
 * shows a progress circle and sends the request; the response either fills the rows or shows the
 * message text. Rows are cloned from the first row in the scroll content and kept across loads,
 * and the view scrolls toward the player's row when it sits past the top three.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class UIMainMenuTabLeaderboard : UIMainMenuTab
{
    private ScrollRect m_ScrollRect;

    private List<UILeaderboardItem> m_Items;
    private GarderenService m_Service;
    private UnityEngine.Sprite[] m_FlagSprites;
    private UnityEngine.Sprite[] m_AvatarSprites;
    private UILeaderboardHeader m_Header;
    private Text m_TextMessage;
    private UIProgressCircle m_ProgressBar;
    private string m_PlayerId;
    private bool m_IsInitialized;

    /// <summary>
    /// Normalized vertical scroll target applied by ResetScroll; 1 is the top, and it goes back to
    /// 1 after each use.
    /// </summary>
    private float m_PendingScrollPosition = 1f;

    public override void Init(CanvasTag canvas, bool active = true)
    {
        m_ScrollRect = GetComponentInChildren<ScrollRect>(true);
        m_Service = new GarderenService(GameManager.DEBUG_BUILD ? GarderenService.ENDPOINT_DEV : GarderenService.ENDPOINT_INT);
        m_PlayerId = Singleton<PlayerManager>.GetInstance().GetPlayerId();

        CountryCode[] values = System.Enum.GetValues(typeof(CountryCode)) as CountryCode[];
        // One flag sprite per CountryCode, loaded in Enum.GetValues order by lower-cased name.
        m_FlagSprites = values.Select(c => Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/Flags/ui_flag_" + c.ToString().ToLower())).ToArray();
        // Avatar files are numbered from 1, so AvatarId n maps to file n + 1.
        m_AvatarSprites = System.Linq.Enumerable.Range(0, UIDialogProfile.AVATAR_COUNT).Select(i => Singleton<SpriteLoader>.GetInstance().TryGetSprite("Textures/UI/ui_avatar_" + (i + 1))).ToArray();
        m_TextMessage = GetComponentsInChildren<LocalizedText>(true).First(t => t.transform.parent.name.Equals("Message"));
        m_TextMessage.gameObject.SetActive(false);

        m_ProgressBar = GetComponentInChildren<UIProgressCircle>(true);
        // The header lives at child 3 of the scroll view's parent.
        m_Header = new UILeaderboardHeader(m_ScrollRect.transform.parent.GetChild(3), OnOrderStateChanged, OnRegionStateChanged);

        // Forced so the region buttons get their first colors; it also fires OnRegionStateChanged,
        // which starts the first load.
        m_Header.OnRegionSwitchClick(UILeaderboardHeader.REGION_GLOBAL, true);

        base.Init(canvas, active);

        m_IsInitialized = true;
    }

    public override void OnResume()
    {
        base.OnResume();

        // Reloads on resume only when the last load failed and left the message visible.
        if (m_IsInitialized && m_TextMessage.gameObject.activeInHierarchy)
            LoadItems();

        Help.GetInstance().Validate(this, HelpTag.LEADERBOARD_1);
    }

    public void OnOrderStateChanged(int state)
    {
        LoadItems();
    }

    public void OnRegionStateChanged(int state)
    {
        LoadItems();
    }

    private void LoadItems()
    {
        m_ScrollRect.content.gameObject.SetActive(false);
        m_ProgressBar.SetActive(true);
        m_TextMessage.gameObject.SetActive(false);

        // The player id is sent only for ORDER_PLAYER and the country code only for REGION_LOCAL;
        // otherwise an empty string is sent in its place.
        m_Service.GetLeaderboard(GameManager.GetInstance().Market.Level, m_Header.OrderState == UILeaderboardHeader.ORDER_PLAYER ? PlayerManager.GetInstance().GetPlayerId() : string.Empty, m_Header.RegionState == UILeaderboardHeader.REGION_LOCAL ? LanguageManager.GetInstance().CountryCode.ToString() : string.Empty, (players) =>
        {
            m_ProgressBar.SetActive(false);

            // A null response counts as failure and shows the message, which OnResume then uses as
            // its signal to retry.
            if (players != null)
            {
                m_ScrollRect.content.gameObject.SetActive(true);
                UpdateItems(players.Data);
            }
            else
                m_TextMessage.gameObject.SetActive(true);
        });
    }

    private void UpdateItems(List<PlayerEntity> players)
    {
        StartCoroutine(UpdateItemsRoutine(players));

        if (m_Header.OrderState == UILeaderboardHeader.ORDER_TOP_PLAYERS)
            Help.GetInstance().Validate(this, HelpTag.LEADERBOARD_2);
    }

    private void ResetScroll()
    {
        m_ScrollRect.verticalNormalizedPosition = m_PendingScrollPosition;
        m_PendingScrollPosition = 1f;
    }

    private IEnumerator UpdateItemsRoutine(List<PlayerEntity> players)
    {
        // Row work starts one frame after the response is handled.
        yield return null;

        UnityEngine.Transform prefab = m_ScrollRect.transform.GetChild(0).GetChild(0).GetChild(0);

        // The authored first row is wrapped as item 0 and reused, so at least one row exists
        // without cloning.
        if (m_Items == null)
            m_Items = new List<UILeaderboardItem>() { new UILeaderboardItem(prefab) };

        // instantiate items
        int itemCount = m_Items.Count;
        int playerCount = players.Count;
        // Clones only the rows missing for this load; e.g. 1 existing row and 10 players clones 9
        // rows named Item_2 to Item_10. Rows are never destroyed; the next loop hides the surplus.
        for (int i = itemCount; i < playerCount; i++)
        {
            UnityEngine.Transform item = UnityEngine.Object.Instantiate(prefab);
            item.name = string.Format("Item_{0}", i + 1);
            item.transform.SetParent(prefab.parent);
            // Scale is reset because SetParent without a second argument keeps world scale, which
            // can change local scale.
            item.transform.localScale = UnityEngine.Vector3.one;

            m_Items.Add(new UILeaderboardItem(item));
        }

        // update items
        itemCount = m_Items.Count;
        for (int i = 0; i < itemCount; i++)
        {
            m_Items[i].Transform.gameObject.SetActive(i < playerCount);

            if (i < playerCount)
                m_Items[i].Update(m_PlayerId, players[i], m_FlagSprites, m_AvatarSprites);
        }

        int index = -1;
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].Id.Equals(m_PlayerId))
            {
                index = i;
                break;
            }
        }
        // Example: the player at index 4 of 20 gives 1 - 5/20 = 0.75; when the player is in the
        // top three or absent, the target stays at 1.
        if (index >= 3)
            m_PendingScrollPosition = 1f - (float)(index + 1) / playerCount;

        // The scroll target is applied 0.1 s later through Invoke by name, and ResetScroll then
        // restores 1 for the next load.
        Invoke("ResetScroll", 0.1f);
    }
}
