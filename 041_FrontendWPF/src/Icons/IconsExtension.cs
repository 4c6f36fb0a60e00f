/*
 * XAML markup extension that returns an IconManager image for the given icon name, with Category
 * passed as the group and no overlay.
 */
using System;
using System.Windows.Markup;

namespace Frontend.WPF.Icons
{
	public class IconsExtension : MarkupExtension
	{
		private readonly string iconName;

		public IconsExtension(string iconName) : this(iconName, string.Empty)
		{
			this.iconName = iconName;
			Category = string.Empty;
		}

		public IconsExtension(string iconName, string category)
		{
			this.iconName = iconName;
			Category = category;
		}

		[ConstructorArgument("category")]
		public string Category { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// The category does not change the lookup, which reads the client's resources.
			return IconManager.GetImage(Category, iconName);
		}
	}
}
