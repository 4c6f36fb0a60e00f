/// <summary>
/// The list of room data flags with check boxes that RFPFlagRightsWindow (galteNix.cs) saves per
/// user; like its siblings there (ArticleFlagRightsWindow, ProjectRightsWindow) a list window
/// holding the user and the project.
/// </summary>
public class RfpFlagSelectorWindow : Vo.Library.ListWindow {
	public RfpFlagSelectorWindow(params Vulcan.__Usual[] args) : base(args) { }

    protected global::Domain.User oUser;
    protected Torvoza.Galtenix.Classes.Project oProject;
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Save(params Vulcan.__Usual[] a) {
    }
}
