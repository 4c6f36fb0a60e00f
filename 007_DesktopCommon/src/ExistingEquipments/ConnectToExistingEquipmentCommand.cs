/*
 * Links the occurrence currently selected in the mediator scope to an existing equipment item
 * chosen in a searchable single-selection dialog. CanExecuteCore and ExecuteCore both read the
 * first selected occurrence and need it to have a quantity id. ExecuteCore builds the dialog's
 * list parameters (sort key, default columns, text search) and opens it modally, passing Callback
 * as the selection handler. Callback reads the selection again, reloads the occurrence with its
 * room if the room is not loaded, asks before overwriting the equipment's room or article, then
 * copies room, quantity id and article onto the equipment and saves it.
 */
using System.Linq;
using Infrastructure.Extensions;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Languages;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;
using Frontend.WPF.Services;

namespace Desktop.Common.ExistingEquipments
{
	public class ConnectToExistingEquipmentCommand : DesktopCommand
	{
		private readonly ISqlExecuterWithParams executer;
		private readonly IListExporter listExporter;
		private readonly GetMainWindow getMainWindow;
		private readonly DbItemPersisterBase<ExistingEquipment> equipmentPersister;
		private readonly IProject project;

		private readonly IMessageBoxService messageBoxService;
		private readonly IUserPermission userPermission;
		private readonly IInjectionFactory<IColumnBuilder<ExistingEquipment>> columnBuilderFactory;
		private readonly IDbItemBuilderFactory builderFactory;
		private readonly IItemPropertyMapperFactory propertyMapperFactory;

		/// <summary>
		/// The scope goes to the base class, which exposes it as Scope for selection lookups;
		/// executer and project are used only when Callback reloads an occurrence.
		/// </summary>
		public ConnectToExistingEquipmentCommand(Mediator scope, GetMainWindow getMainWindow, DbItemPersisterBase<ExistingEquipment> equipmentPersister, global::Domain.IProject project, IMessageBoxService messageBoxService, global::Domain.IUserPermission userPermission, IInjectionFactory<IColumnBuilder<ExistingEquipment>> columnBuilderFactory, IDbItemBuilderFactory builderFactory, IItemPropertyMapperFactory propertyMapperFactory, ISqlExecuterWithParams executer, IListExporter listExporter) : base(scope)
		{
			this.getMainWindow = getMainWindow;
			this.equipmentPersister = equipmentPersister;
			this.project = project;
			this.messageBoxService = messageBoxService;
			this.userPermission = userPermission;
			this.columnBuilderFactory = columnBuilderFactory;
			this.builderFactory = builderFactory;
			this.propertyMapperFactory = propertyMapperFactory;
			this.executer = executer;
			this.listExporter = listExporter;
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_ASSIGN_TO_EXISTING"); }
		}

		protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// The only static check returned requires at least write permission on equipment.
			return new[] { new HasAtLeastWriteEquipmentPermission(userPermission) };
		}

		protected override bool CanExecuteCore(object parameter)
		{
			// Only the first selected occurrence counts. The command is enabled only if that
			// occurrence has a quantity id and a positive net quantity, so a net quantity of 0
			// disables it.
			var occurrence = Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
			if (occurrence != null && occurrence.QuantityId.HasValue)
			{
				return occurrence.NetQuantity > 0;
			}
			return false;
		}

