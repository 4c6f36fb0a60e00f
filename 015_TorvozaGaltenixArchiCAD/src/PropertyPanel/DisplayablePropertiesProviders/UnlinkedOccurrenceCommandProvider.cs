/*
 * Groups the three commands the unlinked-occurrence panel binds to toolbar buttons: link to
 * article, create favorite and show model equipment for the instance, each fixed at construction.
 */
using Torvoza.Galtenix.ArchiCAD.Commands.Article;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public class UnlinkedOccurrenceCommandProvider(
    LinkArticleCommand linkToArticleCommand,
    CreateFavoriteCommand createFavoriteCommand,
    ShowModelEquipmentForInstanceCommand showModelEquipmentForInstanceCommand)
{
    public LinkArticleCommand LinkToArticleCommand { get; } = linkToArticleCommand;
    public CreateFavoriteCommand CreateFavoriteCommand { get; } = createFavoriteCommand;
    public ShowModelEquipmentForInstanceCommand ShowModelEquipmentForInstanceCommand { get; } = showModelEquipmentForInstanceCommand;
}
