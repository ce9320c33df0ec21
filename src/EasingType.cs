/// <summary>
/// Lists easing curves numbered from Step 0 to Quintic 6 in rising polynomial order.
/// </summary>
public enum EasingType
{
    Step = 0,
    Linear = 1,
    Sine = 2,
    Quadratic = 3,
    Cubic = 4,
    Quartic = 5,
    Quintic = 6
}
