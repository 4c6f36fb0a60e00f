/// <summary>
/// The maintenance routine list as the standalone Midafen executable opens it (TdbViewWindow,
/// TdbMaintenanceOccurrenceInSysCompListWindow: owned by the app object and centred on the Midafen
/// application window); the list itself is TdbMaintenanceView's.
/// </summary>
public class MidafenTdbMaintenanceView : TdbMaintenanceView
{
	public MidafenTdbMaintenanceView(params Vulcan.__Usual[] args) : base(args) { }
}
