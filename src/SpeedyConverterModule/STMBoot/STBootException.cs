/*
 * Holds the boot-loader exception and a progress value that carries processed and total byte
 * counts. Also provides a WithTimeout extension that races a task against a timer.
 */
using System;
using System.Threading.Tasks;

namespace SpeedyConverterModule.STMBoot
{
    public class STBootException : Exception
    {
        public STBootException() : base() { }

        public STBootException(string message) : base(message) { }
    }

    public class STBootProgress
    {
        public readonly int bytesTotal;
        public readonly int bytesProcessed;

        public STBootProgress(int bytesProcessed, int bytesTotal)
        {
            this.bytesProcessed = bytesProcessed;
            this.bytesTotal = bytesTotal;
        }
    }

    internal static class STBootTimeout
    {
        public static async Task<T> WithTimeout<T>(this Task<T> task, int timeout)
        {
            var ct = new System.Threading.CancellationTokenSource(timeout);
            var tcs = new TaskCompletionSource<bool>();

            // When the token fires after timeout milliseconds, the completion source finishes.
            // WhenAny then returns that task instead of the awaited one.
            using (ct.Token.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                var completedTask = await Task.WhenAny(task, tcs.Task);

                if (task != completedTask)
                {
                    // The timeout only stops the wait. The original task is never cancelled here
                    // and may keep running.
                    throw new OperationCanceledException();
                }
            }

            // The task has already finished at this point. Awaiting it returns its result or
            // rethrows its exception.
            return await task;
        }
    }
}
