/*
 * Holds an article's price, flags, NKKN code, tender group id, tender text and BIM id in private
 * fields behind plain properties. NKKNGroup, NKKNDescription and TenderName are computed on each
 * read, the first two from the project's NKKN group system using the stored code and the last from
 * Tenders using the tender level.
 */
namespace Torvoza.Galtenix.Classes
{
    using System;
    using System.Collections.Generic;
    using Torvoza.Galtenix;
    using Library;
    using Language;

    /// <summary>
    /// Fields declared below add to what DBItem provides; the editing window also uses DBItem
    /// members such as Name, Project and Save.
    /// </summary>
    public class Article : DBItem
    {
        private double _Price;
        private Boolean _BIP;
        private int _TenderLevel = 0;
        private string _TenderLevelText = "";
        private string _NKKNGroupID = "";
        private Boolean _ToBeDrawn;
        /// <summary>
        /// Public, and read and written directly by the editing window; BimID below reads and
        /// writes the same field.
        /// </summary>
        public string _BimID;

        public double Price
        {
            get
            {
                return this._Price;
            }
            set
            {
                // Assigns only when the value differs; an equal value leaves the field as it is.
                if (value != this._Price) 
                {
                    this._Price = value;
                }
            }
        }
        public Boolean BIP
        {
            get
            {
                return this._BIP;
            }
            set
            {
                this._BIP = value;
            }
        }

        public string NKKNGroupID
        {
            get
            {
                return this._NKKNGroupID;
            }
            set
            {
                this._NKKNGroupID = value;
            }
        }
        public int TenderLevel
        {
            get
            {
                return this._TenderLevel;
            }
            set
            {
                this._TenderLevel = value;
            }
        }
        public string TenderLevelText
        {
            get
            {
                return this._TenderLevelText;
            }
            set
            {
                this._TenderLevelText = value;
            }
        }
        public Boolean ToBeDrawn
        {
            get
            {
                return this._ToBeDrawn;
            }
            set
            {
                this._ToBeDrawn = value;
            }
        }

        public string BimID
        {
            get
            {
                return this._BimID;
            }
            set
            {
                this._BimID = value;
            }
        }

        /// <summary>
        /// Looked up from the stored code on each read, so it follows NKKNGroupID changes without
        /// being stored.
        /// </summary>
        public string NKKNGroup
        {
            get
            {
                return this.oProject.NKKNGroupSystem.GetGroupName(this._NKKNGroupID);
            }
        }

        public string NKKNDescription
        {
            get
            {
                // When the lookup does not return a dictionary, the result is "", otherwise the
                // entry's "description" value.
                Dictionary<string, object> dictionary = (Dictionary<string, object>)this.oProject.NKKNGroupSystem.GetGroup(this._NKKNGroupID);
                if (!Information.IsDictionary((object)dictionary))
                    return "";
                else
                    return (string)dictionary["description"];
            }
        }

        public string TenderName
        {
            get
            {
                // Resolved by tender level on each read; the window shows TenderLevelText instead.
                return Tenders.GetTenderName((int)this._TenderLevel);
            }
        }

    }
}
