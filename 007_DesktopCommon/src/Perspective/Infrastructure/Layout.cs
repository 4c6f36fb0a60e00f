namespace Desktop.Common.Perspective.Infrastructure
{
    /// <summary>
    /// A named pane arrangement (the docking layout as XML) of one perspective.
    /// </summary>
    public class Layout
    {
        public Layout(string name, ModuleType forPerspective, string xml, bool isDefaultForType, UserHasPermission userHasPermission = UserHasPermission.Yes)
        {
            UserHasPermission = userHasPermission;
            Name = name;
            ForPerspective = forPerspective;
            Xml = xml;
            IsDefaultForType = isDefaultForType;
        }

        public string Name { get; }

        public ModuleType ForPerspective { get; }

        public string Xml { get; }

        public bool IsDefaultForType { get; set; }

        /// <summary>
        /// Whether the current user may choose this layout.
        /// </summary>
        public UserHasPermission UserHasPermission { get; }

        /// <summary>
        /// The same layout with the panes as they are now, e.g. to save the user's arrangement.
        /// </summary>
        public Layout CreateLayoutCopyWithNewXml(string xml)
        {
            return new Layout(Name, ForPerspective, xml, IsDefaultForType, UserHasPermission);
        }
    }
}
