/// <summary>
/// Availability of the free crate.
/// </summary>
public enum FreeCrateStatus
{
    Not_Available,
    Available,
    Available_At,
    Max_Reach
}
