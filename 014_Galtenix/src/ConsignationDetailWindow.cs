/*
 * Loads an order into the detail window after first loading its equipment statuses, and hands the
 * order to the equipment status container.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Forms;
using Infrastructure;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Extensions;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Objects;
using Vo.ProjectLibrary;

public class ConsignationDetailWindow : DBItemDetailWindow
{
	public ConsignationDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

    protected GUIElementDBItemContainer oEquipmentStatusContainer;

    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        if (VulcanRTFuncs.Functions.Empty(oItem))
        {
            return true;
        }
        var oDBRecord = (Order)oItem;
        if (!oDBRecord.LoadEquipmentStatuses()) return false;
        oEquipmentStatusContainer.Item = oDBRecord;
        // Keep the change flag from before base.Load and restore it afterwards, so loading a
        // record does not leave the window marked as changed.
        var lChanged = this.lHasChanged;
        var bLoaded = base.Load(oItem, lForceReload);
        this.lHasChanged = lChanged;
        return bLoaded;
    }
}
