/// <summary>
/// Stored as its index in the difficulty file.
/// </summary>
public enum difficulty
{
    custom,
    apprentice,
    mage
}
