-- Schema of the Galaxy back office, loaded at every start: it creates what is missing and keeps all data.
CREATE TABLE IF NOT EXISTS ProductCategory (
    CategoryId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CategoryName VARCHAR(200) NOT NULL
);

CREATE TABLE IF NOT EXISTS Product (
    ProductId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    CategoryId INT NOT NULL,
    Priority INT NOT NULL DEFAULT 0,
    Name VARCHAR(200),
    Price DECIMAL(18,2) NOT NULL DEFAULT 0,
    StarRating INT NOT NULL DEFAULT 0,
    Material VARCHAR(200),
    NetWeight VARCHAR(100),
    GrossWeight VARCHAR(100),
    Height VARCHAR(100),
    Width VARCHAR(100),
    DeliveryCharges DECIMAL(18,2) NOT NULL DEFAULT 0,
    ItemModelNumber VARCHAR(100),
    SpecialProduct VARCHAR(200),
    UsageForm VARCHAR(200),
    ImageUrl VARCHAR(500),
    TermsAndCondition TEXT,
    DoNDonts TEXT,
    Description TEXT,
    FOREIGN KEY (CategoryId) REFERENCES ProductCategory (CategoryId)
);

CREATE TABLE IF NOT EXISTS ProductImage (
    ImageId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ProductId INT NOT NULL,
    ImageURL VARCHAR(500) NOT NULL,
    FOREIGN KEY (ProductId) REFERENCES Product (ProductId) ON DELETE CASCADE
);

INSERT IGNORE INTO ProductCategory (CategoryId, CategoryName) VALUES
    (1, 'Electronics'), (2, 'Home & Kitchen'), (3, 'Sports & Outdoors');

SET @seed = NOT EXISTS (SELECT 1 FROM Product WHERE ProductId = 1);

INSERT IGNORE INTO Product (ProductId, CategoryId, Priority, Name, Price, StarRating, Material, NetWeight, GrossWeight,
    Height, Width, DeliveryCharges, ItemModelNumber, SpecialProduct, UsageForm, ImageUrl, TermsAndCondition, DoNDonts, Description)
VALUES (1, 2, 1, 'Steel Water Bottle', 499.00, 4, 'Stainless steel', '350 g', '420 g', '26 cm', '7 cm', 40, 'WB-750',
    'No', 'Daily use', '/Content/sample.svg', '<p>Keeps drinks cold for 24 hours.</p>',
    '<p>Do hand wash. Don''t microwave.</p>', '<p>A 750 ml double-walled bottle.</p>');

INSERT INTO ProductImage (ProductId, ImageURL)
SELECT 1, '/Content/sample.svg' FROM DUAL WHERE @seed;
