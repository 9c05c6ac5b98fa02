/// <summary>
/// Exposes one fixed GUID-formatted string as a compile-time constant for callers.
/// </summary>
public class UserSettingsFileMutexName
{
    public const string Value = "7B05F020-FC5D-48B3-BE69-3720ABF0FD9F";
}
