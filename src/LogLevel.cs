/// <summary>
/// Ranks log levels from Trace to Nothing, with Release as another name for Warn.
/// </summary>
public enum LogLevel
{
    Trace,
    Debug,
    Info,
    Warn,
    Error,
    Nothing,
    Release = Warn,
}
