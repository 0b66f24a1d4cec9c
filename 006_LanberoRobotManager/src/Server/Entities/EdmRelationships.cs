/*
 * The model's relationships for the attribute-based mapping of the entity classes: each association
 * of RobotManagerEntities.csdl, its "one" end (0..1) first, then its "many" end. The role names are
 * the entity type names, as the navigation properties name them.
 */
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects.DataClasses;
using Lanbero.RobotManager.Server.Entities;

[assembly: EdmSchema]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_AETitle_Client", "Client", RelationshipMultiplicity.ZeroOrOne, typeof(Client), "AETitle", RelationshipMultiplicity.Many, typeof(AETitle))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_AETitle_CollectionMediaSizeType", "MediaSizeType", RelationshipMultiplicity.ZeroOrOne, typeof(MediaSizeType), "AETitle", RelationshipMultiplicity.Many, typeof(AETitle))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_AETitle_PatientMediaSizeType", "MediaSizeType", RelationshipMultiplicity.ZeroOrOne, typeof(MediaSizeType), "AETitle", RelationshipMultiplicity.Many, typeof(AETitle))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_AETitle_CollectionMediumCover", "CoverFormat", RelationshipMultiplicity.ZeroOrOne, typeof(CoverFormat), "AETitle", RelationshipMultiplicity.Many, typeof(AETitle))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_AETitle_PatientMediumCover", "CoverFormat", RelationshipMultiplicity.ZeroOrOne, typeof(CoverFormat), "AETitle", RelationshipMultiplicity.Many, typeof(AETitle))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_AETitle_CollectionPPL", "PasswordPrintoutLabel", RelationshipMultiplicity.ZeroOrOne, typeof(PasswordPrintoutLabel), "AETitle", RelationshipMultiplicity.Many, typeof(AETitle))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_AETitle_PatientPPL", "PasswordPrintoutLabel", RelationshipMultiplicity.ZeroOrOne, typeof(PasswordPrintoutLabel), "AETitle", RelationshipMultiplicity.Many, typeof(AETitle))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Client_BackupMediumCover", "CoverFormat", RelationshipMultiplicity.ZeroOrOne, typeof(CoverFormat), "Client", RelationshipMultiplicity.Many, typeof(Client))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Client_CoverFormat", "CoverFormat", RelationshipMultiplicity.ZeroOrOne, typeof(CoverFormat), "Client", RelationshipMultiplicity.Many, typeof(Client))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Client_BackupMediumSizeType", "MediaSizeType", RelationshipMultiplicity.ZeroOrOne, typeof(MediaSizeType), "Client", RelationshipMultiplicity.Many, typeof(Client))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Client_MediaSizeType", "MediaSizeType", RelationshipMultiplicity.ZeroOrOne, typeof(MediaSizeType), "Client", RelationshipMultiplicity.Many, typeof(Client))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Client_BackupMediumPPL", "PasswordPrintoutLabel", RelationshipMultiplicity.ZeroOrOne, typeof(PasswordPrintoutLabel), "Client", RelationshipMultiplicity.Many, typeof(Client))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Client_MediumPPL", "PasswordPrintoutLabel", RelationshipMultiplicity.ZeroOrOne, typeof(PasswordPrintoutLabel), "Client", RelationshipMultiplicity.Many, typeof(Client))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_DeviceBin_Device", "Device", RelationshipMultiplicity.ZeroOrOne, typeof(Device), "DeviceBin", RelationshipMultiplicity.Many, typeof(DeviceBin))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_DeviceBin_MediaSizeType", "MediaSizeType", RelationshipMultiplicity.ZeroOrOne, typeof(MediaSizeType), "DeviceBin", RelationshipMultiplicity.Many, typeof(DeviceBin))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Medium_MediaSizeType", "MediaSizeType", RelationshipMultiplicity.ZeroOrOne, typeof(MediaSizeType), "Medium", RelationshipMultiplicity.Many, typeof(Medium))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Medium_Order", "Order", RelationshipMultiplicity.ZeroOrOne, typeof(Order), "Medium", RelationshipMultiplicity.Many, typeof(Medium))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Order_Client", "Client", RelationshipMultiplicity.ZeroOrOne, typeof(Client), "Order", RelationshipMultiplicity.Many, typeof(Order))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Order_CoverFormat", "CoverFormat", RelationshipMultiplicity.ZeroOrOne, typeof(CoverFormat), "Order", RelationshipMultiplicity.Many, typeof(Order))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Order_MediaSizeType", "MediaSizeType", RelationshipMultiplicity.ZeroOrOne, typeof(MediaSizeType), "Order", RelationshipMultiplicity.Many, typeof(Order))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Order_MediumType", "MediumType", RelationshipMultiplicity.ZeroOrOne, typeof(MediumType), "Order", RelationshipMultiplicity.Many, typeof(Order))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_Order_PasswordPrintoutLabel", "PasswordPrintoutLabel", RelationshipMultiplicity.ZeroOrOne, typeof(PasswordPrintoutLabel), "Order", RelationshipMultiplicity.Many, typeof(Order))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_PortMapping_MediumType", "MediumType", RelationshipMultiplicity.ZeroOrOne, typeof(MediumType), "PortMapping", RelationshipMultiplicity.Many, typeof(PortMapping))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_SopInstance_Client", "Client", RelationshipMultiplicity.ZeroOrOne, typeof(Client), "SopInstance", RelationshipMultiplicity.Many, typeof(SopInstance))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_SopInstance_Medium", "Medium", RelationshipMultiplicity.ZeroOrOne, typeof(Medium), "SopInstance", RelationshipMultiplicity.Many, typeof(SopInstance))]
[assembly: EdmRelationship("RobotManagerDataModel", "FK_SopInstance_Order", "Order", RelationshipMultiplicity.ZeroOrOne, typeof(Order), "SopInstance", RelationshipMultiplicity.Many, typeof(SopInstance))]
