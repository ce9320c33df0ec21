/// <summary>
/// Declares a hook that configures a GameObjectFilter passed in by the caller.
/// </summary>
public interface IGameObjectFilterConfigurator
{
    void ConfigureReferenceFilter(GameObjectFilter filter);
}
