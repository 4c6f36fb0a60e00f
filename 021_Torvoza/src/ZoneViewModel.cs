/*
 * Wraps a zone for display and editing. Its color and classification reference are copied into
 * local fields, edited there, and written back to the zone only on Save. It also holds a room
 * array and an IfcSpaces array. Changing ClassificationReference to a different value sets the
 * changed flag, and Save clears that flag only when the zone's own save returns true.
 */
using Torvoza.Galtenix.Presentation;
public class ZoneViewModel : Torvoza.RoomClient.LevelItemAreaViewModel
{
    private Torvoza.Galtenix.Classes.Zone oZone;
    
    private Vulcan.__Array aRooms;
    
    private Vulcan.__Array aIfcSpaces;
    
    private string cClassificationReference = "";
    
    public ZoneViewModel(ZoneTypeDetailViewModel oZoneTypeDetailVM, Torvoza.Galtenix.Classes.Zone oZone) : 
            base(oZoneTypeDetailVM)
    {
        this.oZone = oZone;
        this.aRooms = new Vulcan.__Array(new Vulcan.__Usual[] {});
        this.nFontSize = 12;
        this.oFontWeight = System.Windows.FontWeights.Normal;
        // Snapshots the zone's values so that edits do not touch the zone until Save.
        this.cColor = this.oZone.Color;
        this.cClassificationReference = this.oZone.ClassificationReference;
    }
    
    public virtual Vulcan.__Array IfcSpaces
    {
        get
        {
            return this.aIfcSpaces;
        }
        set
        {
            this.aIfcSpaces = value;
        }
    }
    
    public virtual string ClassificationReference
    {
        get
        {
            return this.cClassificationReference;
        }
        set
        {
            // Setting an equal string leaves lHasChanged as it was, so re-assigning the same text
            // does not mark the view model dirty.
            if ((string.Compare(this.cClassificationReference, value) != 0))
            {
                this.cClassificationReference = value;
                this.lHasChanged = true;
            }

        }
    }
    
    public virtual Vulcan.__Array Rooms
    {
        get
        {
            return this.aRooms;
        }
    }
    
    public virtual System.Windows.Visibility ClassificationReferenceVisibility
    {
        get
        {
            return System.Windows.Visibility.Visible;
        }
    }
    
    public override string Label
    {
        get
        {
            return this.oZone.Name;
        }
    }
    
    public override Torvoza.Galtenix.Classes.LevelItem Level
    {
        get
        {
            return this.oZone;
        }
    }
    
    public virtual Torvoza.Galtenix.Classes.Zone Zone
    {
        get
        {
            return this.oZone;
        }
    }
    
    public virtual void AddRoom(string cRoomFunctionNumber)
    {
        // The room is built with default constructor arguments and only its function number set,
        // and it is kept only in this array.
        Torvoza.Galtenix.Classes.Room oRoom = new Torvoza.Galtenix.Classes.Room(0, null, null, false);
        oRoom.RoomFunctionNumber = cRoomFunctionNumber;
        this.aRooms.Add(Vulcan.__Usual.op_Implicit(oRoom));
    }
    
    public sealed override void Save()
    {
        base.Save();
        this.oZone.ClassificationReference = this.cClassificationReference;
        this.oZone.Color = this.cColor;
        // If the zone save does not return true, lHasChanged stays set so the edits still count as
        // pending.
        if ((this.oZone.Save() == true))
        {
            this.lHasChanged = false;
        }

    }
}
