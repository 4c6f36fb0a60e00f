namespace Desktop.Common.Perspective
{
    /// <summary>
    /// Represents consts of known TreeView models.
    /// </summary>
    public enum PerspectiveTypes
    {
        /// <summary>
        /// Unknown Perspective.
        /// </summary>
        Undefined,

        /// <summary>
        /// Articles Perspective.
        /// </summary>
        Articles,

        /// <summary>
        /// Systems Perspective.
        /// </summary>
        Systems,

        /// <summary>
        /// Docs Perspective.
        /// </summary>
        Docs,

        /// <summary>
        /// Company Perspective.
        /// </summary>
        Company,

        /// <summary>
        /// Rooms Perspective.
        /// </summary>
        Rooms,

        /// <summary>
        /// Room Templates Perspective.
        /// </summary>
        RoomTemplates,

        /// <summary>
        /// Function Program.
        /// </summary>
        FunctionProgram,

        /// <summary>
        /// Furniture, Fixture and Equipment (FFE).
        /// </summary>
        Ffe,

        // The names 062's perspective toolbar/window and 014's ProjectWindow give the same
        // perspectives: the documents button (LANG_DOCUMENTS; 062's welcome window opens it as Files),
        // the firms button (LANG_COMPANY; 014 OpenNewMidafenCompanies, 062's window title reads it as
        // the suppliers' perspective), 014 OpenNewMidafenFFE's Details, 062's item/system perspectives.
        Documents = Docs,
        DocumentsPerspective = Docs,
        Files = Docs,
        Firms = Company,
        Companies = Company,
        Suppliers = Company,
        Details = Ffe,
        ItemPerspective = Articles,
        Article = Articles,
        SystemPerspective = Systems
    }
}
