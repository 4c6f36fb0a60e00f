/*
 * A level item that holds nothing but a parent id. Its own id is built from that parent id, and
 * saving and loading do no work and report false.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Windows;

//CLASS DummyLevelItem INHERIT LevelItem
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DummyLevelItem : LevelItem {

//METHOD StrId
public override string StrId {
	get {
		string result;
		// A parent id of 42 gives the id DUMMY_CHILD_42, so the id changes whenever ParentStrId is
		// set.
		result = "DUMMY_CHILD_" + cParentStrId;
		return result;
	}
}

//ASSIGN ParentStrId
public override string ParentStrId {
	get {
		string result;
		result = cParentStrId;
		return result;
	}
	set {
cParentStrId = value;
	}
}

//METHOD Save()
public override bool Save() {
	bool result = false;

	return result;
}

//METHOD Load()
public override bool Load(SQLQuery oQuery) {
	bool result = false;

	return result;
}
}
