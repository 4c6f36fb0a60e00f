/*
 * Represents a file attached to products, mapped to the relation offered_article_file, with
 * product links held in offered_article_file_map under offered_article_id. The current user's
 * permission level and the number of linked products hidden from them are loaded per row from
 * get_product_file_user_permission, and both access checks read these loaded values instead of the
 * passed user.
 */
using System.Collections.Generic;
using Infrastructure;

namespace Domain
{
    public class ProductFile : File, ISupportFileFor<ProductFile, Product>
    {
        public ProductFile()
        {
            Products = new List<Product>();
        }

        public IList<Product> Products { get; set; } 

        public PermissionLevel UserPermission { get; set; }
        public int HiddenProductCount { get; set; }

        public override bool CanBeRead(IUserPermission user)
        {
            return UserPermission.HasReadPermission();
        }

        protected override bool OnIsReadOnly(IUserPermission user)
        {
            // Any hidden linked product makes the file read-only, whatever the loaded permission
            // level is.
            return HiddenProductCount > 0 || UserPermission >= PermissionLevel.Limited;
        }
    }

    public class ProductFileMapper : FileMapper<ProductFile>
    {
        public ProductFileMapper() : base("offered_article_file")
        {
            SelectAttribute("user_permission", f => $"(get_product_file_user_permission({f}.fileid)).max_permission")
                .BindTo(f => f.UserPermission);
            SelectAttribute("hidden_article_count", f => $"(get_product_file_user_permission({f}.fileid)).count_hidden")
                .BindTo(f => f.HiddenProductCount);

            HasMany(x => x.Classifications).Through("offered_article_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
            HasMany(x => x.Products).Through("offered_article_file_map").ParentKey("fileid").ChildKey("offered_article_id");
        }
    }
}
