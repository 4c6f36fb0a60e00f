/*
 * Concrete classification manager adding nothing to TfmClassificationManagerBase; it only forwards
 * the classification service and the classification type mapper to the base constructor.
 */
using Domain.Services;
using Infrastructure.ORM;

namespace Integration.Concepts.Import.Classification
{
    public class Tfm1ClassificationManager : TfmClassificationManagerBase
    {
        public Tfm1ClassificationManager(IArticleClassificationService articleClassificationService,
            IDbItemMapperBuilder<Domain.ClassificationType> itemMapper) : base(articleClassificationService, itemMapper)
        {
        }
    }
}
