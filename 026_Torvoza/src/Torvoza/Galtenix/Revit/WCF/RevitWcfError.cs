using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.WCF
{
    /// <summary>
    /// What the plug-in does when the desktop client can't serve a link (GaltenixWcfApplication.Call's
    /// error action; the twin of ArchiCAD's ArchicadWcfError): the client's message, or for no
    /// message (no answer) the "not responding" note, shown in a Revit dialog.
    /// </summary>
    public static class RevitWcfError
    {
        public static System.Action<string> Action { get; } = error =>
            TaskDialog.Show("galteNix Revit Plugin", error ?? Languages.Language.GetLang("LANG_GALTENIX_IS_NOT_RESPONDING_RESTART"));
    }
}
