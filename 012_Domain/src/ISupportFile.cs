namespace Domain
{
    /// <summary>
    /// An entity that documents (files) can be linked to.
    /// </summary>
    public interface ISupportFile
    {
    }

    /// <summary>
    /// An entity whose documents are stored as <typeparamref name="TFile"/>.
    /// </summary>
    public interface ISupportFile<TFile> : ISupportFile where TFile : File
    {
    }

    /// <summary>
    /// A document type that links files to one kind of entity.
    /// </summary>
    public interface ISupportFileFor
    {
    }

    /// <summary>
    /// The document type <typeparamref name="TFile"/> linked to entities of type <typeparamref name="TEntity"/>.
    /// </summary>
    public interface ISupportFileFor<TFile, TEntity> : ISupportFileFor where TFile : File where TEntity : ISupportFile<TFile>
    {
    }
}
