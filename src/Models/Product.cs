/*
 * Holds one Product row as ProductsController reads and writes it through Dapper, with property
 * names matching the column and SQL parameter names. The three [AllowHtml] fields may carry markup
 * that request validation would otherwise reject, and UnvalidatedFormValueProviderFactory reads
 * them from the unvalidated form.
 */
using System.Web.Mvc;

namespace GalaxyBackEnd.Models
{
    public class Product
    {
        public int ProductId { get; set; }
        public int CategoryId { get; set; }
        public int Priority { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int StarRating { get; set; }
        public string Material { get; set; }
        public string NetWeight { get; set; }
        public string GrossWeight { get; set; }
        public string Height { get; set; }
        public string Width { get; set; }
        public decimal DeliveryCharges { get; set; }
        public string ItemModelNumber { get; set; }
        public string SpecialProduct { get; set; }
        public string UsageForm { get; set; }
        public string ImageUrl { get; set; }
        [AllowHtml]
        public string TermsAndCondition { get; set; }
        [AllowHtml]
        public string DoNDonts { get; set; }
        [AllowHtml]
        public string Description { get; set; }

        /// <summary>
        /// Neither the shown queries nor the update fill or write this.
        /// </summary>
        public virtual ProductCategory ProductCategory { get; set; }
    }
}
