namespace Integration.Components
{
    /// <summary>
    /// A command that writes to the plan (the database side).
    /// </summary>
    public interface IUpdateThePlan
    {
    }
}
