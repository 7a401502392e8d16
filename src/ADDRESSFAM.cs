/// <summary>
/// Address family that IPManager.GetIP looks for.
/// </summary>
public enum ADDRESSFAM
{
    IPv4,
    IPv6
}
