// Tests of the Edit Product screen, run by `./run.sh test` against the program it started on 127.0.0.1:8080.
const { test, after } = require('node:test');
const assert = require('node:assert');
const { execFileSync } = require('node:child_process');

const base = 'http://127.0.0.1:8080';
const sql = (query) => execFileSync('mysql', ['-N', '-B', 'galaxy', '-e', query]).toString().trim();

const made = [];
after(() => made.length && sql(`DELETE FROM Product WHERE ProductId IN (${made})`));

function makeProduct() {
    const id = sql(`INSERT INTO Product (CategoryId, Priority, Name, Price, StarRating, ImageUrl)
        VALUES (3, 2, 'Test Kettle', 12.50, 3, '/Content/sample.svg'); SELECT LAST_INSERT_ID();`);
    const imageId = sql(`INSERT INTO ProductImage (ProductId, ImageURL) VALUES (${id}, '/Content/sample.svg?${id}');
        SELECT LAST_INSERT_ID();`);
    made.push(id);
    return { id, imageId };
}

async function openEdit(id) {
    const res = await fetch(`${base}/Products/Edit/${id}`);
    const html = await res.text();
    const token = /name="__RequestVerificationToken" type="hidden" value="([^"]+)"/.exec(html);
    return { status: res.status, html, token: token && token[1], cookie: res.headers.getSetCookie().map((c) => c.split(';')[0]).join('; ') };
}

async function postEdit(id, fields, files = []) {
    const page = await openEdit(id);
    const body = new FormData();
    const all = { __RequestVerificationToken: page.token, ProductId: id, Priority: 2, CategoryId: 1, Name: 'Saved Kettle',
        Price: '15.75', StarRating: '5', DeliveryCharges: '20', ImageUrl: '/Content/sample.svg', ...fields };
    for (const [name, value] of Object.entries(all)) {
        if (value !== undefined) body.append(name, value);
    }
    for (const [name, content, fileName] of files) body.append(name, new Blob([content]), fileName);
    const res = await fetch(`${base}/Products/Edit/${id}`, { method: 'POST', body, headers: { Cookie: page.cookie }, redirect: 'manual' });
    return { status: res.status, location: res.headers.get('location'), html: await res.text() };
}

test('opens a product from the product list for editing', async () => {
    const { id } = makeProduct();
    assert.match(await (await fetch(`${base}/Products/Index`)).text(), new RegExp(`href="/Products/Edit/${id}"`));
    const page = await openEdit(id);
    assert.equal(page.status, 200);
    assert.match(page.html, /id="Name" name="Name" type="text" value="Test Kettle"/);
    assert.match(page.html, /<option selected="selected" value="3">Sports &amp; Outdoors<\/option>/);
    assert.match(page.html, new RegExp(`<img src="/Content/sample.svg\\?${id}"`));
    assert.equal((await openEdit(987654)).status, 404);
    assert.equal((await fetch(`${base}/Products/Edit`)).status, 400);
});

test('saves the edit with its cover and gallery images', async () => {
    const { id } = makeProduct();
    const saved = await postEdit(id, { Description: '<p><b>Bold</b> kettle</p>' },
        [['ProductCoverImage', 'cover', 'cover.png'], ['MultipleImageUrl', 'one', 'one.png'], ['MultipleImageUrl', 'two', 'two.jpg']]);
    assert.equal(saved.status, 302);
    assert.equal(saved.location, '/');
    const [name, price, category, description, cover] = sql(`SELECT Name, Price, CategoryId, Description, ImageUrl FROM Product WHERE ProductId = ${id}`).split('\t');
    assert.deepEqual([name, price, category, description], ['Saved Kettle', '15.75', '1', '<p><b>Bold</b> kettle</p>']);
    assert.match(cover, /^\/Uploads\/\w+\.png$/);
    assert.equal(await (await fetch(base + cover)).text(), 'cover');
    const gallery = sql(`SELECT ImageURL FROM ProductImage WHERE ProductId = ${id} ORDER BY ImageId`).split('\n');
    assert.equal(gallery.length, 3);
    const html = (await openEdit(id)).html;
    for (const url of [cover, gallery[1], gallery[2]]) assert.ok(html.includes(`<img src="${url}"`), url);

    const kept = await postEdit(id, { ImageUrl: cover }, [['ProductCoverImage', '', ''], ['MultipleImageUrl', '', '']]);
    assert.equal(kept.status, 302);
    assert.equal(sql(`SELECT ImageUrl FROM Product WHERE ProductId = ${id}`), cover);
    assert.equal(sql(`SELECT COUNT(*) FROM ProductImage WHERE ProductId = ${id}`), '3');
});

test('refuses an invalid edit, HTML outside the editors, and a post without the anti-forgery token', async () => {
    const { id } = makeProduct();
    const invalid = await postEdit(id, { Price: 'abc' });
    assert.equal(invalid.status, 200);
    assert.match(invalid.html, /The value &#39;abc&#39; is not valid for Price\./);
    assert.match(invalid.html, /<option selected="selected" value="1">Electronics<\/option>/);
    assert.equal((await postEdit(id, { Name: '<b>Kettle</b>' })).status, 500);
    assert.equal((await postEdit(id, { __RequestVerificationToken: undefined })).status, 500);
    const notImage = await postEdit(id, {}, [['MultipleImageUrl', 'price list', 'price-list.html']]);
    assert.match(notImage.html, /Only image files \(.jpg, .jpeg, .png, .gif, .bmp, .webp\) can be uploaded\./);
    assert.equal(sql(`SELECT COUNT(*) FROM ProductImage WHERE ProductId = ${id}`), '1');
    assert.equal(sql(`SELECT Name FROM Product WHERE ProductId = ${id}`), 'Test Kettle');
});

test('deletes a gallery image', async () => {
    const { id, imageId } = makeProduct();
    const page = await openEdit(id);
    const remove = (ProductImageID, token = page.token) => fetch(`${base}/Products/DeleteProductImage`, {
        method: 'POST', headers: { Cookie: page.cookie }, body: new URLSearchParams({ ProductImageID, __RequestVerificationToken: token }) });
    assert.equal((await remove(imageId, '')).status, 500);
    assert.equal(sql(`SELECT COUNT(*) FROM ProductImage WHERE ImageId = ${imageId}`), '1');
    assert.equal(await (await remove(imageId)).text(), 'true');
    assert.doesNotMatch((await openEdit(id)).html, new RegExp(`DeleteProductImages\\('${imageId}'\\)`));
    assert.equal(await (await remove(987654)).text(), 'false');
});
