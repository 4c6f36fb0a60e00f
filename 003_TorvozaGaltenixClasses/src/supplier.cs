/*
 * Represents one supplier row and moves it between the object and the supplier table. The
 * constructor loads the supplier by id through LoadFromDB, loads it from a query's current row
 * through Load, or marks it as new. Getters call MakeValid before returning a field. Setters raise
 * the changed flag only when the new text differs from the old. Save runs INSERT with an id drawn
 * from a sequence, DELETE or UPDATE, chosen by the new and deleted flags. Contacts and
 * TenderGroups read related rows, and the tender groups are kept after the first non-empty read.
 */
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;

namespace Torvoza.Galtenix.Classes
{
	public class Supplier : DBItem
	{
		protected string cAdress;

		protected string cAdress2;

		protected string cPhone1;

		protected string cPhone2;

		protected string cFax1;

		protected string cFax2;

		protected string cEmail;

		protected string cHomePage;

		protected string cOrgNo;

		protected string cBusiness;

		protected string cNote;

		protected string cCountry;

		protected __Array aDocumentation;

		protected __Array aComments;

		protected __Array aTenderGroups;

		/// <summary>
		/// Builds an unsaved contact with id 0, linked back to this supplier. It starts with the
		/// supplier's first phone number and email, and its first name is a single space. Fields
		/// are read directly, so MakeValid is not called here.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute( new string[] { } )]
		public virtual SupplierContact AddContact( params Vulcan.__Usual[] args ) 
		{
			SupplierContact SupplierContact;
			SupplierContact oContact;
			oContact = new SupplierContact( 0 , this.oProject );
			oContact.PhoneWork = this.cPhone1;
			oContact.Email = this.cEmail;
			oContact.Supplier = this;
			oContact.FirstName = " ";
			SupplierContact = oContact;
			return SupplierContact;
		}

		public virtual string Adress2
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cAdress2;
				return result;
			}
			
