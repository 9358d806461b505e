/*
 * A process-wide registry that maps each namespace to its environment.
 */
using System.Collections.Concurrent;

namespace DraleRel
{
    /// <summary>
    /// The environments of the library by namespace.
    /// </summary>
    internal static class InstanceManager
    {
        public static ConcurrentDictionary<string, IEnvironment> Environments { get; } = new ConcurrentDictionary<string, IEnvironment>();

        public static void RegisterNameSpace(string ns, IEnvironment environment)
        {
            environment.NameSpace = ns;
            // Registering a namespace again replaces its environment; looking up an unregistered
            // one throws.
            Environments[ns] = environment;
        }
    }
}
