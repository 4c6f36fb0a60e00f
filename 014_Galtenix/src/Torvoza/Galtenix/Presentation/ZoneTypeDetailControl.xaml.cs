namespace renraVo {
	using Frontend.Controls.WPF.Interop;

	/// <summary>
	/// The view of ZoneTypeDetailWindow: the zone type's grid list, its rows and columns from
	/// ZoneTypeDetailViewModel (the DataContext), as RoomLevelAreaControl hosts the room level areas.
	/// </summary>
	public partial class ZoneTypeDetailControl : GaltenixUserControl {
		public ZoneTypeDetailControl() {
			InitializeComponent();
		}
	}
}
