/*
 * Lists the suppliers that have an offer on a tender, with their contact person. The left join
 * keeps offers without a contact, whose contact name then comes out as a single space from the
 * coalesced concatenation. Load returns true even when the query fails; in that case the list is
 * left unfilled.
 */
using Vulcan;
using System.Runtime.InteropServices;


#pragma warning disable 1591

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SupplierTenderContactsListWindow : Vo.Library.ListWindow
{
	protected Torvoza.Galtenix.Classes.Project oProject;

	public override bool Load(Torvoza.Galtenix.Classes.Tender oTender, bool lForceReload)
	{
		Vo.Library.SQLQuery oQuery;
		if (oTender == null)
		{
			return false;
		}

		oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT s.name, s.address, s.address2, s.phone_1, s.fax_1, s.email, coalesce(sc.first_name,'')||' '||coalesce(sc.last_name,'') AS contact_name, sc.phone_work, sc.phone_cell, sc.email as contact_email FROM offer o JOIN supplier s ON (o.supplier_id=s.supplier_id) LEFT JOIN supplier_contact sc ON (o.supplier_contact_id=sc.id AND o.supplier_id=sc.supplier_id)  WHERE o.tender_id=?", new __Array(new __Usual[] { (__Usual)oTender.ID }), (__Usual)false);
		if (oQuery.Success)
		{
			this.FillListView((__Usual)oQuery);
		}
		oQuery.Close();
		return true;
	}
}
#pragma warning restore 1591
// eof
