// Stand-in for the .NET-for-WinRT event tables (System.Runtime.InteropServices.WindowsRuntime) and for
// the metadata attributes of Windows Runtime components (Windows.Foundation.Metadata): handlers are
// kept by token; the attributes only mark the types.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public struct EventRegistrationToken
    {
        internal long Value;
    }

    public sealed class EventRegistrationTokenTable<T> where T : class
    {
        readonly Dictionary<long, T> handlers = new Dictionary<long, T>();
        long next;

        public static EventRegistrationTokenTable<T> GetOrCreateEventRegistrationTokenTable(ref EventRegistrationTokenTable<T> refEventTable)
        {
            if (refEventTable == null)
                Interlocked.CompareExchange(ref refEventTable, new EventRegistrationTokenTable<T>(), null);
            return refEventTable;
        }

        /// <summary>All handlers as one delegate, null when there is none.</summary>
        public T InvocationList
        {
            get
            {
                lock (handlers)
                {
                    Delegate all = null;
                    foreach (T handler in handlers.Values)
                        all = Delegate.Combine(all, (Delegate)(object)handler);
                    return (T)(object)all;
                }
            }
        }

        public EventRegistrationToken AddEventHandler(T handler)
        {
            lock (handlers)
            {
                EventRegistrationToken token = new EventRegistrationToken { Value = ++next };
                // A null handler still uses up a counter value and gets a non-zero token here,
                // though it is not stored. The .NET table returns the default token (0) for a null
                // handler.
                if (handler != null)
                    handlers[token.Value] = handler;
                return token;
            }
        }

        /// <summary>Removes the handler added last that equals the given one.</summary>
        public void RemoveEventHandler(T handler)
        {
            lock (handlers)
            {
                long found = -1;
                foreach (KeyValuePair<long, T> entry in handlers)
                    if (entry.Value.Equals(handler))
                        found = entry.Key;
                handlers.Remove(found);
            }
        }
    }
}

namespace Windows.Foundation.Metadata
{
    public enum ThreadingModel { STA = 1, MTA = 2, Both = 3, InvalidThreading = 0 }

    public enum MarshalingType { None = 1, Agile = 2, Standard = 3, InvalidMarshaling = 0 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActivatableAttribute : Attribute
    {
        public ActivatableAttribute(uint version) { }
        public ActivatableAttribute(Type type, uint version) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class StaticAttribute : Attribute
    {
        public StaticAttribute(Type type, uint version) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class VersionAttribute : Attribute
    {
        public VersionAttribute(uint version) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ThreadingAttribute : Attribute
    {
        public ThreadingAttribute(ThreadingModel model) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MarshalingBehaviorAttribute : Attribute
    {
        public MarshalingBehaviorAttribute(MarshalingType behavior) { }
    }
}
