/*
 * A product record whose serialized fields are set by the constructor and only read afterwards.
 * IconPath has no serialized backing field, so it is not stored and is rebuilt after loading by
 * EANEntityList.Restore.
 */
using System;
using UnityEngine;

// NOTE: A product of the barcode game: its EAN, name and icon (downloaded to IconPath).
[Serializable]
public class EANEntity
{
    [SerializeField]
    private string m_Id;

    /// <summary>
    /// The code also names the icon file, as code plus ".png" in the icons folder.
    /// </summary>
    [SerializeField]
    private string m_Code;

    [SerializeField]
    private string m_Name;

    [SerializeField]
    private string m_IconUrl;

    [SerializeField]
    private bool m_IsFairBio;

    public EANEntity(string id, string code, string name, string iconUrl, bool isFairBio)
    {
        m_Id = id;
        m_Code = code;
        m_Name = name;
        m_IconUrl = iconUrl;
        m_IsFairBio = isFairBio;
    }

    public string Id { get { return m_Id; } }

    public string Code { get { return m_Code; } }

    public string Name { get { return m_Name; } }

    public string IconUrl { get { return m_IconUrl; } }

    public bool IsFairBio { get { return m_IsFairBio; } }

    public string IconPath { get; set; }

    public override string ToString()
    {
        // The text leaves out the icon URL.
        return string.Format("EANEntity[Id={0}, Code={1}, Name={2}, IsFairBio={3}, IconPath={4}]", m_Id, m_Code, m_Name, m_IsFairBio, IconPath);
    }
}
