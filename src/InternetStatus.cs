/// <summary>
/// Connection state tracked by the online game; a new game starts On.
/// </summary>
public enum InternetStatus
{
    On,
    Off
}
