/// <summary>
/// Result codes for a license check, NONE first as the default.
/// </summary>
public enum LVLResult
{
    NONE,
    NETWORK_ERROR,
    NETWORK_TIMEOUT,
    LICENSED,
    NOT_LICENSED,
    INTERNAL_ERROR
}
