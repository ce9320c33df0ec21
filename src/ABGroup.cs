/// <summary>
/// Groups A to D numbered from 1, so D is 4 and no member is zero.
/// </summary>
public enum ABGroup
{
    A = 1,
    B,
    C,
    D
}
