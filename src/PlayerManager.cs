/*
 * Keeps the local player's id, name and avatar in Options and sends a PlayerEntity snapshot to a
 * GarderenService, whose endpoint is chosen by GameManager.DEBUG_BUILD. OnCreate must run first,
 * because it creates the service. CreatePlayer stores the id the service returns.
 * UpdatePlayerScore sends nothing until such an id exists.
 */
using UnityEngine;

public class PlayerManager : Singleton<PlayerManager> {

  private const string DEFAULT_PLAYER_ID = "";

  private const int NOT_ASSIGNED_PLAYER_AVATAR_ID = -1;

  private GarderenService m_Service;

  public override void OnCreate() {
    base.OnCreate();

    m_Service = new GarderenService(GameManager.DEBUG_BUILD ? GarderenService.ENDPOINT_DEV : GarderenService.ENDPOINT_INT);
  }

  public PlayerEntity GetPlayer() {
    // Reading Market.Level needs a Market in the scene. GetPlayerName may also write a new name to
    // Options as a side effect.
    return new PlayerEntity()
      .SetId(GetPlayerId())
      .SetName(GetPlayerName())
      .SetAvatarId(GetPlayerAvatarId())
      .SetMarketLevel(GameManager.GetInstance().Market.Level)
      .SetCountryCode(LanguageManager.GetInstance().CountryCode.ToString())
      .SetScore(CashManager.GetInstance().GetValue(Currency.SCORE));
  }

  public string GetPlayerId() {
    return Options.GetInstance().GetString(Option.PLAYER_ID, string.Empty);
  }

  public void SetPlayerId(string id) {
    Options.GetInstance().SetString(Option.PLAYER_ID, id);
  }

  public string GetPlayerName() {
    string name = Options.GetInstance().GetString(Option.PLAYER_NAME, null);
    if (string.IsNullOrEmpty(name)) {
      // A missing or empty name is replaced by a random SMART customer name and saved, so later
      // calls return the same name.
      name = ResourceManager.GetInstance().GetNames(CustomerGroup.SMART, true).Random();
      SetPlayerName(name);
    }
    return name;
  }

  public void SetPlayerName(string name) {
    Options.GetInstance().SetString(Option.PLAYER_NAME, name);
  }

  public int GetPlayerAvatarId() {
    return Options.GetInstance().GetInt(Option.PLAYER_AVATAR, NOT_ASSIGNED_PLAYER_AVATAR_ID);
  }

  public void SetPlayerAvatarId(int id) {
    Options.GetInstance().SetInt(Option.PLAYER_AVATAR, id);
  }

  public bool HasPlayerId() {
    return !string.IsNullOrEmpty(GetPlayerId());
  }

  public bool HasPlayerAvatar() {
    return GetPlayerAvatarId() != NOT_ASSIGNED_PLAYER_AVATAR_ID;
  }

  public Sprite GetPlayerAvatar() {
    // Avatar id 0 maps to ui_avatar_1. The unassigned -1 gives Max(0, 0), so it maps to
    // ui_avatar_0.
    return SpriteLoader.GetInstance().TryGetSprite("Textures/UI/ui_avatar_" + Mathf.Max(0, GetPlayerAvatarId() + 1));
  }

  public void ClearPlayer() {
    // The player id is left in place, so score updates keep going to the same server user.
    Options.GetInstance().Clear(Option.PLAYER_NAME);
    Options.GetInstance().Clear(Option.PLAYER_AVATAR);
  }

  public void CreatePlayer() {
    m_Service.CreateUser(GetPlayer(), player => {
      // A null reply stores no id, so UpdatePlayerScore does nothing until a later CreatePlayer
      // succeeds.
      if (player != null) {
        SetPlayerId(player.Id);
        Logger.Log.JJA.PrintDebug("New player created: " + player.Id);
      }
    });
  }

  public void UpdatePlayerScore() {
    if (!HasPlayerId()) {
      return;
    }
    m_Service.UpdateUserScore(GetPlayer(), null);
  }

}
