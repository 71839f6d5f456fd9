using System;
using UnityEngine;

// NOTE: Base of all data entities. State lives in serialized fields (JsonUtility rules), so a clone or a copy
// is a JSON round trip of the runtime type.
[Serializable]
public class Entity
{
    [SerializeField]
    private string m_ID;

    [SerializeField]
    private bool m_Noticed;

    public string ID
    {
        get { return m_ID; }
        set { m_ID = value; }
    }

    public bool Noticed
    {
        get { return m_Noticed; }
        set { m_Noticed = value; }
    }

    public static T Clone<T>(T entity) where T : Entity
    {
        if (entity == null)
        {
            return null;
        }
        return (T)JsonUtility.FromJson(JsonUtility.ToJson(entity), entity.GetType());
    }

    public void CopyFrom(Entity entity)
    {
        if (entity != null)
        {
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(entity), this);
        }
    }

    public override string ToString()
    {
        return GetType().Name + "[" + ID + "]";
    }
}
