namespace Integration.Components.Concepts
{
    /// <summary>
    /// A system's trade. Values start at 1, so the default 0 is not a member.
    /// </summary>
    public enum Discipline
    {
        Mechanical = 1,
        Piping = 2,
        Electrical = 3,
        Unknown = 4,
        /// <summary>Communication systems (data, telephone), which the system import leaves out.</summary>
        Communication = 5
    }
}
