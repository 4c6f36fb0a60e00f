/*
 * A parametric object exposing one settable plane held as a Vec4.
 */
namespace Evrevel.Enterprise
{
	using Evrevel.Enterprise.Math;

	public interface ClipPlane : ParametricObject
	{
		Vec4 Plane
		{
			get;
			set;
		}
	}
}