		protected override void ExecuteCore(object parameter)
		{
			var occurrence = Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
			// This guard repeats the quantity-id check but not the net quantity check.
			if (occurrence == null || !occurrence.QuantityId.HasValue)
				return;
			// The sort property comes from the Occurrence mapper's related Article mapper (article
			// number), even though the listed items are ExistingEquipment.
			var @params = new ItemListParameters<ExistingEquipment>(propertyMapperFactory.Get<ExistingEquipment>())
							   .SortBy(propertyMapperFactory.Get<Occurrence>().GetRelatedMapper(x => x.Article).GetProperty(x => x.Number))
							   .DefaultColumns(cb =>
							   {
								   cb.SetDefaultColumn(o => o.Name);
								   cb.SetDefaultColumn(o => o.RegistrationNumber);
								   cb.SetDefaultColumn(o => o.Model);
								   cb.SetDefaultColumn(o => o.Manufacturer);
								   cb.SetDefaultColumn(o => o.Code);
								   cb.SetDefaultColumn(o => o.Article, a => a.Number);
								   cb.SetDefaultColumn(o => o.Article, a => a.Name);
								   cb.SetDefaultColumn(o => o.Article, a => a.Price);
								   cb.SetDefaultColumn(o => o.Room, a => a.RoomFunctionNumber);
								   cb.SetDefaultColumn(o => o.Room, a => a.Number);
								   cb.SetDefaultColumn(o => o.Room, a => a.Name);
								   cb.SetDefaultColumn(o => o.Status, s => s.Name);
							   })
							   .SearchFilter(searchText =>
							   {
								   var propertyMapper = propertyMapperFactory.Get<ExistingEquipment>();
								   // Empty or null search text yields a null filter instead of a
								   // DbFilter.
								   if (string.IsNullOrEmpty(searchText))
									   return null;
								   var articleMapper = propertyMapper.GetRelatedMapper(x => x.Article);
								   var roomMapper = propertyMapper.GetRelatedMapper(x => x.Room);
								   // Each of ten columns (four on the equipment, two on its room,
								   // four on its article) is matched case-insensitively with ILIKE
								   // against %text%, and the matches are ORed. For example, "ab"
								   // matches an equipment named "Lab bench". The text goes into
								   // the pattern unchanged, so % or _ typed by the user act as
								   // wildcards.
								   return new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(propertyMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText)))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(propertyMapper.GetDbProperty(x => x.Code), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(propertyMapper.GetDbProperty(x => x.Manufacturer), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(propertyMapper.GetDbProperty(x => x.Model), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(roomMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(roomMapper.GetDbProperty(x => x.RoomFunctionNumber), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))))
									   .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", "%{0}%".FormatWith(searchText))));

							   })
						;

			// ShowDialog blocks until the dialog closes; when the user selects an item, the dialog
			// calls Callback with the chosen equipment.
			var dialog = new SingleSuggestionDialogViewModel<ExistingEquipment>(getMainWindow(), @params, Callback, columnBuilderFactory.Create(), builderFactory, listExporter, "SelectComponent", Language.GetLang("LANG_SELECT_OCCURRENCE"));
			dialog.View.ShowDialog();
		}

		private void Callback(ExistingEquipment equipment)
		{
			var occurrence = Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
			// The selected occurrence may arrive without its Room loaded. It is then fetched again
			// by id through a new mapper builder that includes Room, and the result replaces the
			// selected instance for the rest of the method.
			if (occurrence != null && occurrence.Room == null)
			{
				var id = occurrence.Id;
				occurrence = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project).Filter(f => f.Where(x => x.Id).IsEqualTo(id)).Including(i => i.Room).
					Get().FirstOrDefault();
			}
			// If there is still no room after the reload, or no quantity id, the method returns
			// without saving and without any message.
			if (occurrence == null || !occurrence.QuantityId.HasValue || occurrence.Room == null)
			{
				return;
			}
			else
			{
				if (equipment.Room != null)
				{
					// %1 is replaced with the equipment's current room function number and %2 with
					// the occurrence's. Declining cancels the whole assignment, not only the room
					// change.
					var confirmMessage = Language.GetLang("LANG_CONFIRM_CHANGE_ROOM_FOR_EXISTING_ARTICLE")
						.Replace("%1", equipment.Room.RoomFunctionNumber).Replace("%2", occurrence.Room.RoomFunctionNumber);
					var resultRoom = messageBoxService.Confirm(confirmMessage, Language.GetLang("LANG_CONFIRM_CHANGE"));
					if (!resultRoom)
						return;
				}
				if (equipment.Article != null)
				{
					// %1 is the equipment's current article number and %2 the occurrence's article
					// number. Declining here also cancels the whole assignment, even if a room
					// change was already confirmed.
					var confirmMessage = Language.GetLang("LANG_CONFIRM_CHANGE_ARTICLE_FOR_EXISTING_ARTICLE")
						.Replace("%1", equipment.Article.Number).Replace("%2", occurrence.Article.Number);
					var resultArticle = messageBoxService.Confirm(confirmMessage, Language.GetLang("LANG_CONFIRM_CHANGE"));
					if (!resultArticle)
						return;
				}

				if (!occurrence.QuantityId.HasValue)
				{
					return;
				}

				// All three fields are copied onto the equipment before the single Save, so a
				// confirmed assignment writes room, quantity id and article together.
				equipment.Room = occurrence.Room;
				equipment.QuantityId = occurrence.QuantityId.Value;
				equipment.Article = occurrence.Article;
				equipmentPersister.Save(equipment);
			}

		}
	}
}
