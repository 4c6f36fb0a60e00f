using System.Collections.Generic;

namespace AddIns.Frontend.WPF.Common
{
	/// <summary>
	/// Interface for currently discovered and valid linkers
	/// </summary>
	public interface ILinkerProvider
	{
		/// <summary>
		/// The linkers currently discovered by this provider.
		/// </summary>
		IEnumerable<IElementLinker> Linkers { get; }
	}
}
