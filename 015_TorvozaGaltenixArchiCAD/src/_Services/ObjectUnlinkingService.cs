/*
 * Adapts the generic unlinking service to ArchiCAD objects linked to articles. It supplies the
 * write-access check from the user's equipment rights and the registry key for the article-update
 * flag.
 */
using Desktop.Common.Registry;
using Infrastructure.ORM;
using Integration.Desktop;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Ninject;
using Domain;
using Frontend.Infrastructure.Notification;

namespace Torvoza.Galtenix.ArchiCAD._Services
{
	/// <summary>
	/// Unlinks objects from articles. IsWriteToGaltenixExpected is false, so UpdateGaltenixData
	/// always ends up false here.
	/// </summary>
	public class ObjectUnlinkingService : UnlinkingService<ACObjectItem, Article>, IObjectUnlinkingService
	{

		public ObjectUnlinkingService(Mediator scope, IUserPermission currentUserPermission) : base(scope, currentUserPermission)
		{

		}

        public override bool IsWriteToGaltenixExpected => false;
        public override bool UserHasGaltenixWriteAccess => CurrentUserPermission.EquipmentRights.HasWritePermission();
        protected override string ExternalItemName => "Object(s)";
        /// <summary>
        /// Because IsWriteToGaltenixExpected is false, the &amp;&amp; chain in Initialize stops
        /// before this key is ever read.
        /// </summary>
        protected override Registry.IKey RegKeyUpdateDbItemFlag => Registry.Key.UpdateArticleWhenLink.WithPrefix("archicad-addon-");
    }
}
