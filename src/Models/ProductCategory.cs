/*
 * One category, used for the value and text of the product form's category list.
 */
namespace GalaxyBackEnd.Models
{
    public class ProductCategory
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
    }
}
