/*
 * Lists products, edits one product and deletes gallery images, all stored in MySQL through
 * Dapper. The GET Edit loads a product and puts a category select list in ViewBag.CategoryId. The
 * POST Edit checks every upload's extension, saves files under ~/Uploads, updates the product row
 * and adds one ProductImage row per extra file, then redirects to Index. Each action opens and
 * disposes its own connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Mvc;
using Dapper;
using GalaxyBackEnd.Common;
using GalaxyBackEnd.Models;

namespace GalaxyBackEnd.Controllers
{
    public class ProductsController : Controller
    {
        /// <summary>
        /// Compared with the lowercased extension of the uploaded file name, so "Photo.JPG" passes
        /// as ".jpg".
        /// </summary>
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };

        // GET: Products
        public ActionResult Index()
        {
            using (var db = UserHandling.GetConnection())
            {
                // Ties in Priority are ordered by ProductId, so the list order stays stable.
                return View(db.Query<Product>("SELECT * FROM Product ORDER BY Priority, ProductId").ToList());
            }
        }

        // GET: Products/Edit/5
        public ActionResult Edit(int? id)
        {
            // A request with no id gets 400 before any database lookup.
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            Product product;
            using (var db = UserHandling.GetConnection())
            {
                // Returns null when no row matches, which leads to the 404 below.
                product = db.QuerySingleOrDefault<Product>("SELECT * FROM Product WHERE ProductId = @id", new { id });
            }
            if (product == null)
            {
                return HttpNotFound();
            }
            // The edit view needs the category list, with the product's current category
            // preselected.
            BindCategories(product.CategoryId);
            return View(product);
        }

        // POST: Products/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(Product product, HttpPostedFileBase ProductCoverImage, IEnumerable<HttpPostedFileBase> MultipleImageUrl)
        {
            // The cover and the extra files are checked together, skipping null entries and empty
            // files, so a form with no file chosen passes. For example, "a.PDF" gives ".pdf",
            // which is not in the list, and a name without an extension gives "", which also
            // fails.
            if (new[] { ProductCoverImage }.Concat(MultipleImageUrl ?? Enumerable.Empty<HttpPostedFileBase>())
                .Any(file => file != null && file.ContentLength > 0 && !ImageExtensions.Contains(Path.GetExtension(file.FileName).ToLowerInvariant())))
            {
                // The empty key makes this a model-level error instead of one tied to a single
                // field.
                ModelState.AddModelError("", "Only image files (" + string.Join(", ", ImageExtensions) + ") can be uploaded.");
            }
            if (ModelState.IsValid)
            {
                // ImageUrl is replaced only when a new cover is uploaded. Otherwise the bound
                // ImageUrl value is written back unchanged.
                if (ProductCoverImage != null && ProductCoverImage.ContentLength > 0)
                {
                    product.ImageUrl = SaveImage(ProductCoverImage);
                }
                using (var db = UserHandling.GetConnection())
                {
                    // Dapper matches each @-parameter to the Product property of the same name.
                    // The posted ProductId picks the row.
                    db.Execute(@"UPDATE Product SET CategoryId = @CategoryId, Priority = @Priority, Name = @Name, Price = @Price,
                        StarRating = @StarRating, Material = @Material, NetWeight = @NetWeight, GrossWeight = @GrossWeight,
                        Height = @Height, Width = @Width, DeliveryCharges = @DeliveryCharges, ItemModelNumber = @ItemModelNumber,
                        SpecialProduct = @SpecialProduct, UsageForm = @UsageForm, ImageUrl = @ImageUrl,
                        TermsAndCondition = @TermsAndCondition, DoNDonts = @DoNDonts, Description = @Description
                        WHERE ProductId = @ProductId", product);
                    // Each non-empty file is saved to disk first, and its URL goes into the new
                    // row.
                    foreach (var file in MultipleImageUrl ?? Enumerable.Empty<HttpPostedFileBase>())
                    {
                        if (file != null && file.ContentLength > 0)
                        {
                            db.Execute("INSERT INTO ProductImage (ProductId, ImageURL) VALUES (@ProductId, @ImageURL)",
                                new { product.ProductId, ImageURL = SaveImage(file) });
                        }
                    }
                }
                return RedirectToAction("Index");
            }
            // ViewBag does not carry over from the GET, so the category list is built again for
            // the redisplayed form.
            BindCategories(product.CategoryId);
            return View(product);
        }

        // POST: Products/DeleteProductImage
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteProductImage(int ProductImageID)
        {
            using (var db = UserHandling.GetConnection())
            {
                // Returns JSON true when a row was deleted and false when no ImageId matched. Only
                // the database row is removed.
                return Json(db.Execute("DELETE FROM ProductImage WHERE ImageId = @ProductImageID", new { ProductImageID }) > 0);
            }
        }

        private void BindCategories(int selectedCategoryId)
        {
            using (var db = UserHandling.GetConnection())
            {
                var categories = db.Query<ProductCategory>("SELECT CategoryId, CategoryName FROM ProductCategory ORDER BY CategoryName");
                // CategoryId supplies each option's value, CategoryName its text, and
                // selectedCategoryId marks the chosen option.
                ViewBag.CategoryId = new SelectList(categories, "CategoryId", "CategoryName", selectedCategoryId);
            }
        }

        private string SaveImage(HttpPostedFileBase file)
        {
            // A GUID in "N" form is 32 hex digits with no dashes. For example, "cover.png" becomes
            // those digits plus ".png", so uploads with the same name don't clash.
            var fileName = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
            var folder = Server.MapPath("~/Uploads/");
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            file.SaveAs(Path.Combine(folder, fileName));
            // The stored value is the site-relative URL, resolved against the application's
            // virtual path.
            return Url.Content("~/Uploads/" + fileName);
        }
    }
}
