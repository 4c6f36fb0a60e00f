/*
 * Contract for saving an article with a classification type, returning a Boolean result.
 */
using System;

using Domain;
using Domain.Services;

using Infrastructure.ORM;
using Desktop.Common;

namespace Desktop.Systems.DialogServices {
    public interface IArticlePersister {
        Boolean Save(Article article, ClassificationType systemClassification);
    }
}
