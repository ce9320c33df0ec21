/// <summary>
/// Gives a window a sort order as an integer.
/// </summary>
public interface IPriorityWindow
{
    int sortOrder { get; }
}
