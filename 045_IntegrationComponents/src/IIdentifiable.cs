namespace Integration.Components
{
    /// <summary>
    /// An item of the plan or the model; each kind names its own typed Id. Unknown: nothing was
    /// requested (the status is Unknown); empty: nothing was found (Missing or Unknown).
    /// </summary>
    public interface IIdentifiable
    {
        bool IsUnknown();

        bool IsEmpty();
    }
}
