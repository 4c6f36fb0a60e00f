namespace Torvoza.Galtenix.Classes.Excel
{
    /// <summary>
    /// What an Excel export (ExportConfiguration) exports; stored by name in
    /// excel_export_configuration.type. The report windows name the same kinds in two older
    /// forms (TYPE_* and the report tree's names): those are the same values.
    /// </summary>
    public enum ExportType
    {
        Room,
        StandardRoom,
        RoomFunction,
        RoomEquipment,
        RoomTemplateEquipment,
        ItemTemplateEquipment,
        Article,
        ExistingArticles,
        RoomSurfaceTreatment,
        Tender,
        Offer,
        Agreement,
        Order,
        SYVARO,

        ExistorArticle = ExistingArticles,
        Midafen2Import = SYVARO,
        RoomFunction2Excel = RoomFunction,
        TYPE_ROOM = Room,
        TYPE_MODEL_ROOM = StandardRoom,
        TYPE_FUNCTION = RoomFunction,
        TYPE_ARTICLE = Article,
        TYPE_EQUIPMENT = RoomEquipment,
        TYPE_MODEL_EQUIPMENT = RoomTemplateEquipment,
        TYPE_ITEM_EQUIPMENT = ItemTemplateEquipment,
        TYPE_PROJECT_EQUIPMENT = ExistingArticles,
        TYPE_ROOM_SURFACE_TREATMENTS = RoomSurfaceTreatment,
        TYPE_TENDER = Tender,
        TYPE_OFFER = Offer,
        TYPE_AGREEMENT = Agreement,
        TYPE_ORDER = Order,
        TYPE_MIDAFEN = SYVARO,
        RoomRFP = Room,
        RoomComplete = StandardRoom,
        Function = RoomFunction,
        EquipmentInRoom = RoomEquipment,
        EquipmentInStandardRoom = RoomTemplateEquipment,
        EquipmentInItemTemplate = ItemTemplateEquipment,
        PhysicalInEquipmentStructure = ExistingArticles,
        Purchase = Agreement,
        Tda = SYVARO
    }

    /// <summary>
    /// Which exporter an export option (ExportOption) is meant for: an exporter reads only the
    /// options of its own type. The wizards name the exporters in other forms, aliased here; the
    /// room and room-template equipment exporters share the equipment-list options.
    /// </summary>
    public enum ExporterType
    {
        Room,
        StandardRoom,
        RoomFunction,
        RoomSurfaceTreatment,
        EquipmentList,
        Equipment,
        ItemTemplate,
        ItemTemplateEquipment,
        Article,
        ExistingArticle,
        Tender,
        Offer,
        OfferedArticle,
        Agreement,
        Order,
        Midafen,
        RoomRoomQtys,

        ROOM_FUNCTION_EXPORTER = RoomFunction,
        ARTICLE_EXCEL_EXPORTER = Article,
        EXISTING_ARTICLE_EXPORTER = ExistingArticle,
        ITEM_TEMPLATE_EXPORTER = ItemTemplate,
        TENDER = Tender,
        ORDER_EXPORTER = Order,
        RoomEquipment = EquipmentList,
        RoomTemplateEquipment = EquipmentList,
        RoomEquipmentExporter = EquipmentList,
        RoomTemplateEquipmentExporter = EquipmentList,
        RoomArticleExporter = Room,
        RoomTemplate = StandardRoom,
        RoomTemplateExporter = StandardRoom,
        TemplateItemEquipmentExporter = ItemTemplateEquipment,
        TemplateItemArticleExporter = ItemTemplate,
        OrderArticleExporter = Equipment
    }
}
