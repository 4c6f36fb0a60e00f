namespace Evrevel.Enterprise.Manager
{
	/// <summary>
	/// The enum Wireframe indicates what type of wireframe geometry should be generated, if any.
	/// </summary>
	public enum Wireframe
	{  
		/// <summary>
		/// No geometry will be generated.
		/// </summary>
		None,
		
		/// <summary>
		/// Geometry only for spaces.
		/// </summary>
		SpacesOnly,

		/// <summary>
		/// Geometry will be generated for everything except TriangleMeshes.
		/// If applicable, original geometry will be reused.
		/// </summary>
		All
	}
}
