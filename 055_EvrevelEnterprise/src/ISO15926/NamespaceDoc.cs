namespace Evrevel.Enterprise.ISO15926
{
	/// <summary>
	/// The ISO 15926 namespace.
	/// </summary>
	internal class NamespaceDoc
	{
	}
}
