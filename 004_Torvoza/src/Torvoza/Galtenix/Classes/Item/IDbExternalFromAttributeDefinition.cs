/*
 * Contract pairing a settable text fragment with a dictionary of named join parameter values.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item {
	public interface IDbExternalFromAttributeDefinition {
		string FromPart { get; set; }
		Dictionary<string, object> JoinParameters { get; set; }
	}
}
