// NOTE: Numbers 0..N-1 in order: the prefab is Prefabs/Vehicles/Vehicle_<number>; the last two only drive by, never park.
public enum VehicleTag
{
    CAR = 0,
    VAN = 1,
    BUS = 2,
    TRUCK = 3
}
