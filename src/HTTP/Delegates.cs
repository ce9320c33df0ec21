/*
 * Declares a parameterless void delegate for notifying that contents have changed.
 */
namespace HTTP
{
    public delegate void ContentsChangedDelegate();
}
