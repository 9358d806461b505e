/*
 * Severity levels in order from Trace to Fatal, numbered 0 to 5.
 */
namespace DraleRel
{
    internal enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
