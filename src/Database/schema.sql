-- Schema for MariaDB/MySQL: Identity's tables (ApplicationDbContext, with the extra columns of
-- ApplicationUser and ApplicationRole) and the content tables (FertiltyContext). Ids are GUID
-- strings; Status is 1 active, 0 inactive, -1 deleted. Safe to load again.

CREATE TABLE IF NOT EXISTS `AspNetRoles` (
    `Id` varchar(255) NOT NULL,
    `ShortDescription` longtext NULL,
    `Status` smallint NOT NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedOn` datetime(6) NULL,
    `Name` varchar(256) NULL,
    `NormalizedName` varchar(256) NULL,
    `ConcurrencyStamp` longtext NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `AspNetUsers` (
    `Id` varchar(255) NOT NULL,
    `FirstName` longtext NULL,
    `LastName` longtext NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    `UserName` varchar(256) NULL,
    `NormalizedUserName` varchar(256) NULL,
    `Email` varchar(256) NULL,
    `NormalizedEmail` varchar(256) NULL,
    `EmailConfirmed` tinyint(1) NOT NULL,
    `PasswordHash` longtext NULL,
    `SecurityStamp` longtext NULL,
    `ConcurrencyStamp` longtext NULL,
    `PhoneNumber` longtext NULL,
    `PhoneNumberConfirmed` tinyint(1) NOT NULL,
    `TwoFactorEnabled` tinyint(1) NOT NULL,
    `LockoutEnd` datetime NULL,
    `LockoutEnabled` tinyint(1) NOT NULL,
    `AccessFailedCount` int NOT NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `AspNetRoleClaims` (
    `Id` int NOT NULL AUTO_INCREMENT,
    `RoleId` varchar(255) NOT NULL,
    `ClaimType` longtext NULL,
    `ClaimValue` longtext NULL,
    PRIMARY KEY (`Id`),
    CONSTRAINT `FK_AspNetRoleClaims_AspNetRoles_RoleId` FOREIGN KEY (`RoleId`) REFERENCES `AspNetRoles` (`Id`) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS `AspNetUserClaims` (
    `Id` int NOT NULL AUTO_INCREMENT,
    `UserId` varchar(255) NOT NULL,
    `ClaimType` longtext NULL,
    `ClaimValue` longtext NULL,
    PRIMARY KEY (`Id`),
    CONSTRAINT `FK_AspNetUserClaims_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS `AspNetUserLogins` (
    `LoginProvider` varchar(255) NOT NULL,
    `ProviderKey` varchar(255) NOT NULL,
    `ProviderDisplayName` longtext NULL,
    `UserId` varchar(255) NOT NULL,
    PRIMARY KEY (`LoginProvider`, `ProviderKey`),
    CONSTRAINT `FK_AspNetUserLogins_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS `AspNetUserRoles` (
    `UserId` varchar(255) NOT NULL,
    `RoleId` varchar(255) NOT NULL,
    PRIMARY KEY (`UserId`, `RoleId`),
    CONSTRAINT `FK_AspNetUserRoles_AspNetRoles_RoleId` FOREIGN KEY (`RoleId`) REFERENCES `AspNetRoles` (`Id`) ON DELETE CASCADE,
    CONSTRAINT `FK_AspNetUserRoles_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS `AspNetUserTokens` (
    `UserId` varchar(255) NOT NULL,
    `LoginProvider` varchar(255) NOT NULL,
    `Name` varchar(255) NOT NULL,
    `Value` longtext NULL,
    PRIMARY KEY (`UserId`, `LoginProvider`, `Name`),
    CONSTRAINT `FK_AspNetUserTokens_AspNetUsers_UserId` FOREIGN KEY (`UserId`) REFERENCES `AspNetUsers` (`Id`) ON DELETE CASCADE
);

CREATE INDEX IF NOT EXISTS `IX_AspNetRoleClaims_RoleId` ON `AspNetRoleClaims` (`RoleId`);

CREATE UNIQUE INDEX IF NOT EXISTS `RoleNameIndex` ON `AspNetRoles` (`NormalizedName`);

CREATE INDEX IF NOT EXISTS `IX_AspNetUserClaims_UserId` ON `AspNetUserClaims` (`UserId`);

CREATE INDEX IF NOT EXISTS `IX_AspNetUserLogins_UserId` ON `AspNetUserLogins` (`UserId`);

CREATE INDEX IF NOT EXISTS `IX_AspNetUserRoles_RoleId` ON `AspNetUserRoles` (`RoleId`);

CREATE INDEX IF NOT EXISTS `EmailIndex` ON `AspNetUsers` (`NormalizedEmail`);

CREATE UNIQUE INDEX IF NOT EXISTS `UserNameIndex` ON `AspNetUsers` (`NormalizedUserName`);

CREATE TABLE IF NOT EXISTS `AboutUs` (
    `Id` varchar(255) NOT NULL,
    `Title` longtext NULL,
    `Name` longtext NULL,
    `Designation` longtext NULL,
    `Description` longtext NULL,
    `Address` longtext NULL,
    `Phone` longtext NULL,
    `MemberId` longtext NULL,
    `SeoUrl` longtext NULL,
    `DisplayOrder` int NOT NULL,
    `ShowOnPage` longtext NULL,
    `MetaTitle` longtext NULL,
    `MetaDescription` longtext NULL,
    `PageFooter` longtext NULL,
    `PopupContent` longtext NULL,
    `OgTitle` longtext NULL,
    `OgDescription` longtext NULL,
    `TwitterTitle` longtext NULL,
    `TwitterDescription` longtext NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `AdminAccess` (
    `Id` varchar(255) NOT NULL,
    `Name` longtext NULL,
    `DisplayOrder` int NOT NULL,
    `Status` smallint NOT NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `BlogCategory` (
    `Id` varchar(255) NOT NULL,
    `Name` longtext NULL,
    `DisplayOrder` int NOT NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `Cmsmanagement` (
    `Id` varchar(255) NOT NULL,
    `Title` longtext NULL,
    `PageKey` longtext NULL,
    `MenuTitle` longtext NULL,
    `MenuContent` longtext NULL,
    `BannerContent` longtext NULL,
    `BannerFooterTitle` longtext NULL,
    `CheckPointsTabs` longtext NULL,
    `HowItWorksContent` longtext NULL,
    `PageContent` longtext NULL,
    `ReviewContent` longtext NULL,
    `ReviewTitle` longtext NULL,
    `PageFooter` longtext NULL,
    `PageType` smallint NOT NULL,
    `DisplayOrder` int NOT NULL,
    `SeoUrl` longtext NULL,
    `SectionDisplayOrder` longtext NULL,
    `ShowInMobile` smallint NOT NULL,
    `ShowInDesktop` smallint NOT NULL,
    `ShowOnHome` smallint NOT NULL,
    `ParentPages` longtext NULL,
    `MetaTitle` longtext NULL,
    `MetaDescription` longtext NULL,
    `OgTitle` longtext NULL,
    `OgDescription` longtext NULL,
    `TwitterTitle` longtext NULL,
    `TwitterDescription` longtext NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `CmsMenuManagement` (
    `Id` varchar(255) NOT NULL,
    `MenuId` longtext NULL,
    `MenuHeading` longtext NULL,
    `MenuTitle` longtext NULL,
    `Content` longtext NULL,
    `Page` longtext NULL,
    `NavigationUrl` smallint NULL,
    `SeoUrl` longtext NULL,
    `DisplayOrder` int NULL,
    `IncludeInSitemap` smallint NOT NULL,
    `ShowAtTheTop` smallint NULL,
    `ShowAtTheBottom` smallint NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `FaqCategory` (
    `Id` varchar(255) NOT NULL,
    `Name` longtext NULL,
    `DisplayOrder` int NOT NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `FaqManagement` (
    `Id` varchar(255) NOT NULL,
    `Question` longtext NULL,
    `Answer` longtext NULL,
    `Category` longtext NULL,
    `FaqType` smallint NOT NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `ImageManagement` (
    `Id` varchar(255) NOT NULL,
    `ReferenceId` longtext NULL,
    `ItemType` smallint NOT NULL,
    `Name` longtext NULL,
    `FileType` longtext NULL,
    `Url` longtext NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `MenuMaster` (
    `Id` varchar(255) NOT NULL,
    `CmsPage` longtext NULL,
    `Status` smallint NOT NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `SiteSettings` (
    `Id` varchar(255) NOT NULL,
    `SiteKey` longtext NULL,
    `Value` longtext NULL,
    `ContentType` longtext NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `SliderMaster` (
    `Id` varchar(255) NOT NULL,
    `ReferencePageKey` longtext NULL,
    `Header` longtext NULL,
    `DisplayType` smallint NOT NULL,
    `SliderType` smallint NOT NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE IF NOT EXISTS `Blogs` (
    `Id` varchar(255) NOT NULL,
    `Title` longtext NULL,
    `AuthorName` longtext NULL,
    `BlogCategoryId` varchar(255) NULL,
    `Content` longtext NULL,
    `MetaTitle` longtext NULL,
    `MetaDescription` longtext NULL,
    `OgTitle` longtext NULL,
    `OgDescription` longtext NULL,
    `TwitterTitle` longtext NULL,
    `TwitterDescription` longtext NULL,
    `PostDate` datetime(6) NOT NULL,
    `IsFirstShow` smallint NOT NULL,
    `SeoUrl` longtext NULL,
    `DisplayOrder` int NOT NULL,
    `HashTags` longtext NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`),
    CONSTRAINT `FK_Blogs_BlogCategory_BlogCategoryId` FOREIGN KEY (`BlogCategoryId`) REFERENCES `BlogCategory` (`Id`)
);

CREATE TABLE IF NOT EXISTS `CmsTabManagement` (
    `Id` varchar(255) NOT NULL,
    `Header` longtext NULL,
    `CmsId` varchar(255) NULL,
    `TabType` smallint NOT NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`),
    CONSTRAINT `FK_CmsTabManagement_Cmsmanagement_CmsId` FOREIGN KEY (`CmsId`) REFERENCES `Cmsmanagement` (`Id`)
);

CREATE TABLE IF NOT EXISTS `SliderItems` (
    `Id` varchar(255) NOT NULL,
    `SliderMasterId` varchar(255) NULL,
    `Content` longtext NULL,
    `DisplayOrder` int NOT NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`),
    CONSTRAINT `FK_SliderItems_SliderMaster_SliderMasterId` FOREIGN KEY (`SliderMasterId`) REFERENCES `SliderMaster` (`Id`)
);

CREATE TABLE IF NOT EXISTS `CmsTabItems` (
    `Id` varchar(255) NOT NULL,
    `TabId` varchar(255) NULL,
    `Title` longtext NULL,
    `Content` longtext NULL,
    `DisplayOrder` int NULL,
    `Status` smallint NOT NULL,
    `CreatedBy` longtext NULL,
    `CreatedOn` datetime(6) NULL,
    `UpdatedBy` longtext NULL,
    `UpdatedOn` datetime(6) NULL,
    PRIMARY KEY (`Id`),
    CONSTRAINT `FK_CmsTabItems_CmsTabManagement_TabId` FOREIGN KEY (`TabId`) REFERENCES `CmsTabManagement` (`Id`)
);

CREATE INDEX IF NOT EXISTS `IX_Blogs_BlogCategoryId` ON `Blogs` (`BlogCategoryId`);

CREATE INDEX IF NOT EXISTS `IX_CmsTabItems_TabId` ON `CmsTabItems` (`TabId`);

CREATE INDEX IF NOT EXISTS `IX_CmsTabManagement_CmsId` ON `CmsTabManagement` (`CmsId`);

CREATE INDEX IF NOT EXISTS `IX_SliderItems_SliderMasterId` ON `SliderItems` (`SliderMasterId`);
