// Stand-in for Windows.Foundation (the WinRT async interfaces) and for the .NET-for-WinRT helpers
// (await support, AsTask, AsAsyncOperation): each WinRT async operation wraps a .NET Task.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public interface IAsyncAction
    {
        Task AsTask();
    }

    public interface IAsyncOperation<TResult>
    {
        Task<TResult> AsTask();
    }

    internal class AsyncOperation<TResult> : IAsyncOperation<TResult>, IAsyncAction
    {
        readonly Task<TResult> task;

        public AsyncOperation(Task<TResult> task) { this.task = task; }

        public Task<TResult> AsTask() { return task; }

        Task IAsyncAction.AsTask() { return task; }
    }

    internal static class AsyncInfo
    {
        public static IAsyncOperation<T> Run<T>(Func<T> work)
        {
            try
            {
                // The work runs at once on the calling thread, so the operation is already
                // complete when it is returned. The real AsyncInfo.Run instead takes a function
                // that returns a Task, which runs asynchronously.
                return new AsyncOperation<T>(Task.FromResult(work()));
            }
            catch (Exception e)
            {
                return new AsyncOperation<T>(Task.FromException<T>(e));
            }
        }

        public static IAsyncAction Run(Action work)
        {
            return (IAsyncAction)Run<bool>(() => { work(); return true; });
        }
    }

    public struct Rect
    {
        public double X, Y, Width, Height;

        public Rect(double x, double y, double width, double height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source)
        {
            return source.AsTask().GetAwaiter();
        }

        public static TaskAwaiter GetAwaiter(this IAsyncAction source)
        {
            return source.AsTask().GetAwaiter();
        }

        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source)
        {
            return source.AsTask();
        }

        public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source)
        {
            return new AsyncOperation<TResult>(source);
        }
    }
}
