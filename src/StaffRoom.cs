/*
 * A fixed, unmovable room element that spawns a staff member from NextActorEntity on each upgrade
 * and hides itself once fully upgraded. Two environment groups, given through SetEnvironment,
 * switch on the room's level: the first shows below LevelMax, the second at LevelMax.
 */
using UnityEngine;

public class StaffRoom : Element
{
    public StaffRoomEntity Entity
    {
        get { return (m_Entity as StaffRoomEntity) ?? (StaffRoomEntity) (m_Entity = new StaffRoomEntity()); }
        set { m_Entity = value; }
    }

    public ActorEntity NextActorEntity { get; set; }

    private GameObject[] m_EnvironmentGroups;
    

    public override void Init(ElementEntity entity, string name, Vector3 position)
    {
        base.Init(entity, name, position);
        Movable = false;
    }

    public override bool IsSelectionEnabled(int level)
    {
        // Selectable only when clickable, not fully upgraded, and at selection level 0.
        return Clickable && !IsFullyUpgraded && level == 0;
    }

    public override bool IsMovementEnabled()
    {
        return false;
    }

    public override void Invalidate()
    {
        base.Invalidate();
        Parts[0].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        gameObject.SetActive(!IsFullyUpgraded);

        UpdateEnvironment();
    }

    public override bool UpgradeLevel()
    {
        // The staff member spawns before the base upgrade runs, so NextActorEntity must be set by
        // then.
        Singleton<ActorManager>.GetInstance().Controller.SpawnStaff(NextActorEntity, upgradeLevel: 1);
        return base.UpgradeLevel();
    }

    public void SetEnvironment(Transform root)
    {
        // The root needs at least two children. Otherwise any earlier groups stay in place, and if
        // none were ever set, UpdateEnvironment does nothing.
        if (root == null || root.childCount < 2)
            return;

        m_EnvironmentGroups = new GameObject[2] { root.GetChild(0).gameObject, root.GetChild(1).gameObject };
        UpdateEnvironment();
    }

    private void UpdateEnvironment()
    {
        if (m_EnvironmentGroups == null)
            return;

        m_EnvironmentGroups[0].SetActive(Level != LevelMax);
        m_EnvironmentGroups[1].SetActive(Level == LevelMax);
    }
}
