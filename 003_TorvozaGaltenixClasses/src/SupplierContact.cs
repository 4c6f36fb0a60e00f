/*
 * Holds one contact person of a supplier and moves it between memory and the supplier_contact
 * table. The string setters store a value and set lHasChanged only when it differs, by StrEquals,
 * from the current one. Load copies column values into the fields. Save chooses INSERT, DELETE or
 * UPDATE from the lNew and lDeleted flags and clears lNew and lHasChanged when the statement
 * succeeds. The Supplier property must be set before a new contact is saved, because the insert
 * reads its ID.
 */
using System;
using Torvoza.Galtenix.SQL;
using Domain.Services;
using System.Windows;
using Vulcan;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using VulcanVOWin32APILibrary;

using Library;

namespace Torvoza.Galtenix.Classes
{
    public class SupplierContact : DBItem
    {
        /// <summary>
        /// Owning supplier; set through the Supplier property, not by Load.
        /// </summary>
        protected Supplier oSupplier;
        protected String cFirstName = "";
        protected String cLastName = "";
        protected String cPhoneWork = "";
        protected String cPhoneCell = "";
        protected String cFax = "";
        protected String cEmail = "";		
        protected String cNote = "";
        protected String cPosition = "";
    
        public SupplierContact(int nId, Project oProject)
            : base(nId, oProject)
        {
        
        }
    

        public virtual String Email
        {
            get
            {
                return cEmail;
            }
            set
            {
                // Assigning an equal value leaves lHasChanged untouched, so setting the same text
                // again does not mark the record changed.
                if (!global::Library.Functions.StrEquals(value, cEmail))
                {
                    cEmail = value;
                    lHasChanged = true;
                }
            }
        }
    
        public virtual String Fax
        {
        	get
        	{
        		return cFax;
        	}
        	set
        	{
        		if (!global::Library.Functions.StrEquals(value,cFax))
        		{
        			cFax = value;
        			lHasChanged = true;
        		}
        	}
        }
    
        public virtual String FirstName
        {
        	get
        	{
        		return cFirstName;
        	}
        	set
        	{
        		if (!global::Library.Functions.StrEquals(value,cFirstName))
        		{
        			cFirstName = value;
        			lHasChanged = true;
        		}
        	}
        }
    
        public virtual String PhoneWork
        {
        	get
        	{
        		return cPhoneWork;
        	}
        	set
        	{
        		if (!global::Library.Functions.StrEquals(value,cPhoneWork))
        		{
        			cPhoneWork = value;
        			lHasChanged = true;
        		}
        	}
        }
    
        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
        	// Fields are assigned directly, bypassing the setters, so loading never raises
        	// lHasChanged; Load returns true and sets neither the id nor the supplier.
        	cFirstName		=	global::Library.Functions.FromDBToString(oQuery.FieldGetByName("first_name"));
        	cLastName		=	global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_name"));
        	cPhoneCell		=	global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_cell"));
        	cPhoneWork		=	global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_work"));
        	cFax			=	global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fax"));
        	cEmail			=	global::Library.Functions.FromDBToString(oQuery.FieldGetByName("email"));
        	cNote			=	global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
        	cPosition		=   global::Library.Functions.FromDBToString(oQuery.FieldGetByName("position"));

            return true;
   
        }

        public virtual String LastName
        {
        	get
        	{
        		return cLastName;
        	}
        	set
        	{
        		if (!global::Library.Functions.StrEquals(value,cLastName))
        		{
        			cLastName = value;
        			lHasChanged = true;
        		}
        	}
        }
    
        public override String Name
        {
        	get
        	{
        		// Example: "Ann" and "Lee" give "Ann Lee"; two empty names give a single space.
        		return cFirstName+" "+cLastName;
        	}
        
        }
    
        public virtual String Note
        {
        	get
        	{
        		return cNote;
        	}
        	set
        	{
        		if (!global::Library.Functions.StrEquals(value,cNote))
        		{
        			cNote = value;
        			lHasChanged = true;
        		}
        	}
        }
    
        public virtual String PhoneCell
        {
        	get
        	{
        		return cPhoneCell;
        	}
        	set
        	{
        		if (!global::Library.Functions.StrEquals(value,cPhoneCell))
        		{
        			cPhoneCell = value;
        			lHasChanged = true;
        		}
        	}
        }
    
        public virtual String Position
        {
            get
            {
                return cPosition;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cPosition))
                {
                    cPosition = value;
                    lHasChanged = true;
                }
            }
        }

        public override bool Save()
        {
            Vo.Library.SQLQuery oQuery;

            if (lNew)
            {
                // New rows take their id from the supplier_contact_id_seq sequence before the
                // insert; if that query fails, Save returns false and nothing is inserted.
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new object[] { "supplier_contact_id_seq" }));

                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }

                // nID is set before the insert runs; if the insert then fails, lNew stays true, so
                // the next Save draws a fresh sequence value.
                nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
	        
                oQuery.Close();

                // Parameter order matches the column list: id, supplier id, then the eight text
                // fields.
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "INSERT INTO supplier_contact (id, supplier_id, first_name, last_name, phone_work, phone_cell, fax, email, note,position) VALUES (?,?,?,?,?,?,?,?,?,?)",
							new __Array(new object[] { nID, oSupplier.ID, cFirstName, cLastName, cPhoneWork, cPhoneCell, cFax, cEmail, cNote, cPosition }), new __Array(new object[] { false, false, true, true, true,  true, true, true, true, true }));
	        }
	        else if (lDeleted)
	        {
		        // Deletion is keyed by id alone.
		        oQuery = new Vo.Library.SQLQuery(oProject.Connection, "DELETE FROM supplier_contact WHERE id=?", new __Array(new object[] { nID }),false);
	        }
	        else
	        {
		        // Runs whenever the record is neither new nor deleted, whether or not lHasChanged
		        // is set; nID comes last, for the WHERE.
		        oQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE supplier_contact SET first_name=?, last_name=?, phone_work=?, phone_cell=?, fax=?, email=?, note=?, Position=? WHERE id=?",
							new __Array(new object[] { cFirstName, cLastName, cPhoneWork, cPhoneCell, cFax, cEmail, cNote, cPosition, nID }), true);
	        }
	        // Success is read before Close, so the query is closed on every path that reaches
	        // here.
	        bool lSuccess = oQuery.Success;
	        oQuery.Close();
	        if (lSuccess)
	        {
		        // Only lNew and lHasChanged are reset; lDeleted keeps its value.
		        lNew = false;
                lHasChanged = false;
	        }

	        return lSuccess;
        }

        virtual public Supplier Supplier
        {
            get {
                return oSupplier;
            }
            set
            {
                oSupplier = value;
            }
        }
        
     }
}
