/*
 * One gallery image of a product, as read by UserHandling.BindProductImages.
 */
namespace GalaxyBackEnd.Models
{
    public class ProductImage
    {
        public int ImageId { get; set; }
        public int ProductId { get; set; }
        public string ImageURL { get; set; }
    }
}
