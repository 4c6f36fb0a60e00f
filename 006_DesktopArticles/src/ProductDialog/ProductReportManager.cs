/*
 * Supplies the product dialog's report drop-down with one fixed report flag, and limits each
 * report to the product's article.
 */
using Desktop.Common.Reports;
using Domain;
using System;

namespace Desktop.Articles.ProductDialog
{
    public class ProductReportManager : ReportDropDownManagerBase<Product>
    {
        private const int LegalReportFlagNumber = 100;

        public ProductReportManager(IReportGenerator reportGenerator, Lazy<Domain.Services.Reports.IReportDescriptorProvider> reportDescriptorProvider) 
            : base(reportGenerator, reportDescriptorProvider)
        {
        }

        protected override string[] ReportFlagNumbers => new[] { LegalReportFlagNumber.ToString() };
        protected override Func<Product, string> GetItemLimitationFunc
        {
            get
            {
                return (product) =>
                {
                    // A product without an article gets an empty limitation instead of an
                    // article-number filter.
                    return product.Article != null ? $@"article-number={product.Article.Number}" : string.Empty;
                };
            }
        }
    }
}
