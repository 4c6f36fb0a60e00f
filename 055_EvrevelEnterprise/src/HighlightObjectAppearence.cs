/*
 * Highlight material settings: ambient intensity, diffuse, emissive and specular colors, shininess
 * and transparency.
 */
namespace Evrevel.Enterprise
{
	using System.Drawing;

	/// <summary>
	/// Obsolete, so uses warn at compile time; its members match HighlightObjectAppearence one for
	/// one, yet neither type inherits the other.
	/// </summary>
	[System.Obsolete("use HighlightObjectAppearence")]
	public interface IHighlightObjectAppearence
	{
		float AmbientIntensity { get; set; }

		Color DiffuseColor { get; set; }

		Color EmissiveColor { get; set; }

		float Shininess { get; set; }

		Color SpecularColor { get; set; }

		float Transparency { get; set; }
	}

	public interface HighlightObjectAppearence
	{
		float AmbientIntensity { get; set; }

		Color DiffuseColor { get; set; }

		Color EmissiveColor { get; set; }

		float Shininess { get; set; }

		Color SpecularColor { get; set; }

		float Transparency { get; set; }
	}
}
