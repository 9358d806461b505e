/*
 * Logger with one method per level, each taking any number of values to log.
 */
namespace DraleRel
{
    internal interface IDiagnosticLog
    {
        void Trace(params object[] values);

        void Info(params object[] values);

        void Warn(params object[] values);

        void Error(params object[] values);

        void Fatal(params object[] values);

        void Debug(params object[] values);
    }
}
