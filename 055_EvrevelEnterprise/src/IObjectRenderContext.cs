/*
 * Obsolete per-object render context with Show, Hide and a read-only Hidden flag.
 */
using System;

namespace Evrevel.Enterprise
{
	[Obsolete("use ObjectRenderContext")]
	public interface IObjectRenderContext
	{
		void Show();

		void Hide();

		bool Hidden { get; }
	}
}
