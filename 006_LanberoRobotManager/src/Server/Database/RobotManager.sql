-- The server's database on MariaDB: one table per entity set of RobotManagerEntities (its store model
-- RobotManagerEntities.ssdl), and the rows a first start needs and cannot make itself. Run it in an
-- empty database: mysql <database> < RobotManager.sql

CREATE TABLE `AETitles` (
  `AETitleId` INT NOT NULL AUTO_INCREMENT,
  `AETitleText` TEXT NOT NULL,
  `Description` TEXT NOT NULL,
  `PatientMediumTimeoutSecs` INT NOT NULL,
  `CollectionMediumTimeoutSecs` INT NOT NULL,
  `BackupMediumSeriesTimeoutSecs` INT NOT NULL,
  `CreatedDate` DATETIME(6) NULL,
  `LastModifiedDate` DATETIME(6) NULL,
  `IsPatientMediumEncrypted` TINYINT(1) NOT NULL,
  `IsCollectionMediumEncrypted` TINYINT(1) NOT NULL,
  `DoPatientMediumVerify` TINYINT(1) NOT NULL,
  `DoCollectionMediumVerify` TINYINT(1) NOT NULL,
  `PatientMediumUseLarger` TINYINT(1) NOT NULL,
  `CollectionMediumUseLarger` TINYINT(1) NOT NULL,
  `PatientMediumPriority` INT NOT NULL,
  `CollectionMediumPriority` INT NOT NULL,
  `ClientId` INT NULL,
  `CollectionMediumSizeTypeId` INT NULL,
  `CollectionMediumCoverId` INT NULL,
  `CollectionMediumPasswordPrintoutLabelId` INT NULL,
  `PatientMediumSizeTypeId` INT NULL,
  `PatientMediumCoverId` INT NULL,
  `PatientMediumPasswordPrintoutLabelId` INT NULL,
  PRIMARY KEY (`AETitleId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `Clients` (
  `ClientId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NOT NULL,
  `CultureInfo` TEXT NOT NULL,
  `Institute` TEXT NOT NULL,
  `PhysiciansName` TEXT NOT NULL,
  `City` TEXT NOT NULL,
  `Address` TEXT NOT NULL,
  `Phone` TEXT NOT NULL,
  `Fax` TEXT NOT NULL,
  `TeleRadiology` TEXT NOT NULL,
  `ReferringPhysician` TEXT NOT NULL,
  `IsSuperClient` TINYINT(1) NOT NULL,
  `BackupMediumPriority` INT NOT NULL,
  `EMail` TEXT NULL,
  `PostalCode` TEXT NULL,
  `UrlWebsite` TEXT NULL,
  `CreatedDate` DATETIME(6) NULL,
  `LastModifiedDate` DATETIME(6) NULL,
  `BackupMinFillLevel` INT NOT NULL,
  `IsBackupMediumEncrypted` TINYINT(1) NOT NULL,
  `DoBackupMediumVerify` TINYINT(1) NOT NULL,
  `TimeoutInSecs` INT NOT NULL,
  `DoVerify` TINYINT(1) NOT NULL,
  `UseLargerMedium` TINYINT(1) NOT NULL,
  `IsEncrypted` TINYINT(1) NOT NULL,
  `MediumPriority` INT NOT NULL,
  `BackupMediumCoverId` INT NULL,
  `BackupMediumPasswordPrintoutLabelId` INT NULL,
  `BackupMediumSizeTypeId` INT NULL,
  `MediumCoverId` INT NULL,
  `MediumSizeTypeId` INT NULL,
  `MediumPasswordPrintoutLabelId` INT NULL,
  PRIMARY KEY (`ClientId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `CoverFormats` (
  `CoverFormatId` INT NOT NULL AUTO_INCREMENT,
  `LabelFilePath` TEXT NOT NULL,
  `Description` TEXT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `FileExists` TINYINT(1) NOT NULL,
  PRIMARY KEY (`CoverFormatId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `Devices` (
  `DeviceId` INT NOT NULL AUTO_INCREMENT,
  `Type` TEXT NOT NULL,
  `Description` TEXT NOT NULL,
  `Image` LONGBLOB NOT NULL,
  `IsSelected` TINYINT(1) NOT NULL,
  `CreatedDate` DATETIME(6) NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `Brandtype` TEXT NOT NULL,
  `IsVisible` TINYINT(1) NOT NULL,
  PRIMARY KEY (`DeviceId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `DeviceBins` (
  `DeviceBinId` INT NOT NULL AUTO_INCREMENT,
  `IsInput` TINYINT(1) NOT NULL,
  `IsOutput` TINYINT(1) NOT NULL,
  `BinNumber` INT NOT NULL,
  `IsCurrentRoleOutput` TINYINT(1) NOT NULL,
  `Description` TEXT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `DeviceId` INT NULL,
  `LoadedMediaSizeTypeId` INT NULL,
  PRIMARY KEY (`DeviceBinId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `MediaSizeTypes` (
  `MediumSizeTypeId` INT NOT NULL AUTO_INCREMENT,
  `Description` TEXT NOT NULL,
  `SizeInMb` INT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  PRIMARY KEY (`MediumSizeTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `Mediums` (
  `MediumId` INT NOT NULL AUTO_INCREMENT,
  `MediumImagePath` TEXT NOT NULL,
  `LabelFilePath` TEXT NOT NULL,
  `VolumeId` TEXT NOT NULL,
  `StateOrd` INT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `ErrorString` TEXT NULL,
  `Progress` INT NOT NULL,
  `MediaSizeTypeId` INT NULL,
  `OrderId` INT NULL,
  PRIMARY KEY (`MediumId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `MediumTypes` (
  `MediumTypeId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NOT NULL,
  `Description` TEXT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  PRIMARY KEY (`MediumTypeId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `Orders` (
  `OrderId` INT NOT NULL AUTO_INCREMENT,
  `LastDataReceivedAt` DATETIME(6) NULL,
  `StateOrd` INT NOT NULL,
  `AETile` TEXT NOT NULL,
  `PriorityOrd` INT NOT NULL,
  `PatientName` TEXT NULL,
  `TotalDataSize` BIGINT NOT NULL,
  `TimeoutInSecs` INT NOT NULL,
  `UseLargerMedium` TINYINT(1) NOT NULL,
  `Password` TEXT NULL,
  `Identifier` TEXT NOT NULL,
  `CurrentOperationOrd` INT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `IsEncrypted` TINYINT(1) NOT NULL,
  `ReceivedDataDirectory` TEXT NULL,
  `MediaImageDirectory` TEXT NULL,
  `DoVerify` TINYINT(1) NOT NULL,
  `TotalSopCount` INT NOT NULL,
  `PatientId` TEXT NULL,
  `DetailInfos` TEXT NOT NULL,
  `ClientId` INT NULL,
  `CoverFormatId` INT NULL,
  `MediaSizeTypeId` INT NULL,
  `MediumTypeId` INT NULL,
  `PasswordPrintoutLabelId` INT NULL,
  PRIMARY KEY (`OrderId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `PortMappings` (
  `PortMappingId` INT NOT NULL AUTO_INCREMENT,
  `Port` INT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `MediumTypeId` INT NULL,
  PRIMARY KEY (`PortMappingId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `SopInstance` (
  `SopInstanceId` INT NOT NULL AUTO_INCREMENT,
  `PatientName` TEXT NULL,
  `PatientId` TEXT NULL,
  `PatientsBirthdate` DATETIME(6) NULL,
  `StudyInstanceUid` TEXT NULL,
  `StudyDescription` TEXT NULL,
  `StudyDate` DATETIME(6) NULL,
  `SeriesInstanceUid` TEXT NULL,
  `SeriesDescription` TEXT NULL,
  `SeriesDate` DATETIME(6) NULL,
  `SopInstanceUid` TEXT NULL,
  `ReceivedOn` DATETIME(6) NULL,
  `FilePath` TEXT NULL,
  `ThumbnailPath` TEXT NULL,
  `SizeOnDisk` BIGINT NULL,
  `UncompressedSize` BIGINT NULL,
  `IsArchiveData` TINYINT(1) NOT NULL,
  `Modality` TEXT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `InstanceNumber` INT NULL,
  `ClientId` INT NULL,
  `MediumId` INT NULL,
  `OrderId` INT NULL,
  PRIMARY KEY (`SopInstanceId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `Values` (
  `ValueId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NOT NULL,
  `Value` TEXT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  PRIMARY KEY (`ValueId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `PasswordPrinter` (
  `PasswordPrinterId` INT NOT NULL AUTO_INCREMENT,
  `Name` TEXT NOT NULL,
  `IsSelected` TINYINT(1) NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  PRIMARY KEY (`PasswordPrinterId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `Password` (
  `PasswordID` INT NOT NULL AUTO_INCREMENT,
  `PatientName` TEXT NOT NULL,
  `DateOfBirth` DATETIME(6) NOT NULL,
  `PatientID` TEXT NOT NULL,
  `ThePassword` TEXT NOT NULL,
  `OrderID` INT NOT NULL,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `OrderIdentifier` TEXT NOT NULL,
  PRIMARY KEY (`PasswordID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `DatabaseVersion` (
  `Version` VARCHAR(50) NOT NULL,
  PRIMARY KEY (`Version`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE `PasswordPrintoutLabels` (
  `PasswordPrintoutLabelId` INT NOT NULL AUTO_INCREMENT,
  `CreatedDate` DATETIME(6) NOT NULL,
  `LastModifiedDate` DATETIME(6) NOT NULL,
  `LabelFilePath` TEXT NOT NULL,
  `Description` TEXT NOT NULL,
  `FileExists` TINYINT(1) NOT NULL,
  PRIMARY KEY (`PasswordPrintoutLabelId`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

ALTER TABLE `AETitles` ADD CONSTRAINT `FK_AETitle_Client` FOREIGN KEY (`ClientId`) REFERENCES `Clients` (`ClientId`);
ALTER TABLE `AETitles` ADD CONSTRAINT `FK_AETitle_CollectionMediaSizeType` FOREIGN KEY (`CollectionMediumSizeTypeId`) REFERENCES `MediaSizeTypes` (`MediumSizeTypeId`);
ALTER TABLE `AETitles` ADD CONSTRAINT `FK_AETitle_CollectionMediumCover` FOREIGN KEY (`CollectionMediumCoverId`) REFERENCES `CoverFormats` (`CoverFormatId`);
ALTER TABLE `AETitles` ADD CONSTRAINT `FK_AETitle_CollectionPPL` FOREIGN KEY (`CollectionMediumPasswordPrintoutLabelId`) REFERENCES `PasswordPrintoutLabels` (`PasswordPrintoutLabelId`);
ALTER TABLE `AETitles` ADD CONSTRAINT `FK_AETitle_PatientMediaSizeType` FOREIGN KEY (`PatientMediumSizeTypeId`) REFERENCES `MediaSizeTypes` (`MediumSizeTypeId`);
ALTER TABLE `AETitles` ADD CONSTRAINT `FK_AETitle_PatientMediumCover` FOREIGN KEY (`PatientMediumCoverId`) REFERENCES `CoverFormats` (`CoverFormatId`);
ALTER TABLE `AETitles` ADD CONSTRAINT `FK_AETitle_PatientPPL` FOREIGN KEY (`PatientMediumPasswordPrintoutLabelId`) REFERENCES `PasswordPrintoutLabels` (`PasswordPrintoutLabelId`);
ALTER TABLE `Clients` ADD CONSTRAINT `FK_Client_BackupMediumCover` FOREIGN KEY (`BackupMediumCoverId`) REFERENCES `CoverFormats` (`CoverFormatId`);
ALTER TABLE `Clients` ADD CONSTRAINT `FK_Client_BackupMediumPPL` FOREIGN KEY (`BackupMediumPasswordPrintoutLabelId`) REFERENCES `PasswordPrintoutLabels` (`PasswordPrintoutLabelId`);
ALTER TABLE `Clients` ADD CONSTRAINT `FK_Client_BackupMediumSizeType` FOREIGN KEY (`BackupMediumSizeTypeId`) REFERENCES `MediaSizeTypes` (`MediumSizeTypeId`);
ALTER TABLE `Clients` ADD CONSTRAINT `FK_Client_CoverFormat` FOREIGN KEY (`MediumCoverId`) REFERENCES `CoverFormats` (`CoverFormatId`);
ALTER TABLE `Clients` ADD CONSTRAINT `FK_Client_MediaSizeType` FOREIGN KEY (`MediumSizeTypeId`) REFERENCES `MediaSizeTypes` (`MediumSizeTypeId`);
ALTER TABLE `Clients` ADD CONSTRAINT `FK_Client_MediumPPL` FOREIGN KEY (`MediumPasswordPrintoutLabelId`) REFERENCES `PasswordPrintoutLabels` (`PasswordPrintoutLabelId`);
ALTER TABLE `DeviceBins` ADD CONSTRAINT `FK_DeviceBin_Device` FOREIGN KEY (`DeviceId`) REFERENCES `Devices` (`DeviceId`);
ALTER TABLE `DeviceBins` ADD CONSTRAINT `FK_DeviceBin_MediaSizeType` FOREIGN KEY (`LoadedMediaSizeTypeId`) REFERENCES `MediaSizeTypes` (`MediumSizeTypeId`);
ALTER TABLE `Mediums` ADD CONSTRAINT `FK_Medium_MediaSizeType` FOREIGN KEY (`MediaSizeTypeId`) REFERENCES `MediaSizeTypes` (`MediumSizeTypeId`);
ALTER TABLE `Mediums` ADD CONSTRAINT `FK_Medium_Order` FOREIGN KEY (`OrderId`) REFERENCES `Orders` (`OrderId`);
ALTER TABLE `Orders` ADD CONSTRAINT `FK_Order_Client` FOREIGN KEY (`ClientId`) REFERENCES `Clients` (`ClientId`);
ALTER TABLE `Orders` ADD CONSTRAINT `FK_Order_CoverFormat` FOREIGN KEY (`CoverFormatId`) REFERENCES `CoverFormats` (`CoverFormatId`);
ALTER TABLE `Orders` ADD CONSTRAINT `FK_Order_MediaSizeType` FOREIGN KEY (`MediaSizeTypeId`) REFERENCES `MediaSizeTypes` (`MediumSizeTypeId`);
ALTER TABLE `Orders` ADD CONSTRAINT `FK_Order_MediumType` FOREIGN KEY (`MediumTypeId`) REFERENCES `MediumTypes` (`MediumTypeId`);
ALTER TABLE `Orders` ADD CONSTRAINT `FK_Order_PasswordPrintoutLabel` FOREIGN KEY (`PasswordPrintoutLabelId`) REFERENCES `PasswordPrintoutLabels` (`PasswordPrintoutLabelId`);
ALTER TABLE `PortMappings` ADD CONSTRAINT `FK_PortMapping_MediumType` FOREIGN KEY (`MediumTypeId`) REFERENCES `MediumTypes` (`MediumTypeId`);
ALTER TABLE `SopInstance` ADD CONSTRAINT `FK_SopInstance_Client` FOREIGN KEY (`ClientId`) REFERENCES `Clients` (`ClientId`);
ALTER TABLE `SopInstance` ADD CONSTRAINT `FK_SopInstance_Medium` FOREIGN KEY (`MediumId`) REFERENCES `Mediums` (`MediumId`);
ALTER TABLE `SopInstance` ADD CONSTRAINT `FK_SopInstance_Order` FOREIGN KEY (`OrderId`) REFERENCES `Orders` (`OrderId`);

-- The database version this server requires (RobotManagerServer.RequiredDatabaseVersion).
INSERT INTO `DatabaseVersion` (`Version`) VALUES ('3.2');

-- The medium types, told apart by their names (patient, collection, backup), and the DICOM port of each.
INSERT INTO `MediumTypes` (`MediumTypeId`, `Name`, `Description`, `CreatedDate`, `LastModifiedDate`) VALUES
  (1, 'PatientMedium', 'Patient medium', NOW(6), NOW(6)),
  (2, 'CollectionMedium', 'Collection medium', NOW(6), NOW(6)),
  (3, 'BackupMedium', 'Backup medium', NOW(6), NOW(6));
INSERT INTO `PortMappings` (`Port`, `MediumTypeId`, `CreatedDate`, `LastModifiedDate`) VALUES
  (11112, 1, NOW(6), NOW(6)),
  (11113, 2, NOW(6), NOW(6)),
  (11114, 3, NOW(6), NOW(6));

-- The media sizes the robot burns (the burn job's disc type follows the size: 700 CD, 4700 DVD, 8500 DVD DL, larger Blu-ray).
INSERT INTO `MediaSizeTypes` (`Description`, `SizeInMb`, `CreatedDate`, `LastModifiedDate`) VALUES
  ('CD 700 MB', 700, NOW(6), NOW(6)),
  ('DVD 4.7 GB', 4700, NOW(6), NOW(6)),
  ('DVD DL 8.5 GB', 8500, NOW(6), NOW(6)),
  ('Blu-ray 25 GB', 25000, NOW(6), NOW(6));
