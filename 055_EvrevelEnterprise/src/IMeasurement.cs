/*
 * Obsolete named measurement with a read-only Length; Measurement adds showing, hiding and
 * pointing.
 */
namespace Evrevel.Enterprise
{
	using System;

	[Obsolete("use Measurement")]
	public interface IMeasurement : ParametricObject
	{
		string Name { get; set; }

		float Length { get; }
	}
}
