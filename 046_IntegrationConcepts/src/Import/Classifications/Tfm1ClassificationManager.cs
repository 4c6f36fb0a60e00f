/*
 * Concrete classification manager that uses the base lookup unchanged, passing its service and
 * item cache straight through.
 */
using Domain;
using Domain.Services;

namespace Integration.Concepts.Import.Classifications
{
    public class Tfm1ClassificationManager : TfmClassificationManagerBase
    {
        public Tfm1ClassificationManager(IArticleClassificationService articleClassificationService, IItemCache itemCache) : base(articleClassificationService, itemCache)
        {
        }
    }
}
