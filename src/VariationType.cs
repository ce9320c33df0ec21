/// <summary>
/// Marks a variation as either Simple or Complex.
/// </summary>
public enum VariationType
{
    Simple,
    Complex
}
