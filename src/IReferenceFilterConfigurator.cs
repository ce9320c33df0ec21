/// <summary>
/// Declares a hook that configures a ReferenceInfoFilter passed in by the caller.
/// </summary>
public interface IReferenceFilterConfigurator
{
    void ConfigureReferenceFilter(ReferenceInfoFilter filter);
}
