/// <summary>
/// Three values by declaration order: place 0, move 1, remove 2.
/// </summary>
public enum editType
{
    place,
    move,
    remove
}
