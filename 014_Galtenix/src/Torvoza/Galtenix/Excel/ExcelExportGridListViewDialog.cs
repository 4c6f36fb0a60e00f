/*
 * Hosts a WPF column editor inside a Vulcan container dialog so that the columns of an Excel
 * export can be chosen and ordered. The view model is built from the given attribute definitions
 * with its own OK and Cancel buttons hidden. GetIncludedColumns reads the chosen columns back as
 * select names, and RestoreIncludedColumns rebuilds the view model from a saved name list. Both
 * methods cast each definition to ExportAttribute, so every definition passed in must wrap one.
 */
using Frontend.Controls.WPF.GridListView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

using VulcanRTFuncs;
using Vo.ProjectLibrary;

using Torvoza.Galtenix.Classes;

using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Excel
{
    public class ExcelExportGridListViewDialog : WpfContainerDialog
    {
        GridListViewColumnEditorControl oView;
        GridListViewColumnEditorViewModel oViewModel;
        String cHeader = "";
        String cDescription = "";

        public override string Description
        {
            get
            {
                return cDescription;
            }
            set
            {
                cDescription = value;
            }
        }

        public ExcelExportGridListViewDialog(Vulcan.VO.Window oOwner, Project oProject, IList<IAttributeDefinition> columndefinitions) : base(oOwner)
        {
            // The dialog has a fixed size of 600 by 310, and the WPF control is placed at 0,0 with
            // a 100 by 100 size given to its wrapper.
            this.Size = new Vulcan.VO.Dimension(600, 310);
            oViewModel = new GridListViewColumnEditorViewModel(columndefinitions);
            oViewModel.IsCancelAndOKButtonVisible = false;
            oView = new GridListViewColumnEditorControl();
            oView.DataContext = oViewModel;
            this.UserControl = new WpfUserControl(oView, this, -1, new Vulcan.VO.Point(0, 0), new Vulcan.VO.Dimension(100, 100));
        }

        public override void ResetIncludedColumns()
        {
            oViewModel.ResetCommand.Execute(null);
        }

        public override bool HasChanged
        {
            get
            {
                bool result = false;

                return result;

            }
        }

        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] args)
        {
            __Usual result;
            var oE = args.Length > 0 ? args[0] : __Usual._NIL;
            // Returns false whatever event argument is passed.
            result = false;
            return result;
        }

        public override string Header
        {
            get
            {
                string result = cHeader;
                return result;
            }
            set
            {
                cHeader = value;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] args)
        {
            // The references are dropped before the base teardown, so the column methods must not
            // be called after Destroy.
            oView = null;
            oViewModel = null;
            return base.Destroy(new __Usual[0]);
        }

        public override string[] GetIncludedColumns()
        {
            string[] result;
            // The order follows IncludedColumnDefinitionsOrdered, so each array index is the
            // column's displayed position. For example, with Price shown before Name the result is
            // {Price's select name, Name's select name}.
            var Columns = oViewModel.IncludedColumnDefinitionsOrdered;
            var cColumns = new string[Columns.Count];
            for (var i = 0; i < Columns.Count; i++)
            {
                var ColumnDefinition = (GridListViewAttributeDefinition)Columns[i];
                var Definition = (ExportAttribute)ColumnDefinition.Definition;
                cColumns[i] = Definition.SelectName;
            }

            result = cColumns;
            return result;
        }
        
        
        /// <summary>
        /// Each available attribute's index in oColumns sets whether it is included and gives a
        /// 1-based CurrentPosition. For example, with {"name","price"}, "price" becomes included at
        /// position 2, while an included attribute missing from the list is excluded. Names that
        /// match no attribute are ignored, and excluded attributes keep their old position.
        /// </summary>
        public override void RestoreIncludedColumns(string[] oColumns)
        {
            var oDefinitions = new List<IAttributeDefinition>();
            var Definitions = oViewModel.AvailableColumnDefinitions;
            for (var i = 0; i < Definitions.Count; i++)
            {
                var Definition = (GridListViewAttributeDefinition)Definitions[i];
                var Attribute = (ExportAttribute)Definition.Definition;
                int Pos = Array.IndexOf(oColumns, Attribute.SelectName);
                if (Attribute.IsIncluded)
                {
                    if (Pos < 0)
                    {
                        Attribute.IsIncluded = false;
                    }
                    else
                    {
                        Attribute.CurrentPosition = Pos + 1;
                    }
                }
                else if (Pos >= 0)
                {
                    Attribute.IsIncluded = true;
                    Attribute.CurrentPosition = Pos + 1;
                }
                oDefinitions.Add(Attribute);
            }
            // A new view model is assigned to both the field and the DataContext so that the view
            // shows the changed attributes, and its buttons are hidden again as in the
            // constructor.
            oView.DataContext = oViewModel = new GridListViewColumnEditorViewModel(oDefinitions);
            oViewModel.IsCancelAndOKButtonVisible = false;
        }
    }

}
