/// <summary>
/// Menu screens. Buttons pass these as ints, so the order is fixed.
/// </summary>
public enum screen
{
    title,
    play,
    campaign,
    foreign,
    create,
    campaignMap,
    foriegnMap,
    cartographyMap,
    difficulty,
    settings
}
