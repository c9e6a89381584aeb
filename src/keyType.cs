/// <summary>
/// Six values by declaration order, from jump as 0 to restart as 5.
/// </summary>
public enum keyType
{
    jump,
    snap,
    pause,
    flag,
    timeSlow,
    restart
}
