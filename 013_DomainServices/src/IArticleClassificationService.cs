/*
 * Contract for reading and assigning classification entries. It covers id lookups by code, by
 * classification or by system, location and run number, and creating systems and components from
 * occurrences. It also covers creating an article for a component and adding or removing
 * classifications on articles and occurrences.
 */
namespace Domain.Services
{
    public interface IArticleClassificationService
    {
        int GetSystemComponentId(int systemCodeId, int locationCodeId, string runNo);
        int GetClassificationEntryIdByCode(int type, string code);
        int GetComponentIdByClassification(string classification);
        void CreateSystemFromOccurrence(Occurrence occurrence, int systemClassificationEntryId, int systemClassificationTypeId,
            string systemClassificationName, int locationClassificationEntryId, int locationClassificationTypeId, bool addLocation);
        void CreateComponentFromOccurence(Occurrence occurrence, int classificationEntryId, int classificationTypeId, int systemComponentId);
        string GetClassificationEntryNameById(int systemId);
        /// <summary>
        /// Reports success as a bool and returns the new article's id through the out parameter.
        /// </summary>
        bool CreateArticleForComponent(string name, int levelId, out int articleId);
        void AddOccurenceClassification(int occurenceId, int classificationEntryId, int classificationTypeId);
        /// <summary>
        /// checkForClassification defaults to true when the argument is omitted.
        /// </summary>
        void AddArticleClassification(int articleId, int systemClassificationId, int systemClassificationTypeId, bool checkForClassification = true);
        void RemoveArticleClassificationOfType(int articleId, int systemClassificationTypeId);
    }
}
