namespace Domain
{
    /// <summary>
    /// Lower values grant more access; Error at zero marks an unset or failed level.
    /// </summary>
    public enum PermissionLevel
    {
        Error = 0,
        Unspecified = Error,
        Write = 1,
        Editor = Write,
        Modify = Write,
        Edit = Write,
        ReadWrite = Write,
        ReadAndWrite = Write,
        RW = Write,
        Full = Write,
        Project = Write,
        // Write under the names other copies of the same checks give it (the twin code compares
        // with 1 or Write/ReadWrite): 021 RoomManager/RoomItemListWindow/RoomDynamicTabWindow/
        // TenderAnnouncmentListWindow/RoomSurfaceTreatmentTemplateSelectorWindow against 014's, 020's
        // ImportRooms/ArticleSync against 010/018/019/026's, 004's ArticleTypeCacheManager against
        // 003/007's, 062's AddOccurrenceDialogParameterFactory against 010's.
        ReadWriteInsert = Write,
        ManagerPermission = Write,
        UserAdminXtra = Write,
        FullAccess = Write,
        All = Write,
        change = Write,
        ReadAndAdd = Write,
        Active = Write,
        Enabled = Write,
        Add = Write,
        // The same class's or its siblings' own write check: CopyFirmCommand's minimum permission is
        // HasFirmWritePermission; the existing equipment commands require write equipment rights;
        // 062's create-component commands compare SystemRights with Write; 062's older room level
        // pane is read-only above 1.
        WITH_FIRM = Write,
        ReadUpdateDelete = Write,
        CanWrite = Write,
        ReadAndWriteButNotModifying = Write,
        // 010 ProjectEntity pane: the project's designed gross area is editable from this level, as 021's/042's
        // room level area views let RoomRights <= 1 edit the levels' designed gross areas.
        Update = Write,
        // 021 TdbRelationListWindow: the widest TDB rights (the VO user's top level, 1) may type a new connection role.
        Admin = Write,
        Limited = 2,
        LimitedWrite = Limited,
        // 014's RoomManager/RoomItemListWindow compare the same rights with 2; 021's excel updater
        // keeps it as "has limited room rights".
        ReadWriteUpdate = Limited,
        // 021 RoomPictureAndDocumentsTabPage turns read-only only above it; 014's twin compares the room rights with 2.
        UserWrite = Limited,
        SecretaryPermission = Limited,
        RestrictedWrite = Limited,
        // 004's occurrence sync refuses to create occurrences above it, as Occurrence.IsReadOnly is above LimitedWrite.
        LimitedWriting = Limited,
        // 007 OccurrenceViewModelFactory greys the occurrences a user who may change content can't edit:
        // Occurrence.IsReadOnly's own bound is LimitedWrite.
        ChangeContent = Limited,
        // 010 SwitchTemplateCommand shows the template's equipment lists (switching copies them into the rooms) to users
        // who may create and delete occurrences: 007's CreateRoomOccurrenceOfItemCommand/DeleteOccurrenceCommand need
        // HasAtLeastLimitedEquipmentPermission.
        CreateDelete = Limited,
        Read = 3,
        // The dialogs' default level (the classification pick: ILegacyDialog's default, the twin providers pass Read).
        Standard = Read,
        Normal = Read,
        ReadOnly = Read,
        ReadPermission = Read,
        Use = Read,
        // The bound below which writing is allowed (007 FileViewModel's link filter; 062's copy
        // compares with Read).
        WriteAccess = Read,
        None = 4,
        Undefined = None,
        NoAccess = None,
        NoPermission = None,
        Hidden = None,
        Hide = None
    }
}
