/// <summary>
/// Two values by declaration order: element is 0, text is 1.
/// </summary>
public enum editClass
{
    element,
    text
}
