-- The site's tables and seed rows (T-SQL). The SQL Server stand-in runs this when it creates a new database.
CREATE TABLE Articles (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NOT NULL,
    Author nvarchar(256) NULL,
    Date datetime NOT NULL,
    Body nvarchar(max) NULL,
    JPG nvarchar(260) NULL,
    Animal nvarchar(50) NOT NULL
);

CREATE TABLE Tags (
    Id int IDENTITY(1,1) PRIMARY KEY,
    TagName nvarchar(50) NOT NULL,
    Animal nvarchar(50) NOT NULL
);

CREATE TABLE TagAdviceJunction (
    Tag_FKid int NOT NULL,
    Advice_FKid int NOT NULL
);

CREATE TABLE Comments (
    Id int IDENTITY(1,1) PRIMARY KEY,
    ComAuthor nvarchar(100) NULL,
    Comment nvarchar(max) NULL,
    Date datetime NOT NULL,
    Animal nvarchar(50) NOT NULL
);

CREATE TABLE CommentAdviceJunction (
    Comment_FKid int NOT NULL,
    Advice_FKid int NOT NULL
);

CREATE TABLE Products (
    Id int IDENTITY(1,1) PRIMARY KEY,
    ProdName nvarchar(100) NOT NULL,
    Supplier nvarchar(100) NULL,
    Price float NULL,
    Rating float NULL,
    Animal nvarchar(50) NOT NULL,
    Picture nvarchar(260) NULL
);

CREATE TABLE Ratings (
    fk_User nvarchar(128) NOT NULL,
    Rating real NOT NULL,
    fk_Product int NOT NULL
);

CREATE TABLE AspNetUsers (
    Id nvarchar(128) NOT NULL PRIMARY KEY,
    UserName nvarchar(256) NOT NULL,
    Email nvarchar(256) NULL,
    PasswordHash nvarchar(max) NULL,
    LockoutEnabled bit NOT NULL,
    LockoutEndDateUtc datetime NULL,
    AccessFailedCount int NOT NULL
);

INSERT INTO Articles (Title, Author, Date, Body, JPG, Animal) VALUES
    ('Setting up a hamster cage', 'Site team', '2016-03-01 10:00:00', 'A hamster needs a large cage with deep bedding to burrow in, a wheel and a place to hide.', NULL, 'Hamster'),
    ('What hamsters eat', 'Site team', '2016-03-08 10:00:00', 'Feed a good hamster mix, a little fresh vegetable every day and always fresh water.', NULL, 'Hamster'),
    ('Guinea pigs need vitamin C', 'Site team', '2016-03-02 10:00:00', 'Guinea pigs cannot make their own vitamin C: give fresh vegetables and pellets with vitamin C every day.', NULL, 'Guinea Pig'),
    ('Keeping guinea pigs together', 'Site team', '2016-03-09 10:00:00', 'Guinea pigs are social animals and are happiest in pairs or small groups.', NULL, 'Guinea Pig'),
    ('A tank for gerbils', 'Site team', '2016-03-03 10:00:00', 'Gerbils dig: a glass tank with deep bedding suits them better than a barred cage.', NULL, 'Gerbil'),
    ('Gerbil sand baths', 'Site team', '2016-03-10 10:00:00', 'Give your gerbils a dish of chinchilla sand to bathe in and keep their coats clean.', NULL, 'Gerbil');

INSERT INTO Tags (TagName, Animal) VALUES
    ('housing', 'Hamster'),
    ('food', 'Hamster'),
    ('health', 'Guinea Pig'),
    ('social', 'Guinea Pig'),
    ('housing', 'Gerbil'),
    ('grooming', 'Gerbil');

INSERT INTO TagAdviceJunction (Tag_FKid, Advice_FKid) VALUES
    (1, 1), (2, 2), (3, 3), (4, 4), (5, 5), (6, 6);

INSERT INTO Products (ProdName, Supplier, Price, Rating, Animal, Picture) VALUES
    ('Hay rack', 'PetCo', 59, NULL, 'Guinea Pig', NULL),
    ('Digging tank', 'Zoo Shop', 399, NULL, 'Gerbil', NULL),
    ('Silent wheel', 'Zoo Shop', 149, NULL, 'Hamster', NULL),
    ('Guinea pig pellets', 'PetCo', 89, NULL, 'Guinea Pig', NULL),
    ('Chinchilla sand', 'PetCo', 49, NULL, 'Gerbil', NULL),
    ('Hamster house', 'Zoo Shop', 79, NULL, 'Hamster', NULL),
    ('Guinea pig hutch', 'Zoo Shop', 1299, NULL, 'Guinea Pig', NULL),
    ('Gerbil chews', 'PetCo', 29, NULL, 'Gerbil', NULL),
    ('Hamster food mix', 'PetCo', 39, NULL, 'Hamster', NULL);
