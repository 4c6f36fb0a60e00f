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
        Ffe
    }
}
