using Domain;

/// <summary>
/// The tender rights levels under their procurement names (User.TenderRights is a PermissionLevel).
/// A collaborator has the limited tender level: the tender groups the user is given
/// (get_tendergroup_user_rights); the read level above it only sees.
/// </summary>
public static class UserTenderRights
{
    public const PermissionLevel Collaborator = PermissionLevel.Limited;
}
