/// <summary>
/// Lists three hide strategies: hide everything, only children, or grandchildren.
/// </summary>
public enum ContentHideStrategy
{
    HideAll,
    HideChildren,
    HideChildrenOfChildren,
}
