/*
 * Binds one leaderboard row's widgets to a PlayerEntity. The constructor caches the row's texts by
 * child order and its images by object name once; Update rewrites position, name, score, flag,
 * avatar, medal and highlight on each call, so one instance can be reused for different players.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardItem
{
    private Text m_TextPosition;
    private Text m_TextName;
    private Text m_TextScore;
    private Image m_ImageMedal;
    private Image m_ImageFlag;
    private Image m_ImageAvatar;
    private Image m_ImageEdge;
    private Image m_ImageColor;

    public Transform Transform
    {
        get;
        set;
    }

    /// <summary>
    /// Medal tints indexed by leaderboard position minus one, so only positions 1 to 3 have an
    /// entry.
    /// </summary>
    private static Color[] s_ColorsMedal = new Color[]
    {
        ColorExtensions.ToColor("#FFE760FF"),
        ColorExtensions.ToColor("#F0F0F0FF"),
        ColorExtensions.ToColor("#FFBB74FF")
    };

    public UILeaderboardItem(Transform root)
    {
        Transform = root;

        // Texts are taken by hierarchy order, inactive ones included: the first three must be
        // position, name and score, in that order.
        Text[] texts = root.GetComponentsInChildren<Text>(true);
        m_TextPosition = texts[0];
        m_TextName = texts[1];
        m_TextScore = texts[2];

        Image[] images = root.GetComponentsInChildren<Image>(true);
        // Images are matched by exact object name; First throws if any of the five names is
        // missing.
        m_ImageMedal = images.First(i => i.name.Equals("Medal"));
        m_ImageFlag = images.First(i => i.name.Equals("Flag"));
        m_ImageAvatar = images.First(i => i.name.Equals("Avatar"));
        m_ImageEdge = images.First(i => i.name.Equals("Edge"));
        m_ImageColor = images.First(i => i.name.Equals("Color"));
    }

    public void Update(string playerId, PlayerEntity player, Sprite[] flagSprites, Sprite[] avatarSprites)
    {
        m_TextPosition.text = string.Format("{0}.", player.Position);
        m_TextName.text = player.Name;
        m_TextScore.text = player.Score.ToString();

        // The upper-cased country code is parsed as a CountryCode name and its numeric value
        // indexes flagSprites; a code that fails to parse leaves index at -1 through the swallowed
        // exception.
        int index = -1;
        try
        {
            index = (int)Enum.Parse(typeof(CountryCode), player.CountryCode.ToUpper());
        }
        catch (Exception)
        {
        }

        m_ImageFlag.sprite = index > -1 ? flagSprites[index] : SpriteLoader.GetInstance().TryGetSprite(string.Empty);
        if (index < 0)
            Logger.Log.JJA.PrintDebug("Failed to load image for country code: " + player.CountryCode);
        // Whenever the chosen flag sprite is named Warning, a fixed fallback flag is loaded in its
        // place.
        if (m_ImageFlag.sprite.name == "Warning")
            m_ImageFlag.sprite = SpriteLoader.GetInstance().TryGetSprite("Textures/UI/Flags/ui_flag_robin");

        // AvatarId is used directly as the index, so it must lie within avatarSprites.
        m_ImageAvatar.sprite = avatarSprites[player.AvatarId];

        // Example: position 2 takes s_ColorsMedal[1]; the medal object is shown only for positions
        // up to 3.
        if (player.Position <= 3)
            m_ImageMedal.color = s_ColorsMedal[player.Position - 1];

        m_ImageMedal.gameObject.SetActive(player.Position <= 3);
        // The current player's row shows the edge image and hides the color image; every other row
        // does the opposite.
        m_ImageEdge.gameObject.SetActive(player.Id.Equals(playerId));
        m_ImageColor.gameObject.SetActive(!player.Id.Equals(playerId));
    }
}
