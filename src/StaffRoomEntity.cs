using System;

// NOTE: Each upgrade hires a member of staff; its costs beyond money are the AdditionalUpgradeCosts.
[Serializable]
public class StaffRoomEntity : StructureEntity
{
}
