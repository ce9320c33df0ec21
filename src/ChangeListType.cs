/// <summary>
/// Lists change-list operations as explicit codes: add, remove, replace and clear.
/// </summary>
public enum ChangeListType
{
    ADD = 0,
    REMOVE = 1,
    REPLACE = 2,
    CLEAR = 3,
}
