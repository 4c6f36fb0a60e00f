/*
 * Lists a supplier's tender group relations, letting users above read-only tender rights delete
 * them or set their contact person. Opening a row runs PropertiesMenuCommand, which shows the
 * contact dialog from SetContactPerson, saves the relation and refreshes the list.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SupplierTenderGroupRelationListWndow : DBRecordListWindow
	{
		public SupplierTenderGroupRelationListWndow(params Vulcan.__Usual[] args) : base(args) { }

		public override void Delete(params __Usual[] args)
		{
			// At read-only rights or lower nothing is deleted, and the arguments are not passed to
			// the base.
			if (oProject.User.TenderRights > Domain.PermissionLevel.ReadOnly)
			{
				base.Delete();
			}
			return;
		}

		public override void DoOpen(DBRecord oDBRecord)
		{
			PropertiesMenuCommand();
			return;
		}

		public virtual void PropertiesMenuCommand()
		{
			if (oProject.User.TenderRights > Domain.PermissionLevel.ReadOnly)
			{
				// The list is refreshed whether or not a record was selected.
				var oTGSR = (TenderGroupSupplierRelation)__Usual.ToObject(__Usual.op_Implicit(this.GetSelectedDBRecord()));
				if (oTGSR != null)
				{
					SetContactPerson(oTGSR);
					oTGSR.Save();
				}
				this.RefreshListView();
			}
			return;
		}

		public virtual void SetContactPerson(TenderGroupSupplierRelation oTGSR)
		{
			DynamicGUIDialog oDGU;
			DynamicGUIDrawer oDGD = new DynamicGUIDrawer();
			__Array aContacts = VulcanRTFuncs.Functions.AEvalA(oTGSR.Supplier.Contacts, new ContactItemBlock());
			__Array aEmpty = new __Array(new __Usual[] { (__Usual)"", new __Usual((object)null) });
			// A blank entry with a null value comes first, so choosing it yields an empty value
			// and sets Contact to null.
			aContacts = global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { (__Usual)aEmpty }), aContacts);
			GUIElementComboBox gCP = new GUIElementComboBox((__Usual)aContacts);
			oDGD.Add((__Usual)Languages.Language.GetLang("LANG_CONTACT_PERSON"), new __Usual((object)gCP));
			oDGU = new DynamicGUIDialog(new __Usual((object)this), (__Usual)1, (__Usual)oTGSR.TenderGroup.Name, new __Usual((object)oDGD), __Usual._NIL, __Usual._NIL, (__Usual)true, (__Usual)(__Array)null, (__Usual)(__Array)null);
			oDGU.Show();
			// Only a dialog result of 1 changes the contact; any other result leaves it as it was.
			if (oDGU.Result == (__Usual)1)
			{
				if (!VulcanRTFuncs.Functions.Empty(oDGU.Values.__GetElement(0)))
				{
					oTGSR.Contact = (SupplierContact)__Usual.ToObject(oDGU.Values.__GetElement(0));
				}
				else
				{
					oTGSR.Contact = null;
				}
			}
			return;
		}

		private sealed class ContactItemBlock : Codeblock
		{
			internal ContactItemBlock() : base(1)
			{
			}

			public override __Usual Eval(params __Usual[] args)
			{
				__Usual oContact = Codeblock._BlockArg(args, 0);
				// Each pair holds the contact's name as display text and the contact itself as the
				// value.
				return (__Usual)new __Array(new __Usual[] { VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oContact), "name"), oContact });
			}
		}
	}
}
