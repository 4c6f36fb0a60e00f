/*
 * Turns WPF data-binding trace output into events that carry any binding error whose text mentions
 * an exception. BindingErrorListener raises the binding trace level to Error and attaches an
 * ExceptionTraceListener. Handlers added to its ErrorCaught event are forwarded to the listener's
 * TraceCaught event. The listener gathers Write fragments in a buffer. On WriteLine or Flush it
 * raises the event with the whole buffered text if that text contains "Exception", then empties
 * the buffer. Dispose detaches the listener from the trace source and disposes it.
 */
using System;
using System.Diagnostics;
using System.Text;
using Infrastructure.Extensions;

namespace Galtenix.Client.ErrorHandling
{
    internal sealed class BindingErrorListener : IDisposable
    {
        private readonly ExceptionTraceListener traceListener;

        static BindingErrorListener()
        {
            // Refresh re-reads the trace configuration once for the type, before any instance sets
            // the level or adds its listener.
            PresentationTraceSources.Refresh();
        }

        public BindingErrorListener()
        {
            traceListener = new ExceptionTraceListener();
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Error;
            PresentationTraceSources.DataBindingSource.Listeners.Add(traceListener);
        }

        public event Action<string> ErrorCaught
        {
            add
            {
                traceListener.TraceCaught += value;
            }
            remove
            {
                traceListener.TraceCaught -= value;
            }
        }

        public void Dispose()
        {
            // Removing the listener before disposing it stops binding traces from reaching it
            // after disposal.
            PresentationTraceSources.DataBindingSource.Listeners.Remove(traceListener);
            traceListener.Dispose();
        }
    }

    internal sealed class ExceptionTraceListener : TraceListener
    {
        private readonly StringBuilder buffer = new StringBuilder();

        public event Action<string> TraceCaught;

        public override void Write(string message)
        {
            buffer.Append(message);
        }

        public override void WriteLine(string message)
        {
            buffer.Append(message);
            CommitTrace();
        }

        public override void Flush()
        {
            CommitTrace();
        }

        private void CommitTrace()
        {            
            // The match ignores case, so "exception" also counts. Text without the word is dropped
            // with no event, and the buffer is cleared either way so the next trace starts empty.
            if (buffer.ToString().Contains("Exception", StringComparison.InvariantCultureIgnoreCase))
            {
                TraceCaught?.Invoke(buffer.ToString());
            }

            buffer.Clear();
        }
    }
}
