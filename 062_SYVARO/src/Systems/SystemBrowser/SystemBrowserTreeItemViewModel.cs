/*
 * Base view model for system browser tree rows, reading label and read-only state from the wrapped
 * OccurrenceOrSystem; read-only rows are drawn gray.
 */
using System.Linq.Expressions;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.View;
using System.Windows.Media;

namespace SYVARO.Systems.SystemBrowser
{
	public abstract class SystemBrowserTreeItemViewModel : BaseTreeItemViewModel<OccurrenceOrSystem>
	{
		protected SystemBrowserTreeItemViewModel(OccurrenceOrSystem model, IView view)
			: base(model, view) {
			this.OccurrenceOrSystem = model;
		}

		public override string Label
		{
			get { return OccurrenceOrSystem.Label; }
		}
		public virtual string FontWeight { get { return "Normal"; } }
		public virtual string FontStyle { get { return "Normal"; } }

		public override string Foreground {
			get
			{
			    return Model.IsReadOnly ? "Gray" : base.Foreground;
			}
		}

		protected OccurrenceOrSystem OccurrenceOrSystem { get; set; }
		public abstract ImageSource Image { get; }

	    /// <summary>
	    /// After the base refresh, also announces FontStyle and FontWeight, because subclasses
	    /// derive them from model state such as child count.
	    /// </summary>
	    public override void Refresh()
	    {
	        base.Refresh();
            Notify(() => FontStyle);
            Notify(() => FontWeight);

	    }
	}
}
