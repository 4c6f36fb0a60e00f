/*
 * Models one announcement of a tender: who announced it, a reference, a date and the tender's id,
 * stored in the tender_announcement table. Setters raise lHasChanged only when the value differs.
 * Save chooses insert, delete or update from lNew and lDeleted, and clears both flags on success.
 * Inserting also locks and saves the linked tender, so a new announcement needs a tender passed to
 * its constructor. Load reads nothing from a row and returns false.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vo.Library;
using Library;
using Languages;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class TenderAnnouncement : DBItem
	{
		public TenderAnnouncement(int nId, int nTenderId, Project oProject, Tender oTender = null) : base(nId, oProject)
		{
			this.nTenderId = nTenderId;
			this.oTender = oTender;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "nTenderId", "oProject", "oTender" })]
		public TenderAnnouncement(params __Usual[] a) : this((int)a[0], (int)a[1], (Project)__Usual.ToObject(a[2]), a.Length > 3 ? (Tender)__Usual.ToObject(a[3]) : null)
		{
		}


		// Fields
		protected string cAnnouncer;
		protected string cReference;
		protected int nTenderId;
		protected __VODate dAnnouncementDate;
		protected Tender oTender;

		// Properties
		public virtual __VODate AnnouncementDate
		{
			get
			{
				return this.dAnnouncementDate;
			}
			set
			{
				if (this.dAnnouncementDate != value)
				{
					this.dAnnouncementDate = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual int TenderId
		{
			get
			{
				return this.nTenderId;
			}
			set
			{
				if (this.nTenderId != value)
				{
					this.nTenderId = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual string Announcer
		{
			get
			{
				return this.cAnnouncer;
			}
			set
			{
				if (this.cAnnouncer != value)
				{
					this.cAnnouncer = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual __Array Announcers
		{
			get
			{
				__Array __funcReturn;
				__Array aFound = new __Array(new __Usual[0]);
				// The list covers the whole tender_announcers table sorted by name and does not
				// depend on this announcement; a failed query yields an empty array, not null.
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM tender_announcers ORDER BY name", new __Array(new __Usual[0]), false);
				if (! oQuery.Success)
				{
					oQuery.Close();
					__funcReturn = new __Array(new __Usual[0]);
					return __funcReturn;
				}
				while (! oQuery.EOF)
				{
					VulcanRTFuncs.Functions.AAdd(aFound, oQuery.FieldGetByName("name"));
					oQuery.Skip();
				}
				oQuery.Close();
				__funcReturn = aFound;
				return __funcReturn;
			}
		}

		public virtual string Reference
		{
			get
			{
				return this.cReference;
			}
			set
			{
				if (this.cReference != value)
				{
					this.cReference = value;
					this.lHasChanged = true;
				}
			}
		}


		// Methods
		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}

		public override bool Save()
		{
			bool __funcReturn;
			SQLQuery oQuery;
			// lNew is tested before lDeleted, so an item flagged both new and deleted takes the
			// insert path.
			if (this.lNew)
			{
				// The key comes from nextval before the insert and is kept in nID, so the same
				// value is written as announcement_id.
				oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { (__Usual) "supplier_contact_id_seq" }));
				if (! oQuery.Success)
				{
					oQuery.Close();
					__funcReturn = false;
					return __funcReturn;
				}
				else
				{
					this.nID = Functions.FromDBToInt(oQuery.FieldGet(1));
					oQuery.Close();
				}
				oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO tender_announcement (announcement_id, tender_id, announcer, reference, announcement_date) VALUES (?,?,?,?,?)", new __Array(new __Usual[] { this.nID, this.nTenderId, this.cAnnouncer, this.cReference, this.dAnnouncementDate }), new __Array(new __Usual[] { false, false, true, true, true }));
				// Only a successful insert locks the tender; the tender's own Save result does not
				// change what this method returns.
				if (oQuery.Success)
				{
					this.oTender.Locked = true;
					this.oTender.Save();
				}
			}
			else if (this.lDeleted)
			{
				oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM tender_announcement WHERE announcement_id = ?", new __Array(new __Usual[] { this.nID }), false);
			}
			else
			{
				oQuery = new SQLQuery(this.oProject.Connection, "UPDATE tender_announcement SET announcer=?, reference=?, announcement_date=? WHERE announcement_id=?", new __Array(new __Usual[] { this.cAnnouncer, this.cReference, this.dAnnouncementDate, this.nID }), new __Array(new __Usual[] { true, true, true, false }));
			}
			bool lSuccess = oQuery.Success;
			oQuery.Close();
			if (lSuccess)
			{
				this.lNew = false;
				this.lHasChanged = false;
			}
			__funcReturn = lSuccess;
			return __funcReturn;
		}
	}
}
