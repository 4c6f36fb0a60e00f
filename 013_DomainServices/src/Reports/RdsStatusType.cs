/*
 * Carries a status's id, color, name, EquipmentStatus and room count, with setters internal to
 * this assembly.
 */
namespace Domain.Services.Reports
{
	public class RdsStatusType
	{
		public string Id { get; internal set; }
		
		public string Color { get; internal set; }
		
		public string Name { get; internal set; }
		
		public EquipmentStatus Status { get; internal set; }
		
		public int NumberOfRooms { get; internal set; }
	}
}
