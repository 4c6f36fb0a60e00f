/*
 * Implements ICanGetObjects with an iterator that yields nothing for any option or key attribute.
 */
using System.Collections;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class DummyGetObjects : ICanGetObjects
	{
		public IEnumerable<ACElementInfo> GetObjects(GetObjectsOption option, string keyAttribute)
		{
			yield break;
		}
	}
}
