/*
 * Opens MySQL connections from the "GalaxyConnection" connection string and reads a product's
 * gallery images with Dapper, ordered by ImageId. Each caller disposes the connection it gets.
 */
using System.Collections.Generic;
using System.Configuration;
using Dapper;
using GalaxyBackEnd.Models;
using MySqlConnector;

namespace GalaxyBackEnd.Common
{
    public static class UserHandling
    {
        public static MySqlConnection GetConnection()
        {
            return new MySqlConnection(ConfigurationManager.ConnectionStrings["GalaxyConnection"].ConnectionString);
        }

        public static IEnumerable<ProductImage> BindProductImages(int productId)
        {
            using (var db = GetConnection())
            {
                // Dapper's Query buffers rows by default, so the results are fully read before the
                // using block disposes the connection.
                return db.Query<ProductImage>("SELECT ImageId, ProductId, ImageURL FROM ProductImage WHERE ProductId = @productId ORDER BY ImageId", new { productId });
            }
        }
    }
}
