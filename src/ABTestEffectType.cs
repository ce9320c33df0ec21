/// <summary>
/// Holds one A/B test effect kind, SERVER_CONST, with the value 1.
/// </summary>
public enum ABTestEffectType
{
    SERVER_CONST = 1
}
