/*
 * Message that carries an exception from background work on the global messenger.
 */
using System;

namespace Frontend.Infrastructure.Multithreading {
	public class AsyncExceptionEvent {
		public Exception Exception { get; set; }
	}
}
