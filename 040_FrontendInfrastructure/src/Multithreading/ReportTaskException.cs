/*
 * Publishes the innermost exception of a failed task as an AsyncExceptionEvent on the global
 * messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Frontend.Infrastructure.Notification;

namespace Frontend.Infrastructure.Multithreading {
	public static class ReportTaskException {

		public static void ReportException(this Task failedTask) {
			var exception = GetExceptions(failedTask.Exception).FirstOrDefault();
			// A task with no exception publishes nothing.
			if(exception == null) {
				return;
			}
			Messenger.GlobalMessenger.Publish(new AsyncExceptionEvent {
				Exception = exception
			});
		}

		/// <summary>
		/// Builds the InnerException chain with the innermost exception first. For example,
		/// AggregateException → InvalidOperationException → IOException yields IOException,
		/// InvalidOperationException, AggregateException. Only the single InnerException of an
		/// AggregateException is followed.
		/// </summary>
		static IEnumerable<Exception> GetExceptions(Exception exception) {
			if(exception == null) {
				return Enumerable.Empty<Exception>();
			}

			IEnumerable<Exception> exceptions = new List<Exception>(GetExceptions(exception.InnerException)) {
				exception
			};

			return exceptions;
		}
	}

}
