/*
 * Pairs a Revit element, wrapped as a RevitElementType, with the article it is linked to.
 */
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
	using Autodesk.Revit.DB;
	using Domain;

	public class LinkedArticle : LinkedItemBase<RevitElementType, Article>
	{
		public LinkedArticle(Element element, Article article)
		{
			GaltenixItem = article;
			ExternalElement = new RevitElementType(element, true);
		}
	}
}
