/// <summary>
/// Three values by declaration order: star 0, feather 1, mushroom 2.
/// </summary>
public enum potionType
{
    star,
    feather,
    mushroom
}
