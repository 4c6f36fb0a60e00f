#pragma warning disable 1591

namespace Torvoza.Galtenix.Excel
{
	using System.Collections.Generic;
	using Vulcan;
using Vulcan.Internal;
	using Vulcan.VO;
	using VulcanVOSystemClasses;
	using VulcanVOGUIClasses;
	using VulcanVOWin32APILibrary;
	using static VulcanRTFuncs.Functions;
	using global::Frontend.Controls.WPF.GridListView;
	using Vo.ProjectLibrary;
	using Torvoza.Galtenix.Classes;
	using Languages;
	using System;

    /// <summary>
    /// Dialog for choosing and ordering the columns of a spreadsheet export. It hosts the WPF
    /// column editor inside a Vulcan dialog window.
    /// </summary>
    public class ExcelExportGridListViewDialog : WpfContainerDialog
    {
		private global::Frontend.Controls.WPF.GridListView.GridListViewColumnEditorControl oView;
        private global::Frontend.Controls.WPF.GridListView.GridListViewColumnEditorViewModel oViewModel;

		private string cHeader;
        private string cDescription;
          
        /// <summary>
        /// Constructor
        /// </summary>
        public ExcelExportGridListViewDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, IList<global::Frontend.Controls.WPF.GridListView.IGridAttributeDefinition> columndefinitions) : base(oOwner) {

            cHeader = "";
            cDescription = "";
			
			this.Size = new Dimension ( 600 , 310 );

            // the work class for the column editor control
			oViewModel = new global::Frontend.Controls.WPF.GridListView.GridListViewColumnEditorViewModel ( columndefinitions );
            // The hosting dialog supplies its own buttons, so the editor's own OK and Cancel are
            // hidden.
            oViewModel.IsCancelAndOKButtonVisible = false;
            
			// the column editor control
			oView = new global::Frontend.Controls.WPF.GridListView.GridListViewColumnEditorControl ();
            oView.DataContext = oViewModel;
           
		    // Init sub controls
            UserControl = new WpfUserControl ( __Usual.op_Implicit(oView), __Usual.op_Implicit(this), -1 , new Point( 0 , 0 ), new Dimension ( 100 , 100 ));
            
        } // ExcelExportGridListViewDialog ( )

        public virtual string Description {
			get { 
				string cRet = cDescription;
				
				return cRet;
			} // get
			set {
				cDescription = value;
			} // set
		} // Description

        public virtual void  ResetIncludedColumns() {
            oViewModel.ResetCommand.Execute(null);
        }

        /// <summary>
        /// Nothing has changed
        /// </summary>
        public override bool  HasChanged {
			get { 
				bool uRet = false;
				return uRet;
			}
		}

        [ClipperCallingConvention("oE")]   
		public override __Usual QueryClose ( params __Usual[] a ){
            __Usual uRet;

			__Usual oE; 
			if ( a != null &&  a.Length > 0 ) {
				oE = a[ 0 ];
			} 
			
			// Always returns false to the close request.
			uRet = false;

			return uRet;
            
        } // QueryClose()
        
        public virtual string Header {
			get { 
				return cHeader;
			} // get
			set {
				cHeader = value;
			} // set
		} // Header
            
        [ClipperCallingConvention()]   
		public override __Usual Destroy ( params __Usual[] a ){
            // The references to the view and view model are dropped before the base teardown runs.
            oView = null;
            oViewModel = null;

            return base.Destroy();
        }


        /// <summary>
        /// Get the colum names which are included and sorted
        /// </summary>
        public virtual string[] GetIncludedColumns() {
            // list of columns
            string[] aColumns;

            // the included columns in the correct order
            IList<IGridAttributeDefinition> effectiveIncludedColumnDefinitions = oViewModel.IncludedColumnDefinitionsOrdered;

            // map the selected columns content 
            aColumns = new string[ effectiveIncludedColumnDefinitions.Count ];
			// Every included definition is assumed to be a GridListViewAttributeDefinition that
			// wraps an ExportAttribute. Any other type throws an InvalidCastException.
			for ( int i=0; i <= ( effectiveIncludedColumnDefinitions.Count -1 ) ; i++ ) {
				GridListViewAttributeDefinition oCurrtDef = (GridListViewAttributeDefinition) effectiveIncludedColumnDefinitions[ i ];
				ExportAttribute oAttr = (ExportAttribute) oCurrtDef.Definition;
				aColumns[ i ] = oAttr.SelectName;
            }

            return aColumns;
        }

        /// <summary>
        /// Restores the included columns, so that the selected columns is included and sorted accordingly
        /// </summary>
        public virtual void RestoreIncludedColumns( string[] oColumns ) {
            // i don't like this: but this will not work otherwise, because WPF needs a new object, this will change properties!!!
            // if you have a good and fast way of working with the separate views and sorting you are welcome
            List<IGridAttributeDefinition> newcd = new List<IGridAttributeDefinition>();
            // Each column's included state and position follow the saved name list. A column
            // absent from the list is excluded, and a listed column gets its index plus one as its
            // position. For example, the name at index 0 becomes position 1.
            var x = oViewModel.AvailableColumnDefinitions;
            for ( int i = 0; i <= ( x.Count -1 ) ; i++ ) {
                GridListViewAttributeDefinition currentDefinition = (GridListViewAttributeDefinition) x[ i ];
				ExportAttribute oCurrtAttribute = (ExportAttribute) currentDefinition.Definition;
                // get the position of the column in the list of columns
                int nPos = Array.IndexOf ( oColumns, oCurrtAttribute.SelectName );
                // A saved name that matches none of the available columns is ignored.
                if ( oCurrtAttribute.IsIncluded ){
                    // the column is included but not in the list of columns
                    if ( nPos < 0 ){
                        oCurrtAttribute.IsIncluded = false;
                    } else {
                        oCurrtAttribute.CurrentPosition = nPos + 1 ;
                    }
                } else {
                    if ( nPos >= 0 ){
                        oCurrtAttribute.IsIncluded = true;
                        oCurrtAttribute.CurrentPosition = nPos + 1 ;
                    }
                }
                newcd.Add( oCurrtAttribute );
            }

            // this will not work otherwise: because WPF needs a new object
            oView.DataContext = oViewModel = new global::Frontend.Controls.WPF.GridListView.GridListViewColumnEditorViewModel(newcd);
            oViewModel.IsCancelAndOKButtonVisible = false;
        }

    }

}
#pragma warning restore 1591
