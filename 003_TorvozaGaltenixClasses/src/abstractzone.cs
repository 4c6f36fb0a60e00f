/*
 * Zone level items carry a display colour as a string, which is generated from a hash of cPKEY
 * when empty and can be converted to a System.Drawing.Color through ColorConverter.
 */
using Vulcan;
using Domain;
using Library;
using Torvoza.Galtenix.SQL;
using System.Drawing;

namespace Torvoza.Galtenix.Classes
{
	public abstract class AbstractZone : LevelItem
	{
		protected string cPKEY = "";
		protected string cColor = "";
		protected string cClassificationReference = "";

		public AbstractZone(int nId, string cName, Project oProject)
			: base(nId, cName, oProject)
		{
		}

		
		public virtual System.Drawing.Color GetSystemDrawingColor(params __Usual[] aArgs)
		{
			System.Drawing.ColorConverter oConv = new System.Drawing.ColorConverter();
			// This reads through Color, so an empty colour is generated before conversion, and the
			// string must be in a form ColorConverter accepts.
			return (System.Drawing.Color)oConv.ConvertFromString(this.Color);
		}
		
		public virtual string Color
		{
			get 
			{
				if (VulcanRTFuncs.Functions.Empty(this.cColor))
				{
					this.GenerateColor();
				}
				return cColor;
			}
			set 
			{
				if (cColor != value)
				{
					cColor = value;
					this.OnPropertyChanged("Color");
				}
			}
		}

		public virtual void GenerateColor()
		{
			cColor = Frontend.WPF.Utils.WpfUtil.GenerateRandomStringColor(cPKEY.GetHashCode());
		}

		
	}
}
