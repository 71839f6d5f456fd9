using UnityEngine;

// NOTE: The parking lot beside the market; fixed in place. Its environment (the "Parking" object of the environment)
// holds one group per level, shown up to the current level.
public class Parking : Element
{
    private Transform m_Environment;

    public new ParkingEntity Entity
    {
        get { return (ParkingEntity)(m_Entity ?? (m_Entity = new ParkingEntity())); }
        set { m_Entity = value; }
    }

    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);

        Movable = false;
    }

    public override bool IsSelectionEnabled(int level)
    {
        return Clickable && level == 0;
    }

    public override bool IsMovementEnabled()
    {
        return false;
    }

    public override bool IsSellable()
    {
        return false;
    }

    public override bool UpgradeLevel()
    {
        bool upgraded = base.UpgradeLevel();
        UpdateEnvironment();
        return upgraded;
    }

    public void SetEnvironment(Transform root)
    {
        m_Environment = root;
        UpdateEnvironment();
    }

    private void UpdateEnvironment()
    {
        if (m_Environment == null)
        {
            return;
        }

        for (int i = 0; i < m_Environment.childCount; i++)
        {
            m_Environment.GetChild(i).gameObject.SetActive(i < Level);
        }
    }
}
