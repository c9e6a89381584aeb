/// <summary>
/// StageUiRowButton sets created for edit rows and imported for the others.
/// </summary>
public enum stageType
{
    builtIn,
    created,
    imported
}
