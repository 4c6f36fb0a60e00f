/*
 * Lists a supplier's tender groups and adds new relations chosen in a checkbox tree dialog. Load
 * and RefreshListView take the items from the supplier's TenderGroups. AddMenuCommand creates a
 * TenderGroupSupplierRelation for each chosen group, saves it and adds it to the list, then
 * refreshes. Adding needs a supplier that is no longer new.
 */
using System;
using System.Collections.Generic;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

	public class SupplierTenderGroupListWindow : SupplierTenderGroupRelationListWndow
	{

		protected Supplier oSupplier;

		[ClipperCallingConventionAttribute(new string[] { })]
		public virtual void AddMenuCommand(params __Usual[] a)
		{

			if (oSupplier.IsNew)
			{
				Library.Functions.InformationBox(Language.GetLang("LANG_CONTACT"), Language.GetLang("LANG_SAVE_SUPPLIER_FIRST"), this);
			}
			else
			{
				SupplierTenderGroupTreeDialog oDialog = new SupplierTenderGroupTreeDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
				oDialog.Checkboxes(true);
				oDialog.Show(3);

				// Selections are processed only when the result is 1. The dialog is closed and the
				// list refreshed either way.
				if(oDialog.Result == (__Usual)1) {
					__Array oSelectedLevels;
					TenderGroup oLevel;
					uint i,j,k;

					oSelectedLevels = oDialog.SelectedLevels;
					j = VulcanRTFuncs.Functions.ALen(oSelectedLevels);
					if (j > 0)
					{
						// The counters start at 1, as ALen counts, but __GetElement takes a
						// zero-based index, hence i - 1. With no selection, j is 0 and the loop is
						// skipped.
						for (i = 1; i <= j; i++)
						{
							oLevel = __Usual.ToObject(oSelectedLevels.__GetElement((Int32)(i - 1))) as TenderGroup;
							if(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevel))) {
								TenderGroupSupplierRelation oRelation;

								// For a type 3 level, a relation is made for each child that is a
								// TenderGroup, not for the level itself. For type 2, a relation is
								// made for the level itself. Other types are skipped.
								if (oLevel.Type == (__Usual)3)
								{
									for (k = 1; k <= VulcanRTFuncs.Functions.ALen(oLevel.Children); k++)
									{
										if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oLevel.Children.__GetElement((Int32)(k - 1))), "TENDERGROUP"))
										{
											oRelation = new TenderGroupSupplierRelation(oLevel.Children.__GetElement((Int32)(k - 1)), __Usual.op_Implicit(oSupplier));
											// A contact person is set only when the supplier has
											// at least one contact.
											if (VulcanRTFuncs.Functions.ALen(oSupplier.Contacts) > 0)
											{
												SetContactPerson(oRelation);
											}
											// A relation enters the list only if Save returns
											// true.
											if (oRelation.Save())
											{
												base.Add(oRelation);
											}
										}
									}
								}
								else if (oLevel.Type == (__Usual)2)
								{
									oRelation = new TenderGroupSupplierRelation(__Usual.op_Implicit(oLevel), __Usual.op_Implicit(oSupplier));
									if (VulcanRTFuncs.Functions.ALen(oSupplier.Contacts) > 0)
									{
										SetContactPerson(oRelation);
									}
									if (oRelation.Save())
									{
										base.Add(oRelation);
									}
								}

							}
						}
					}
					
				}
				oDialog.Close();
				RefreshListView();
			}
			return;
		}

		public override bool Load(Supplier oSupplier, bool lForceReload)
		{

			// The comparison is by reference, so loading the same object is a no-op, while a
			// different object for the same supplier reloads.
			if ((object)this.oSupplier == (object)oSupplier)
			{
				return true;
			}

			this.oSupplier = oSupplier;
			aItems = oSupplier.TenderGroups;
			RefreshListView();
			return true;
		}

		[ClipperCallingConventionAttribute(new string[] { })]
		public override void RefreshListView(params __Usual[] a)
		{
			// Reads TenderGroups afresh on every refresh.
			aItems = oSupplier.TenderGroups;
			base.RefreshListView();
			return;
		}

		public override bool Remove(DBRecord o)
		{

			// A non-empty record goes to base.Remove. With an empty one, base.Delete runs and the
			// method returns true regardless.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(o)))
			{
				return base.Remove(o);
			}

			base.Delete();
		
			return true;
		}

	}
