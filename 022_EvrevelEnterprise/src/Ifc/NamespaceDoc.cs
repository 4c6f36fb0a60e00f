namespace Evrevel.Enterprise.Ifc
{
	/// <summary>
	///	Information class
	/// </summary>
	class NamespaceDoc
	{
		/// <summary>
		/// Holds no members, so constructing it has no effect.
		/// </summary>
		public NamespaceDoc()
		{
		}
	}
}
