namespace Torvoza.Galtenix.Revit.FamilyManagment
{
    using System;
    using Autodesk.Revit.DB;
    using Domain;
    using System.Collections.Generic;

    internal interface IModelProvider
    {
        /// <summary>
        /// Resolves the model element linked to an article from an already collected set, which
        /// avoids scanning the document again for each article.
        /// </summary>
        Element GetLinked(Article article, IEnumerable<Element> allModelArticles);
        /// <summary>
        /// Same lookup but searches the whole document; costlier when called per article.
        /// </summary>
        Element GetLinked(Article article, Document doc);
        /// <summary>
        /// Returns the element the matcher accepts within the document.
        /// </summary>
        Element Find(Document doc, Predicate<Element> matcher);
    }
}
