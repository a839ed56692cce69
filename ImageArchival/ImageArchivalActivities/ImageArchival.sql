-- Schema and stored procedures of the ImageArchival database, as used by ImageMetadataActivity, ImageDetailsActivity and RemoveImageDataActivity.
CREATE TABLE dbo.ImageMetadata (
    FileId      int IDENTITY(1,1) NOT NULL CONSTRAINT PK_ImageMetadata PRIMARY KEY,
    FileName    nvarchar(260) NULL,
    StoragePath nvarchar(1024) NULL,
    FileDate    datetime NOT NULL,
    FileSize    bigint NOT NULL
);
GO

CREATE TABLE dbo.ImageDetails (
    ImageDetailsId int IDENTITY(1,1) NOT NULL CONSTRAINT PK_ImageDetails PRIMARY KEY,
    FileId         int NOT NULL CONSTRAINT FK_ImageDetails_ImageMetadata REFERENCES dbo.ImageMetadata (FileId),
    Caption        nvarchar(max) NULL,
    Description    nvarchar(max) NULL,
    Username       nvarchar(256) NULL
);
GO

CREATE PROCEDURE dbo.InsertMetadata
    @FileName nvarchar(260), @StoragePath nvarchar(1024), @FileDate datetime, @FileSize bigint
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO dbo.ImageMetadata (FileName, StoragePath, FileDate, FileSize)
    VALUES (@FileName, @StoragePath, @FileDate, @FileSize);
    SELECT SCOPE_IDENTITY();
END
GO

CREATE PROCEDURE dbo.InsertDetails
    @FileId int, @Caption nvarchar(max) = NULL, @Description nvarchar(max) = NULL, @Username nvarchar(256) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO dbo.ImageDetails (FileId, Caption, Description, Username)
    VALUES (@FileId, @Caption, @Description, @Username);
    SELECT SCOPE_IDENTITY();
END
GO

CREATE PROCEDURE dbo.RemoveImage
    @FileId int
AS
BEGIN
    DELETE FROM dbo.ImageDetails WHERE FileId = @FileId;
    DELETE FROM dbo.ImageMetadata WHERE FileId = @FileId;
END
GO
