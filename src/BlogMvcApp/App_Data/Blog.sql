CREATE TABLE IF NOT EXISTS Categories (Id INTEGER PRIMARY KEY, KategoriAdi TEXT);
CREATE TABLE IF NOT EXISTS Blogs (Id INTEGER PRIMARY KEY, Baslik TEXT, BaslikEn TEXT, Aciklama TEXT, AciklamaEn TEXT, Resim TEXT, İcerik TEXT, İcerikEn TEXT,
  EklenmeTarihi DATETIME NOT NULL, OnayAlani BIT NOT NULL, CategoryId INTEGER NOT NULL REFERENCES Categories (Id));
INSERT OR IGNORE INTO Categories VALUES (1, 'Yazılım'), (2, 'Seyahat'), (3, 'Kitap');
