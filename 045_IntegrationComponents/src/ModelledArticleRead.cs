/*
 * Holds a modelled article's unique id and label.
 */
namespace Integration.Components
{
    public class ModelledArticleRead
    {
        /// <summary>
        /// Empty is one shared instance, so any change made to its properties is seen by every user
        /// of it.
        /// </summary>
        public static ModelledArticleRead Empty = new ModelledArticleRead {UniqueId = string.Empty};        
        
        public string UniqueId { get; set; }
        public string Label { get; set; }
    }
}
