/*
 * Wraps a domain Article for the add-in interface, forwarding identity, permission and attribute
 * access to the wrapped article. On top of that it builds a display label from the configured key
 * attribute and checks parent/child links between two wrappers. It also looks up, once and lazily,
 * a family file attached to the article. Instances come from Create, which hands in the key
 * attribute and the SQL executer that the label and the file lookup depend on, and Save writes
 * through a SyncableArticle built around the same article.
 */
using System;
using System.Collections.Generic;
using AddIns;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Addins;
using Infrastructure.ORM;
using Frontend.Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Torvoza.Galtenix.Classes
{
    public class PlannedArticle : IAmPlannedArticleInAddOn
    {
        private readonly global::Domain.Article source;
        private readonly IAttributeDefinition keyAttribute;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IItemPropertyMapper<global::Domain.Article> articlePropertyMapper;
        /// <summary>
        /// Null until FamilyFileIdLazy is first read; afterwards it caches the result, including
        /// Nothing when no file was found, so a miss is not queried again. Setting it back to null
        /// forces a new query.
        /// </summary>
        private Maybe<int>? familyFileId;

        private PlannedArticle(global::Domain.Article source, IAttributeDefinition keyAttribute, ISqlExecuter sqlExecuter)
        {
            this.source = source;
            this.keyAttribute = keyAttribute;
            this.sqlExecuter = sqlExecuter;
            // Used only by LabelWithLinkInfo, to get the string ids of the Id and Number
            // properties.
            articlePropertyMapper = LegacyItemPropertyMapperFactory.Create<global::Domain.Article>();
        }

        public global::Domain.Article Source
        {
            get { return source; }
        }

        public int Id
        {
            get { return source.Id; }
        }

        public string Number
        {
            get { return source.Number; }
        }

        public string Name
        {
            get { return source.Name; }
        }

        public string Responsibility
        {
            // Yields an empty string, not null, when the article has no responsibility.
            get { return source.Responsibility == null ? string.Empty : source.Responsibility.Code; }
        }

        public PermissionLevel Permission
        {
            get { return source.UserPermission; }
        }

        public string KeyValue
        {
            // Convert.ToString turns a null value into an empty string.
            get { return Convert.ToString(source.GetValue(keyAttribute)); } 
        }

        public bool IsEditable
        {
            get { return source.UserPermission == PermissionLevel.Write; }
        }

        public bool IsToBeDrawn
        {
            get { return source.ToBeModeled; }
        }

        public string LabelWithLinkInfo
        {
            get
            {
                // Example: Number "A-10" with a key attribute holding "R2" gives "A-10 (R2)". If
                // the key attribute is the Id or Number property, BimId is shown instead, so BimId
                // "X7" gives "A-10 (X7)". A blank or whitespace BimId gives just "A-10".
                var linkInfo = Convert.ToString(source.GetValue(keyAttribute));
                if (keyAttribute.StringId == articlePropertyMapper.GetProperty(x => x.Id).StringId ||
                    keyAttribute.StringId == articlePropertyMapper.GetProperty(x => x.Number).StringId)
                {
                    linkInfo = source.BimId;
                }

                return string.IsNullOrWhiteSpace(linkInfo)
                    ? source.Number
                    : string.Format("{0} ({1})", source.Number, linkInfo);
            }
        }

        public bool IsNew
        {
            get { return source.IsNew; }
        }

        public bool HasFamilyFile
        {
            get
            {
                return FamilyFileIdLazy.HasValue;
            }
        }

        public int FamilyFileId
        {
            get
            {
                // Returns 0 when no family file exists; HasFamilyFile is the way to tell that case
                // apart.
                return FamilyFileIdLazy.Else(() => default(int));
            }
        }

        private Maybe<int> FamilyFileIdLazy
        {
            get
            {
                if (!familyFileId.HasValue)
                {
                    var parameters = new Dictionary<string, object> { { "article_id", source.Id } };
                    // Only files whose document_type is rfa or rvt count. LIMIT 1 has no ORDER BY,
                    // so when several files match, the database decides which id comes back.
                    using (var result = sqlExecuter.ExecuteQuery("(SELECT fileid FROM article_file JOIN article_file_map USING (fileid) WHERE article_id=:article_id AND document_type IN('rfa', 'rvt') LIMIT 1)", parameters))
                    {
                        // A failed query and an empty result are both cached as Nothing, so
                        // neither is retried until the cache is reset.
                        familyFileId = result.Success && !result.EOF ? (Maybe<int>)result.FieldGetIntByName("fileid") : Maybe<int>.Nothing;
                    }
                }

                return familyFileId.Value;
            }
        }

        public static PlannedArticle Create(
            global::Domain.Article source,
            IAttributeDefinition keyAttribute,
            ISqlExecuter sqlExecuter)
        {
            return new PlannedArticle(source, keyAttribute, sqlExecuter);
        }

        public bool IsParentOrChildOf(IAmPlannedArticle other)
        {
            var otherArticle = other as PlannedArticle;

            // True when either article's ParentId equals the other's Id. It is false for null and
            // for any IAmPlannedArticle that is not a PlannedArticle.
            return otherArticle != null &&
                ((otherArticle.source.Id == source.ParentId) || otherArticle.source.ParentId == source.Id);
        }

        public object GetValue(IAttributeDefinition attributeDefinition)
        {
            return source.GetValue(attributeDefinition);
        }

        public void SetValue(IAttributeDefinition attributeDefinition, object value)
        {
            source.SetValue(attributeDefinition, value);
        }

        public bool CanSetValue(IAttributeDefinition attributeDefinition, object value)
        {
            return source.CanSetValue(attributeDefinition, value);
        }

        public bool IsValidFor(IAttributeDefinition attributeDefinition)
        {
            return source.IsValidFor(attributeDefinition);
        }

        public Infrastructure.ORM.Attribute.DbAttribute GetAttribute(DbAttributeDefinition attributeDefinition)
        {
            return source.GetAttribute(attributeDefinition);
        }

        public bool Save()
        {
            // A new SyncableArticle is created around the same source on every call.
            return new SyncableArticle(source).Save();
        }

        public void SetFamilyFileId(int fileId)
        {
            // Clears the cached lookup, so the next HasFamilyFile or FamilyFileId read queries the
            // database again.
            familyFileId = null;
        }
    }
}
