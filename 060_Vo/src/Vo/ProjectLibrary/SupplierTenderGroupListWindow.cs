#region Using Directives

using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public class SupplierTenderGroupListWindow : SupplierTenderGroupRelationListWndow
	{

		protected Torvoza.Galtenix.Classes.Supplier oSupplier;

		#region METHODS

		[ClipperCallingConvention()]
        public virtual void AddMenuCommand(params __Usual[] args)
        {
            // AddMenuCommand()
            if (oSupplier.IsNew)
            {
                global::Library.Functions.InformationBox(Languages.Language.GetLang("LANG_CONTACT"), Languages.Language.GetLang("LANG_SAVE_SUPPLIER_FIRST"), (Window)this);
                return;
            }
            TenderGroupTreeDialog oTreeDialog = new SupplierTenderGroupTreeDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
            oTreeDialog.Checkboxes(true);
            oTreeDialog.Show((__Usual)3);
            __Array aLevels = oTreeDialog.SelectedLevels;
            uint upb1 = ALen(aLevels);

            if (oTreeDialog.Result == (__Usual)1 && upb1 != 0U)
            {
                for (uint i = 1U; i <= upb1; i++)
                {
                    Torvoza.Galtenix.Classes.TenderGroup oLevel = (Torvoza.Galtenix.Classes.TenderGroup)__Usual.ToObject(aLevels.__GetElement((int)i - 1));
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevel)))
                    {
                        Torvoza.Galtenix.Classes.TenderGroupSupplierRelation oRelation;

                        // A type 3 level links the supplier to each direct TENDERGROUP child,
                        // while a type 2 level links the supplier to the level itself. Levels of
                        // any other type are skipped.
                        if (oLevel.Type == 3)
                        {
                            for (uint j = 1U; j <= ALen(oLevel.Children); j++)
                                if (IsInstanceOf(__Usual.ToObject(oLevel.Children.__GetElement((int)j - 1)), "TENDERGROUP"))
                                {
                                    oRelation = new Torvoza.Galtenix.Classes.TenderGroupSupplierRelation(oLevel.Children.__GetElement((int)j - 1), __Usual.op_Implicit(oSupplier));
                                    // A contact person is set only when the supplier has contacts.
                                    if (ALen(oSupplier.Contacts) != 0U)
                                        SetContactPerson(oRelation);
                                    // Only relations that were saved are added to the list.
                                    if (oRelation.Save())
                                        base.Add(oRelation);
                                }
                        }
                        else if (oLevel.Type == 2)
                        {
                            oRelation = new Torvoza.Galtenix.Classes.TenderGroupSupplierRelation(__Usual.op_Implicit(oLevel), __Usual.op_Implicit(oSupplier));
                            if (ALen(oSupplier.Contacts) != 0U)
                                SetContactPerson(oRelation);
                            if (oRelation.Save())
                                base.Add(oRelation);
                        }
                    }
                }
            }
            // The dialog is closed and the list refreshed even when it was cancelled.
            oTreeDialog.Close();
            RefreshListView();
        }

        [ClipperCallingConvention()]
        public override void RefreshListView(params __Usual[] args)
        {
            // RefreshListView()
            aItems = oSupplier.TenderGroups;
            base.RefreshListView();
        }

        public virtual bool Load(Torvoza.Galtenix.Classes.Supplier oSupplier, bool lForceReload)
        {
            bool result;

            // Reloading the same supplier instance does nothing, so lForceReload has no effect
            // here.
            if ((object)this.oSupplier == (object)oSupplier)
            {
                result = true;
                return result;
            }
            this.oSupplier = oSupplier;
            aItems = oSupplier.TenderGroups;
            RefreshListView();
            result = true;
            return result;
        }

        public override bool Remove(Torvoza.Galtenix.Classes.DBRecord oRelation)
        {
            bool result;

            // A null relation deletes the current selection through base.Delete and always reports
            // true.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRelation)))
            {
                result = base.Remove(oRelation);
                return result;
            }
            base.Delete();
            result = true;
            return result;
        }

        #endregion METHODS

    }

}