			set
			{
				// StrEquals keeps lHasChanged unset when the same text is assigned again; every
				// setter below follows this pattern.
				if ( ! global::Library.Functions.StrEquals( value , this.cAdress2 ) )
				{
					this.cAdress2 = value;
					this.lHasChanged = true;
				}

			}
		}

		public virtual string Adress
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cAdress;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cAdress ) )
				{
					this.cAdress = value;
					this.lHasChanged = true;
				}

			}
		}

		/// <summary>
		/// Returns false without querying when nID is empty, such as 0. A failed query, or any row
		/// count other than exactly one, also returns false and leaves the fields as they were;
		/// otherwise Load copies the row.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute( new string[] { } )]
		public virtual bool LoadFromDB( params Vulcan.__Usual[] args ) 
		{
			bool lSuccess;
			if ( Functions.Empty( (__Usual)this.nID ) )
			{
				lSuccess = false;
			}
 
			else 
			{
				SQLQuery oQuery;
				oQuery = new SQLQuery( 
					this.oProject.Connection , 
					"SELECT * FROM supplier WHERE supplier_id =?" , 
					new __Array( new __Usual[]{ (__Usual)this.nID } ) , 
					(__Usual)false);
				if ( ! oQuery.Success || ( oQuery.RowCount != 1 ) ) 
				{
					oQuery.Close();
					lSuccess = false;
				}
 
				else 
				{
					this.Load( oQuery );
					oQuery.Close();
					lSuccess = true;
				} 

			} 

			return lSuccess;
		}

		public virtual string HomePage
		{
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cHomePage ) )
				{
					this.cHomePage = value;
					this.lHasChanged = true;
				}

			}

			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cHomePage;
				return result;
			}
		}

		/// <summary>
		/// Runs a new query on every read and returns new SupplierContact objects, one per row,
		/// ordered by first name; nothing is cached.
		/// </summary>
		public virtual __Array Contacts
		{
			get
			{
				__Array __Array_ret;
				SQLQuery oQuery;
				__Array aContacts;
				SupplierContact oContact;
				aContacts = new __Array( new __Usual[]{} );
				oQuery = new SQLQuery( 
					this.oProject.Connection , 
					"SELECT * FROM supplier_contact WHERE supplier_id=? ORDER BY first_name" , 
					new __Array( new __Usual[]{ (__Usual)this.nID } ) , 
					(__Usual)false);
				while ( ! oQuery.EOF )
				{
					oContact = new SupplierContact( (int)(oQuery.FieldGetByName( "id" )) , 
						this.oProject );
					oContact.Load( oQuery );
					Functions.AAdd( aContacts , __Usual.op_Implicit(oContact ));
					oQuery.Skip( 1 );
				} 

				oQuery.Close();
				__Array_ret = aContacts;
				return __Array_ret;
			}
		}

		public virtual string Business
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cBusiness;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cBusiness ) )
				{
					this.cBusiness = value;
					this.lHasChanged = true;
				}

			}
		}

		public virtual string Fax2
		{
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cFax2 ) )
				{
					this.cFax2 = value;
					this.lHasChanged = true;
				}

			}

			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cFax2;
				return result;
			}
		}

		public virtual string Country
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cCountry;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cCountry ) )
				{
					this.cCountry = value;
					this.lHasChanged = true;
				}

			}
		}

		public virtual string Email
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cEmail;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cEmail ) )
				{
					this.cEmail = value;
					this.lHasChanged = true;
				}

			}
		}

		public virtual string Fax1
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cFax1;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cFax1 ) )
				{
					this.cFax1 = value;
					this.lHasChanged = true;
				}

			}
		}

		public virtual string OrgNo
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cOrgNo;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cOrgNo ) )
				{
					this.cOrgNo = value;
					this.lHasChanged = true;
				}

			}
		}

		public virtual string Note
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cNote;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cNote ) )
				{
					this.cNote = value;
					this.lHasChanged = true;
				}

			}
		}

		/// <summary>
		/// Arguments arrive by position as project, id and query; any missing trailing ones stay
		/// NIL.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute( new string[] { "oProject" , "uId" , "oQuery" } )]
		public Supplier( params Vulcan.__Usual[] args ) 
		{
			__Usual uProject = default( __Usual );
			__Usual uId = default( __Usual );
			__Usual uQuery = default( __Usual );
			if ( args != null && args.Length > 0 )
			{
				uProject = args[0];
				if ( args.Length > 1 )
				{
					uId = args[1];
					if ( args.Length > 2 )
					{
						uQuery = args[2];
					}
				}
			}
			this.cAdress = "";
			this.cAdress2 = "";
			this.cPhone1 = "";
			this.cPhone2 = "";
			this.cFax1 = "";
			this.cFax2 = "";
			this.cEmail = "";
			this.cHomePage = "";
			this.cOrgNo = "";
			this.cBusiness = "";
			this.cNote = "";
			this.cCountry = "";
			// The project is set before any loading because the queries use its connection.
			this.oProject = (Project)__Usual.ToObject( uProject );
			// An id wins over a query. Supplier(oProject, 12) loads supplier 12,
			// Supplier(oProject, NIL, oQuery) reads the query's current row, and
			// Supplier(oProject) marks a new record for Save to insert.
			if ( __Usual.__InexactNotEquals( uId , __Usual._NIL ) )
			{
				this.nID = (int)(uId);
				this.LoadFromDB( new __Usual[]{} );
			}
 
			else 
			{
				if ( __Usual.__InexactNotEquals( uQuery , __Usual._NIL ) )
				{
					this.Load( (SQLQuery)__Usual.ToObject( uQuery ) );
				}
 
				else 
				{
					this.lNew = true;
				} 

			} 

		}

		/// <summary>
		/// An empty query falls back to LoadFromDB with the current nID. Otherwise the fields,
		/// including the id from supplier_id, are read from the current row without moving it. The
		/// object is then marked non-empty and unchanged, because its values now match the
		/// database.
		/// </summary>
		public override bool Load( SQLQuery oQuery ) 
		{
			bool lSuccess;
			if ( Functions.Empty( __Usual.op_Implicit(oQuery )) )
			{
				lSuccess = this.LoadFromDB( new __Usual[]{} );
			}
 
			else 
			{
				this.nID = global::Library.Functions.FromDBToInt( oQuery.FieldGetByName( "supplier_id" ) );
				this.cName = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "name" ) );
				this.cAdress = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "address" ) );
				this.cAdress2 = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "address2" ) );
				this.cPhone1 = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "phone_1" ) );
				this.cPhone2 = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "phone_2" ) );
				this.cFax1 = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "fax_1" ) );
				this.cFax2 = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "fax_2" ) );
				this.cEmail = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "email" ) );
				this.cHomePage = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "homepage" ) );
				this.cOrgNo = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "organization_no" ) );
				this.cBusiness = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "business_type" ) );
				this.cNote = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "note" ) );
				this.cCountry = global::Library.Functions.FromDBToString( oQuery.FieldGetByName( "country" ) );
				this.lIsEmpty = false;
				this.lHasChanged = false;
				lSuccess = true;
			} 

			return lSuccess;
		}

		public virtual string Phone1
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cPhone1;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cPhone1 ) )
				{
					this.cPhone1 = value;
					this.lHasChanged = true;
				}

			}
		}

		public virtual string Phone2
		{
			get
			{
				this.MakeValid( new __Usual[0] );
				string result;
				result = this.cPhone2;
				return result;
			}
			
			set
			{
				if ( ! global::Library.Functions.StrEquals( value , this.cPhone2 ) )
				{
					this.cPhone2 = value;
					this.lHasChanged = true;
				}

			}
		}

		/// <summary>
		/// The result is cached in aTenderGroups, but an empty array counts as empty, so a supplier
		/// with no tender groups is queried again on each read.
		/// </summary>
		public virtual __Array TenderGroups
		{
			get
			{
				if ( Functions.Empty( (__Usual)this.aTenderGroups ) )
				{
					this.aTenderGroups = new __Array( new __Usual[]{} );
					SQLQuery oQuery;
					// Joins each tender structure level mapped to this supplier with its optional
					// contact; full_no comes from the database function tendergroup_no.
					oQuery = new SQLQuery( 
						this.oProject.Connection , 
						"" + "SELECT *, tendergroup_no(level_id) as full_no FROM " + "article_tender_structure " + "a JOIN supplier_tendergroup_map " + "b ON a.level_id=b.tender_group_id" + " " + "LEFT JOIN supplier_contact " + "c ON b.supplier_id=c.supplier_id" + " AND " + "b.supplier_contact=c.id" + " WHERE " + "b.supplier_id=?" , 
						new __Array( new __Usual[]{ (__Usual)this.nID } ) , 
						(__Usual)false);
					if ( ! oQuery.Success ) 
					{
						oQuery.Close();
						// The cache is already an empty array at this point, so null is returned
						// and the next read queries again.
						return null;
					}

					while ( ! oQuery.EOF )
					{
						TenderGroup oTenderGroup;
						oTenderGroup = new TenderGroup( 
							oQuery.FieldGetByName("level_id") , 
							Functions.AllTrim( Functions.AsString( oQuery.FieldGetByName( "name" ) ) ) , 
							this.oProject );
						oTenderGroup.Load( oQuery );
						SupplierContact oContact;
						// A NIL supplier_contact means the left join found no contact, so the
						// relation gets null.
						if ( __Usual.__InexactNotEquals( oQuery.FieldGetByName( "supplier_contact" ) , __Usual._NIL ) )
						{
							oContact = new SupplierContact( (int)(oQuery.FieldGetByName( "supplier_contact" )) , 
								this.oProject );
							oContact.Load( oQuery );
						}
 
						else 
						{
							oContact = null;
						} 

						TenderGroupSupplierRelation oRelation;
						oRelation = new TenderGroupSupplierRelation( oTenderGroup , this , oContact );

						// Marked as not new because its mapping row already exists in the
						// database.
						oRelation.IsNew = false;
						Functions.AAdd( this.aTenderGroups , __Usual.op_Implicit(oRelation ));
						oQuery.Skip( 1 );
					}

					oQuery.Close();
				} 

				return this.aTenderGroups;
			}
		}

		/// <summary>
		/// lNew is checked first, so a new supplier is inserted even if it is also marked deleted.
		/// </summary>
		public override bool Save() 
		{
			bool lSuccess;
			SQLQuery oQuery;
			if ( this.lNew )
			{
				// The id comes from the supplier_supplier_id_seq sequence, so nID is set on the
				// object even if the INSERT later fails; a failed nextval returns false with
				// nothing written.
				oQuery = new SQLQuery( this.oProject.Connection , "SELECT nextval(?)" , new __Array( new __Usual[]{ (__Usual)"supplier_supplier_id_seq" } ) );
				if ( ! oQuery.Success ) 
				{
					oQuery.Close();
					return false;
				}

				this.nID = global::Library.Functions.FromDBToInt( oQuery.FieldGet( 1 ) );
				oQuery.Close();
				// The flag array lines up with the values by position: false for id and name, true
				// for the other twelve.
				oQuery = new SQLQuery( 
					this.oProject.Connection , 
					"" + "INSERT " + "INTO supplier (supplier_id,name,address,address2, " + "phone_1," + "phone_2," + "fax_1," + "fax_2,email,homepage,organization_no,business_type,note,country) " + "VALUES " + "(?,?,?,?,?,?,?,?,?,?,?,?,?,?)" , 
					new __Array( new __Usual[]{ this.nID , this.cName , this.cAdress , this.cAdress2 , this.cPhone1 , this.cPhone2 , this.cFax1 , this.cFax2 , this.cEmail , this.cHomePage , this.cOrgNo , this.cBusiness , this.cNote , this.cCountry } ) , 
					(__Usual)new __Array( new __Usual[]{ false , false , true , true , true , true , true , true , true , true , true , true , true , true } ) );
			}
 
			else 
			{
				if ( this.lDeleted )
				{
					oQuery = new SQLQuery( this.oProject.Connection , "DELETE FROM supplier WHERE supplier_id=?" , new __Array( new __Usual[]{ (__Usual)this.nID } ) , (__Usual)false);
				}
 
				else 
				{
					// nID is last here to match the WHERE placeholder, and its flag moves with it.
					oQuery = new SQLQuery( 
						this.oProject.Connection , 
						"" + "UPDATE supplier SET name=?,address=?,address2=?," + "phone_1=?," + "phone_2=?," + "fax_1=?," + "fax_2=?,email=?,homepage=?,organization_no=?,business_type=?,note=?,country=? " + "WHERE supplier_id=?" , 
						new __Array( new __Usual[]{ this.cName , this.cAdress , this.cAdress2 , this.cPhone1 , this.cPhone2 , this.cFax1 , this.cFax2 , this.cEmail , this.cHomePage , this.cOrgNo , this.cBusiness , this.cNote , this.cCountry , this.nID } ) , 
						(__Usual)new __Array( new __Usual[]{ false , true , true , true , true , true , true , true , true , true , true , true , true , false } ) );
				} 

			} 

			// Called whatever the outcome, before Success is read.
			this.GetLastChanged( new __Usual[0] );
			lSuccess = oQuery.Success;
			oQuery.Close();
			// Only success clears lNew, so after a failed insert the next Save tries an insert
			// again with a new id.
			if ( lSuccess )
			{
				this.lNew = false;
				this.lHasChanged = false;
			} 

			return lSuccess;
		}
	}
}
