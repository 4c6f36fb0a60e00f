/*
 * Registers an authorization rule: handling an AddOccurrence command requires that the command's
 * user passes the ArticleIsEditable check.
 */
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Security;
using Integration.Components.Security;

namespace Integration.Components.Updating.Occurrences
{
    public class SecurityDescriptor : BaseSecurityDescriptor
    {
        public SecurityDescriptor(ArticleIsEditable editArticle)
        {
            When.Handling()
                .Commands()
                .InstanceOf<AddOccurrence>(c => c.User().Can(editArticle.Invoke));
        }
    }
}
