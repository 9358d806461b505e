/*
 * Receives log entries tagged with their source type and level.
 */
using System;

namespace DraleRel
{
    internal interface ILogConsumer
    {
        void Log(Type source, LogLevel level, params object[] values);
    }
}
