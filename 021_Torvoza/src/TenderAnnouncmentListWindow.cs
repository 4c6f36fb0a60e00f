/*
 * List window of a tender's announcements. Load remembers the tender and shows its Announcements
 * collection. Add creates a new announcement for that tender, edits it through Properties and adds
 * only a non-null result. Opening an item needs Active tender rights, and both menu commands pass
 * null on to Add and Properties.
 */
using Vulcan;
using Vulcan.Internal;
using System.Runtime.InteropServices;


#pragma warning disable 1591

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TenderAnnouncmentListWindow : Vo.ProjectLibrary.DBRecordListWindow
{
	protected Torvoza.Galtenix.Classes.Tender oTender;

	public override void Add(Torvoza.Galtenix.Classes.DBRecord oItem)
	{
		Torvoza.Galtenix.Classes.TenderAnnouncement oAnnouncement;

		// Id 0 marks a new announcement, bound to the tender currently loaded.
		oAnnouncement = new Torvoza.Galtenix.Classes.TenderAnnouncement((__Usual)0, (__Usual)oTender.ID, (__Usual)oProject, __Usual.op_Implicit(oTender));

		oAnnouncement = (Torvoza.Galtenix.Classes.TenderAnnouncement)Properties(oAnnouncement);
		if (oAnnouncement != null)
		{
			base.Add(oAnnouncement);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void AddMenuCommand(params __Usual[] args)
	{
		Add(null);
	}

	public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
	{
		if (oProject.User.TenderRights == Domain.PermissionLevel.Active)
		{
			Properties(oItem);
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public override void PropertiesMenuCommand(params __Usual[] args)
	{
		Properties(null);
	}

	public override bool Load(Torvoza.Galtenix.Classes.Tender oItem, bool lForceReload)
	{
		// The same tender is not reloaded unless lForceReload is set.
		if (oTender != null && !lForceReload && oTender == oItem)
		{
			return true;
		}
		// A null tender keeps the previous tender and items, but the view is still refreshed.
		if (oItem != null)
		{
			oTender = oItem;
			aItems = oTender.Announcements;
		}
		this.RefreshListView();
		return true;
	}
}
#pragma warning restore 1591
