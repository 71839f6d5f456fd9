using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// NOTE: The downloaded EAN list of a country, saved as "eans"; the icons are files in the data folder.
[Serializable]
public class EANEntityList
{
    public const string DIRECTORY_ICONS = "eans";

    [SerializeField]
    private List<EANEntity> m_Items = new List<EANEntity>();

    [SerializeField]
    private CountryCode m_CountryCode;

    [SerializeField]
    private int m_LastModDate = -1;

    public List<EANEntity> Items { get { return m_Items; } }

    public CountryCode CountryCode
    {
        get { return m_CountryCode; }
        set { m_CountryCode = value; }
    }

    public int LastModDate
    {
        get { return m_LastModDate; }
        set { m_LastModDate = value; }
    }

    // NOTE: After loading or downloading: every item's icon path points into the current data folder.
    public void Restore()
    {
        if (m_Items == null)
        {
            m_Items = new List<EANEntity>();
        }

        var directory = Path.Combine(Application.persistentDataPath, DIRECTORY_ICONS);
        Directory.CreateDirectory(directory);

        m_Items.ForEach(ean => ean.IconPath = Path.Combine(directory, ean.Code + ".png"));
    }

    public void Update(JsonEANList list, int lastModDate)
    {
        m_Items = list.eans.Select(e => new EANEntity(e.id, e.ean, e.name, e.iconUrl, e.fairBio)).ToList();
        m_LastModDate = lastModDate;
        Restore();
    }
}
