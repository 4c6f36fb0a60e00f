/*
 * Applies values to a group of database items and saves them together. AssignValue queues names
 * found in the attribute map for one shared SQL UPDATE. Other names are set at once on each item,
 * either by a "set" message or by writing the instance variable directly. Setting Items replaces
 * the group and clears the queue, so it has to come before AssignValue. Save first saves each item
 * on its own, then, when values are queued, writes them all with one UPDATE over the items' ids.
 */
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	public class ItemCollection
	{
		/// <summary>
		/// Save casts each element to DBItem, so every element has to be one.
		/// </summary>
		protected __Array aItems;

		/// <summary>
		/// Queued {symbol, value} pairs; AssignValue adds only names found in the attribute map.
		/// </summary>
		protected __Array aAssignableValues;

		protected Project oProject;

		/// <summary>
		/// Rows of {symbol, column name, attribute}; SymbolMatchBlock matches element 0, Save puts
		/// the column in SET and passes the attribute along with the value.
		/// </summary>
		protected __Array aAssignAttributeMap;

		protected string cTableName;

		public ItemCollection( Project oProject ) 
		{
			this.cTableName = "";
			this.oProject = oProject;
		}

		public virtual void AssignValue( __Symbol sName , __Usual uParam , __Usual uValue ) 
		{
			// AScan returns the 1-based row of the first map entry whose symbol equals sName, or 0
			// if none does.
			if ( Functions.AScan( 
				(__Usual)this.aAssignAttributeMap , 
				(__Usual)new SymbolMatchBlock( sName ) ) != 0 )
			{
				Functions.AAdd( this.aAssignableValues , (__Usual)new __Array( new __Usual[]{ (__Usual)sName , uValue } ) );
			}
 
			else 
			{
				this.AssignValueByItemBinding(sName , uParam , uValue);
			} 

		}

		public virtual __Array Items
		{
			set
			{
				this.aItems = value;
				this.aAssignableValues = new __Array( new __Usual[]{} );
			}
		}

		private void AssignValueByItemBinding( __Symbol sName , __Usual uParam , __Usual uValue ) 
		{
			int i;
			int upper = (int)(Functions.ALen( this.aItems ));

			for ( i = 1 ; i <= upper ; i ++ )
			{
				// With a parameter, each item is sent a message named "set" followed by the name,
				// taking uParam and uValue; with an empty parameter, the instance variable of that
				// name is written directly.
				if ( ! Functions.Empty( uParam ) )
				{
					Functions.Send( 
						this.aItems.__GetElement( i - 1 ) , 
						(__Usual)Functions.String2Symbol( "set" + Functions.AsString( (__Usual)sName ) ) , 
						uParam , 
						uValue );
				}
 
				else 
				{
					Functions.IVarPut( __Usual.ToObject( this.aItems.__GetElement( i - 1 ) ) , (string)sName , uValue );
				} 

			} 

		}

		public virtual bool Save() 
		{
			bool lSuccess;
			lSuccess = true;
			string cSQL;
			cSQL = " WHERE id IN (";
			string cSet;
			cSet = "";
			__Array aValues;
			aValues = new __Array( new __Usual[]{} );
			__Array aAttributes;
			aAttributes = new __Array( new __Usual[]{} );
			int i;
			int nMapRow;
			int upper;
			DBItem oItem;
			Vo.Library.SQLQuery oQuery;
			__Symbol sSym;
			upper = (int)(Functions.ALen( this.aItems ));

			for ( i = 1 ; i <= upper ; i ++ )
			{
				oItem = (DBItem)__Usual.ToObject( this.aItems.__GetElement( i - 1 ) );
				// Save is called on the left of && so every item is still saved after an earlier
				// one fails.
				lSuccess = oItem.Save() && lSuccess;
				// Ids 5 and 8 give " WHERE id IN (5, 8"; the closing parenthesis is added only
				// when values are queued.
				if ( i == 1 )
				{
					cSQL = cSQL + oItem.ID.ToString();
				}
 
				else 
				{
					cSQL = cSQL + ", " + oItem.ID.ToString();
				} 

			} 

			upper = (int)(Functions.ALen( this.aAssignableValues ));
			if ( (int)upper > 0 )
			{
				cSQL = cSQL + ")";
				cSet = "UPDATE " + this.cTableName + " SET ";
				for ( i = 1 ; i <= upper ; i ++ )
				{
					if ( i > 1 )
					{
						cSet = cSet + ", ";
					}

					sSym = (__Symbol)(this.aAssignableValues.__GetElement( new int[]{ i - 1 , 0 } ));
					nMapRow = (int)(Functions.AScan( 
						(__Usual)this.aAssignAttributeMap , 
						(__Usual)new SymbolMatchBlock( sSym ) ));
					if ( nMapRow > 0 )
					{
						// With a queued {#Status, 3} whose map row holds column "status", the
						// statement becomes "UPDATE <table> SET status=? WHERE id IN (5, 8)" with
						// values {3}.
						cSet = (string)((__Usual)cSet + (this.aAssignAttributeMap.__GetElement( new int[]{ nMapRow - 1 , 1 } ) + (__Usual)"=?"));
						Functions.AAdd( aValues , this.aAssignableValues.__GetElement( new int[]{ i - 1 , 1 } ) );
						Functions.AAdd( aAttributes , this.aAssignAttributeMap.__GetElement( new int[]{ nMapRow - 1 , 2 } ) );
					} 

					// The value is also written into each item's instance variable, with no
					// message sent, so the objects hold what the UPDATE stores.
					this.AssignValueByItemBinding(
						(__Symbol)this.aAssignableValues.__GetElement( new int[]{ i - 1 , 0 } ) , 
						(__Usual)"" , 
						this.aAssignableValues.__GetElement( new int[]{ i - 1 , 1 } ) );
				} 

				oQuery = new Vo.Library.SQLQuery( 
					this.oProject.Connection , 
					cSet + cSQL , 
					aValues , 
					(__Usual)aAttributes );
				lSuccess = lSuccess && oQuery.Success;
				oQuery.Close();
				upper = (int)(Functions.ALen( this.aItems ));
				// Cleared after the bulk write so the items no longer report pending changes.
				for ( i = 1 ; i <= upper ; i ++ )
				{
					oItem = (DBItem)__Usual.ToObject( this.aItems.__GetElement( i - 1 ) );
					oItem.HasChanged = false;
				} 

			} 

			return lSuccess;
		}

		private sealed class SymbolMatchBlock : Codeblock
		{
			private __Symbol sSymbol;

			internal SymbolMatchBlock( __Symbol sSymbol ) : base( 1 )
			{
				this.sSymbol = sSymbol;
			}

			public override __Usual Eval( params __Usual[] args )
			{
				__Usual x = Codeblock._BlockArg( args , 0 );
				// True when the row's first element equals the stored symbol.
				return (__Usual)(((__Array)x).__GetElement( 0 ) == (__Usual)this.sSymbol);
			}
		}
	}
}
