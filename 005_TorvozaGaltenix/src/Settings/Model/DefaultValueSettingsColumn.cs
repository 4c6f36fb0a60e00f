/*
 * Decorates a settings column with a default value taken from a delegate that runs again on every
 * read of DefaultValue, so the value is never cached.
 */
namespace Torvoza.Galtenix.Settings.Model
{
	public class DefaultValueSettingsColumn : SettingsColumnDecorator
	{
		#region fields

		private readonly System.Func<string> valueFunc;

		#endregion

		#region ctors

		public DefaultValueSettingsColumn(ISettingsColumn settingsColunm, System.Func<string> valueFunc)
			: base(settingsColunm)
		{
			this.valueFunc = valueFunc;
		}

		#endregion

		public string DefaultValue
		{
			get { return this.valueFunc(); }
		}
	}
}
