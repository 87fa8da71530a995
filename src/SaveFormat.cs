/// <summary>
/// File format of SaveMaster.
/// </summary>
public enum SaveFormat
{
    Binary,
    XML,
    JSON
}
