/*
 * Fills a print submenu with report entries and two fixed export entries, and can also register
 * each on another menu. Each report becomes an Action with the next menu id and a
 * HyperLabelWithCargo that carries the JrxmlReportInfo, so the report object rides on the item
 * rather than in its method symbol. AddReports and AddCustomReports both go through
 * RegisterReport. Custom reports get a trailing separator, and export entries get a leading one
 * unless the caller turns it off.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Action = Torvoza.Galtenix.Classes.Action;

public class PrintSubMenu : _Menu {
	public PrintSubMenu(params Vulcan.__Usual[] args) : base(args) { }
	private const int COOL_EXCEL = 1143;
	private const int PROJECTMAN_EXPORT = 1201;

	public override void AddReports(System.Collections.Generic.IList<JrxmlReportInfo> aReports, _Menu oMenuToRegister){
		if (aReports.Count == 0)
			return;

		for (int i = 0; i <= aReports.Count - 1; i++) {
			RegisterReport(aReports[i], oMenuToRegister);
		}
	}
	public override void RegisterReport(JrxmlReportInfo oReport, _Menu oMenuToRegister){
		string cMenuLabel = "";
		cMenuLabel = oReport.MenuLabel;
		int nAID = this._NextMenuId;
		// Every report item shares the NA method symbol; only the cargo differs between items.
		HyperLabelWithCargo oHyperLabel = new HyperLabelWithCargo(new __Usual[] { new __Symbol("NA"), cMenuLabel, cMenuLabel, cMenuLabel });
		oHyperLabel.Cargo = __Usual.op_Implicit(oReport);
		// The item permission is fixed at 3, and the group permission comes from nPermissionGroup.
		Action oAction = new Action(new __Usual[] { nAID, 133, 0, "", 3, nPermissionGroup, oHyperLabel });
		this.AppendItem(new __Usual[] { __Usual.op_Implicit(oAction) });
		this.EnableItem(new __Usual[] { nAID });
		// Registration is skipped when no menu to register with is given; the item stays appended
		// and enabled.
		if (!VulcanRTFuncs.Functions.Empty(oMenuToRegister)) {
			oMenuToRegister.RegisterItem(new __Usual[] { oAction.AID, oAction.HyperLabel });
		}
	}
	public override void AddCustomReports(System.Collections.Generic.IList<JrxmlReportInfo> aCustomReports, _Menu oMenuToRegister){
		// An empty-valued list returns before anything is added, separator included.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(aCustomReports)))
			return;

		foreach (JrxmlReportInfo oReport in aCustomReports) {
			RegisterReport(oReport, oMenuToRegister);
		}

		// The separator follows the custom reports only if there was at least one.
		if (aCustomReports.Count > 0) {
			this.AppendItem(new __Usual[] { -1 });
		}
	}
	public virtual void AddExportEntries(_Menu oMenuToRegister, bool lSeparator = true){
		if (lSeparator) {
			this.AppendItem(new __Usual[] { -1 });
		}
		// The two export ids are appended as existing actions, enabled, and registered by id
		// rather than with a new label.
		this.AppendItem(new __Usual[] { COOL_EXCEL });
		this.AppendItem(new __Usual[] { PROJECTMAN_EXPORT });
		this.EnableItem(new __Usual[] { COOL_EXCEL });
		this.EnableItem(new __Usual[] { PROJECTMAN_EXPORT });
		if (!VulcanRTFuncs.Functions.Empty(oMenuToRegister)) {
			oMenuToRegister.RegisterItemByAID(COOL_EXCEL);
			oMenuToRegister.RegisterItemByAID(PROJECTMAN_EXPORT);
		}
	}
}
