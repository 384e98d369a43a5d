-- The site's database. The SQL Server stand-in in stubs/SqlServer creates a new database from this
-- script when its file does not exist yet.
CREATE TABLE CourseRegistrationUsers (
    Id int IDENTITY(1,1) PRIMARY KEY,
    FirstName nvarchar(100) NULL,
    LastName nvarchar(100) NULL,
    Login nvarchar(100) NULL
)

CREATE TABLE Courses (
    Id int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(500) NULL,
    DateAndTime nvarchar(500) NULL,
    RegistrationStartDate datetime NULL,
    RegistrationEndDate datetime NULL,
    Description ntext NULL,
    ConfirmationMessage ntext NULL,
    BannerImage ntext NULL,
    UsesVoucher bit NOT NULL DEFAULT 0,
    SubmitterAction nvarchar(50) NULL,
    AdminEmail nvarchar(100) NULL
)

CREATE TABLE Forms (
    Id int IDENTITY(1,1) PRIMARY KEY,
    CourseId int NULL,
    LastFormScopeUniqueId int NOT NULL DEFAULT 0
)

CREATE TABLE Objects (
    Id int IDENTITY(1,1) PRIMARY KEY,
    FormId int NULL,
    ObjectType nvarchar(100) NULL,
    Name nvarchar(100) NULL,
    Position int NOT NULL DEFAULT 0,
    Fields ntext NULL,
    Properties ntext NULL
)

CREATE TABLE Submissions (
    Id int IDENTITY(1,1) PRIMARY KEY,
    FormId int NULL,
    ApplicationComplete bit NULL,
    ApplicantNotified datetime NULL,
    ApplicantAccepted bit NULL,
    ApplicantOnWaitList bit NULL,
    ApplicantDeclined bit NULL,
    SupportingMaterialsOneReceived bit NULL,
    SupportingMaterialsOneType nvarchar(100) NULL,
    SupportingMaterialsTwoReceived bit NULL,
    SupportingMaterialsTwoType nvarchar(100) NULL,
    SupportingMaterialsThreeReceived bit NULL,
    SupportingMaterialsThreeType nvarchar(100) NULL,
    LetterOfRecommendationOneReceived bit NULL,
    LetterOfRecommendationTwoReceived bit NULL,
    LetterOfRecommendationThreeReceived bit NULL,
    PaymentReceived bit NULL,
    PaymentType nvarchar(50) NULL,
    ReceiptSent bit NULL,
    Notes nvarchar(4000) NULL,
    SubmittedBy int NULL,
    SubmittedOn datetime NULL,
    ModifiedBy int NULL,
    ModifiedOn datetime NULL,
    IpAddress nvarchar(50) NULL
)

CREATE TABLE SubmissionValues (
    Id int IDENTITY(1,1) PRIMARY KEY,
    SubmissionId int NULL,
    FieldId int NULL,
    ObjectId int NULL,
    FormId int NULL,
    IntValue int NULL,
    StringValue ntext NULL,
    BoolValue bit NULL,
    DateTimeValue datetime NULL
)

-- The staff user that AutoLoginUserId names.
INSERT INTO CourseRegistrationUsers (FirstName, LastName, Login) VALUES ('Site', 'Administrator', 'admin')
