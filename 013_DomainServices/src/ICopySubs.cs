/*
 * Copies the subs of one article onto another article.
 */
using System.Linq;

namespace Domain.Services
{
	public interface ICopySubs
	{
		void CopySubs(Article from, Article to);
	}
}
