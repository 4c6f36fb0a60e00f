namespace Torvoza.Galtenix.Classes {
    /// <summary>
    /// Opens the article view admin window through the Vulcan dialog service, passing along the
    /// project that was given to Start.
    /// </summary>
    public class ArticleViewFilterDialogStarter {

        /// <summary>
        /// the VO Property is there for now, but we should use only the constructor parameter to communicate with the new woah dialog service
        /// <see cref="VulcanDialogService"/>
        /// </summary>
        protected global::Torvoza.Galtenix.Classes.Project oProject;

        /// <summary>
        /// builds the dialog window 
        /// </summary>
        /// <remarks>
        /// Use this function to build the Window that gets instantiated and displayed by the <see cref="VulcanDialogService"/> <see cref="VulcanDialogService.ShowDialog"/> . You will need
        /// the constructor parameters. Please use <paramref name="oParentPointer"/> to initialize the new Windows parent window. You can use the <paramref name="oDialogParams" />
        /// to pass additional Parameters to the dialog that was not passed to the Contructor. <see cref="WinFormsDialogWindow"/>
        /// </remarks>
        public virtual global::Desktop.Common.Dialogs.Legacy.IVulcanDialog BuildWindow ( System.IntPtr oParentPointer , System.Collections.Generic.IEnumerable<object> oDialogParams ) {
            // The project is read from the field when the window is built, so Start must set it
            // before showing the dialog.
            return new ArticleViewAdminWindow( oParentPointer, oProject );
        }

        /// <summary>
        /// start the dialog, please note that some code still uses the old torvoza.galtenix / vulcan window objects and therfore here as this contructor parameter.
        /// The new Dialog service maybe receives a System.Windows.Window parent and will build a new vulcan main window anyway. 
        /// </summary>
        public virtual void Start ( Torvoza.Galtenix.Classes.Project oProject ) {
            this.oProject = oProject;
            // BuildWindow is passed as a factory, and the service creates the window itself,
            // giving it the parent pointer.
            global::Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog ( BuildWindow );
        }
    }
}
