namespace Integration.IFCImport.Systems.Model
{
    /// <summary>
    /// What a component import logs: the articles (and article levels) created for it on the way.
    /// </summary>
    public interface IImportComponentPersisterLogger : IImportArticlePersisterLogger
    {
    }
}
