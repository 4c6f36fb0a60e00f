/*
 * Wraps an article selection for a report button whose command id is supplied by the caller, taken
 * either from articles picked in a dialog or from typed text. The report value is the label string
 * itself, so the button and the report see the same text.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Reports.ButtonValues
{
	public class ArticleButtonValue : ButtonValue
	{
	    private ArticleButtonValue(string commandId, IEnumerable<Article> articles, string articlesAsString) : base(commandId)
	    {
	        Articles = articles;
	        ArticlesAsString = articlesAsString;
	    }

	    public IEnumerable<Article> Articles { get; private set; }

	    public string ArticlesAsString { get; private set; }

	    public override string Key => "article-number";

	    public override string Label
	    {
	        get
	        {
	            // A stored string is shown as typed and beats any article list.
	            if (!ArticlesAsString.IsNullOrEmpty())
	            {
	                return ArticlesAsString;
	            }

	            if (!Articles.IsNullOrEmpty())
	            {
	                // Articles are joined by number with a bare comma, e.g. "A1,B2".
	                return string.Join(",", Articles.Select(a => a.Number));
	            }

	            return string.Empty;
	        }
	    }

	    /// <summary>
	    /// Reuses Label, so whatever the button shows is exactly what the report receives.
	    /// </summary>
	    public override string ReportOptionValue => Label;

	    public override bool IsEmpty => ArticlesAsString.IsNullOrEmpty() && Articles.IsNullOrEmpty();

	    public static ArticleButtonValue FromDialogSelection(string commandId, IEnumerable<Article> articles)
	    {
	        return new ArticleButtonValue(commandId, articles, null);
	    }

	    public static ArticleButtonValue FromStringValue(string commandId, string articlesAsString)
	    {
	        return new ArticleButtonValue(commandId, null, articlesAsString);
	    }

	    /// <summary>
	    /// New text replaces any earlier dialog selection.
	    /// </summary>
	    public override void SetTextValue(string textValue)
	    {
	        Articles = null;
	        ArticlesAsString = textValue;
	    }
	}
}
