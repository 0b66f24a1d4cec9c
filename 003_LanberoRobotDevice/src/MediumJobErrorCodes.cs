using System;

namespace Lanbero.RobotDevice
{
    public enum MediumJobErrorCodes
    {
        /// <summary>
        /// Generic Error
        /// </summary>
        [Lanbero.Library.EnumDescription("Unknown Error.")]
        Unknown_Error = 1,

        /// <summary>
        /// Job is 'in progress' but no info available.
        /// </summary>
        [Lanbero.Library.EnumDescription("Job is marked as 'in progress' but no job info was found.")]
        InProgress_NoInfo = 2,

        [Lanbero.Library.EnumDescription("Error: 'thisCompareInfo' equals 'null'.")]
        ThisCompareInfo_Null = 3,

        [Lanbero.Library.EnumDescription("Error: Value given was -2; means no value was found.")]
        Value_Minus2 = 4,

        //-------------------------------
        // Epson errorcodes. (Like in PP-100 manual)

        #region Epson-Errorcodes

        // Values >=1000 are handled as Epson-Errorcodes.
        [Lanbero.Library.EnumDescription("Error (Epson-Pkg): Unknown Status.")]
        Epson_Unknown_Status = 1000,
        [Lanbero.Library.EnumDescription("Error (Epson-Pkg): Job completed abnormally.")]
        Epson_Conmpleted_Abnormally = 1001,
        [Lanbero.Library.EnumDescription("Error (Epson-Pkg): Job was not being accepted.")]
        Epson_Being_Not_Accepted = 1002,
        [Lanbero.Library.EnumDescription("Error (Epson-Pkg): Error in file-extension.")]
        Epson_Error_File_Extension = 1003,
        [Lanbero.Library.EnumDescription("Error (Epson-Pkg): Error in file-extension and 'thisCompareInfo' equals null.")]
        Epson_Error_File_Extension_thisCompareInfo_null = 1004,

        /// <summary>
        /// Accepting the job is failed.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (SYS001): Accepting the job is failed.")]
        Epson_SYS001 = 1005,

        /// <summary>
        /// Could not access PP100 via API dll (Network, USB issue?)
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (SYS002): Executing the job failed due to the communication error with the publishing machine.")]
        Epson_SYS002 = 1006,

        /// <summary>
        /// HDD of the publishing hard disk does not have enough space. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (SYS003): Executing the job failed because the HDD of the publishing machine does not have enough space.")]
        Epson_SYS003 = 1007,

        /// <summary>
        /// The specified job ID already exists.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0100): The specified job ID already exists.")]
        Epson_JDF0100 = 1008,

        /// <summary>
        /// The specified job ID contains more than 40 characters.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0101): The specified job ID contains more than 40 characters.")]
        Epson_JDF0101 = 1009,

        /// <summary>
        /// The specified job ID contains characters other than English one byte characters/numbers, '-', and '_'. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0102): The specified job ID contains characters other than English one byte characters/numbers, '-', and '_'.")]
        Epson_JDF0102 = 1010,

        /// <summary>
        /// The specified publishing machine name has not been registered.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0200): The specified publishing machine name has not been registered.")]
        Epson_JDF0200 = 1011,

        /// <summary>
        /// Multiple publishing machines are detected, but none of them has not been specified using the PUBLISHER key. Or no publishing machine has not been specified in the Environment Setting. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0201): Multiple publishing machines are detected, but none of them has not been specified using the PUBLISHER key. Or no publishing machine has not been specified in the Environment Setting.")]
        Epson_JDF0201 = 1012,

        /// <summary>
        /// The publishing machine specified by the PUBLISHER key is set to an unsupported mode, or a mode cannot be acquired.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0202): The publishing machine specified by the PUBLISHER key is set to an unsupported mode, or a mode cannot be acquired.")]
        Epson_JDF0202 = 1013,

        /// <summary>
        /// There is no publishing machine that has been registered.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0203): There is no publishing machine that has been registered.")]
        Epson_JDF0203 = 1014,

        /// <summary>
        /// The specified number of discs to be published is exceeding the upper limit of the publisher (the upper limit changes depending on the selected mode and stacker setting). 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0300): The specified number of discs to be published is exceeding the upper limit of the publisher (the upper limit changes depending on the selected mode and stacker setting).")]
        Epson_JDF0300 = 1015,

        [Lanbero.Library.EnumDescription("Epson Error (JDF0400): A value other than '2' or '4' is specified.")]
        Epson_JDF0400 = 1016,

        [Lanbero.Library.EnumDescription("Epson Error (JDF0500): The specified disc type is not the same with that has been specified for the source stacker.")]
        Epson_JDF0500 = 1017,

        [Lanbero.Library.EnumDescription("Epson Error (JDF0501): DISC_TYPE key has not been specified.")]
        Epson_JDF0501 = 1018,

        [Lanbero.Library.EnumDescription("Epson Error (JDF0502): A value other than 'CD', 'DVD', or 'DVD-DL' is specified.")]
        Epson_JDF0502 = 1019,

        /// <summary>
        /// A value other than number is specified.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0600): A value other than number is specified.")]
        Epson_JDF0600 = 1020,

        /// <summary>
        /// A value other than 'YES' or 'NO' is specified.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0700): A value other than 'YES' or 'NO' is specified.")]
        Epson_JDF0700 = 1021,

        /// <summary>
        /// A value other than 'YES' or 'NO' is specified.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0800): A value other than 'YES' or 'NO' is specified.")]
        Epson_JDF0800 = 1022,

        /// <summary>
        /// In the following cases: 
        /// 1) The directory path for both the source and destination has not been specified using the DATA key. 
        /// 2) The directory path for both the source and destination has not been specified using the DATA key in the file specified by the DATA_LIST key.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0900): When any of the followings is detected (1) The directory path for both the source and destination has not been specified using the DATA key. (2) The directory path for both the source and destination has not been specified using the DATA key in the file specified by the DATA_LIST key.")]
        Epson_JDF0900 = 1023,

        /// <summary>
        ///The destination for multiple separate source files is the same. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0901): The destination for multiple separate source files is the same.")]
        Epson_JDF0901 = 1024,

        /// <summary>
        /// The specified directory path (including the file name) does not conform to the specified disc format.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0902): The specified directory path (including the file name) does not conform to the specified disc format.")]
        Epson_JDF0902 = 1025,

        /// <summary>
        /// The source file size is too large for the specified disc type.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0903): The source file size is too large for the specified disc type.")]
        Epson_JDF0903 = 1026,

        /// <summary>
        /// The destination folder hierarchy is exceeding 128 levels.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0904): The destination folder hierarchy is exceeding 128 levels.")]
        Epson_JDF0904 = 1027,

        /// <summary>
        /// The drive that stores the specified source file is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0905): The drive that stores the specified source file is not ready.")]
        Epson_JDF0905 = 1028,

        /// <summary>
        /// The specified source file contains a non-existing content.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0907): The specified source file contains a non-existing content.")]
        Epson_JDF0907 = 1029,

        /// <summary>
        /// The specified source file contains a file to which the current user does not have read/write access.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0908): The specified source file contains a file to which the current user does not have read/write access.")]
        Epson_JDF0908 = 1030,

        /// <summary>
        /// Some items of the specified source file are being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0909): Some items of the specified source file are being used.")]
        Epson_JDF0909 = 1031,

        /// <summary>
        /// The file specified by the DATA_LIST key does not exist. (including when a folder has been specified)
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0910): The file specified by the DATA_LIST key does not exist. (including when a folder has been specified)")]
        Epson_JDF0910 = 1032,

        /// <summary>
        /// The current user does not have read/write access to the file specified by the DATA_LIST key. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0911): The current user does not have read/write access to the file specified by the DATA_LIST key.")]
        Epson_JDF0911 = 1033,

        /// <summary>
        /// The file specified by the DATA_LIST key is being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0912): The file specified by the DATA_LIST key is being used.")]
        Epson_JDF0912 = 1034,

        /// <summary>
        /// The drive that stores the file specified by the DATA_LIST key is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0913): The drive that stores the file specified by the DATA_LIST key is not ready.")]
        Epson_JDF0913 = 1035,

        /// <summary>
        /// The specified Volume Label does not conform to the specified disc format. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1000): The specified Volume Label does not conform to the specified disc format.")]
        Epson_JDF1000 = 1036,

        /// <summary>
        /// The publisher does not support the specified video file format. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1100): The publisher does not support the specified video file format.")]
        Epson_JDF1100 = 1037,

        /// <summary>
        /// The video signals of the specified video file do not match with the all tracks.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1101): The video signals of the specified video file do not match with the all tracks.")]
        Epson_JDF1101 = 1038,

        /// <summary>
        /// The source video file size is too large for the specified disc type. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1103): The source video file size is too large for the specified disc type.")]
        Epson_JDF1103 = 1039,

        /// <summary>
        /// The specified video file does not exist. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1104): The specified video file does not exist.")]
        Epson_JDF1104 = 1040,

        /// <summary>
        /// The current user does not have read/write access to the specified video file. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1105): The current user does not have read/write access to the specified video file.")]
        Epson_JDF1105 = 1041,

        /// <summary>
        /// The specified video file is being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1106): The specified video file is being used.")]
        Epson_JDF1106 = 1042,

        /// <summary>
        /// The drive that stores the specified video file is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1107): The drive that stores the specified video file is not ready.")]
        Epson_JDF1107 = 1043,

        /// <summary>
        /// The duration of playing time of the specified video file is less than one second.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1108): The duration of playing time of the specified video file is less than one second.")]
        Epson_JDF1108 = 1044,

        /// <summary>
        /// The specified VIDEO_TS folder does not exist. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1150): The specified VIDEO_TS folder does not exist.")]
        Epson_JDF1150 = 1045,

        /// <summary>
        /// The specified file path is not for the folder named "VIDEO_TS." 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1151): The specified file path is not for the folder named “VIDEO_TS.”")]
        Epson_JDF1151 = 1046,

        /// <summary>
        /// The current user does not have read/write access to the specified VIDEO_TS folder. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1152): The current user does not have read/write access to the specified VIDEO_TS folder.")]
        Epson_JDF1152 = 1047,

        /// <summary>
        /// The drive for the specified VIDO_TS folder is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1153): The drive for the specified VIDO_TS folder is not ready.")]
        Epson_JDF1153 = 1048,

        /// <summary>
        /// The specified VIDEO_TS folder contains a file to which the current user does not have read/write access. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1154): The specified VIDEO_TS folder contains a file to which the current user does not have read/write access.")]
        Epson_JDF1154 = 1049,

        /// <summary>
        /// Some files in the specified VIDEO_TS folder are being used.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1155): Some files in the specified VIDEO_TS folder are being used.")]
        Epson_JDF1155 = 1050,

        /// <summary>
        /// The file composition of the specified VIDEO_TS folder is incorrect.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1156): The file composition of the specified VIDEO_TS folder is incorrect.")]
        Epson_JDF1156 = 1051,

        /// <summary>
        /// The source DVD-Video data size is too large for the specified disc type. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1157): The source DVD-Video data size is too large for the specified disc type.")]
        Epson_JDF1157 = 1052,

        /// <summary>
        /// The specified video title is exceeding 32 characters.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1200): The specified video title is exceeding 32 characters.")]
        Epson_JDF1200 = 1053,

        /// <summary>
        /// The specified video title contains invalid characters.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1201): The specified video title contains invalid characters.")]
        Epson_JDF1201 = 1054,

        /// <summary>
        /// The publisher does not support the specified image file format. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1300): The publisher does not support the specified image file format.")]
        Epson_JDF1300 = 1055,

        /// <summary>
        /// The source image file size is too large for the specified disc type. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1301): The source image file size is too large for the specified disc type.")]
        Epson_JDF1301 = 1056,

        /// <summary>
        /// The specified image file does not exist. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1302): The specified image file does not exist.")]
        Epson_JDF1302 = 1057,

        /// <summary>
        /// The current user does not have read/write access to the specified image file. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1303): The current user does not have read/write access to the specified image file.")]
        Epson_JDF1303 = 1058,

        /// <summary>
        /// The specified image file is being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1304): The specified image file is being used.")]
        Epson_JDF1304 = 1059,

        /// <summary>
        /// The drive that stores the specified image file is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1305): The drive that stores the specified image file is not ready.")]
        Epson_JDF1305 = 1060,

        /// <summary>
        /// The specified disc type for the image file is not the same with that has been specified for the source stacker. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1306): The specified disc type for the image file is not the same with that has been specified for the source stacker.")]
        Epson_JDF1306 = 1061,

        /// <summary>
        /// Disc type CD and data file have been specified, however setting other than "ISO9660L2", "JOLIET" or "UDF102" has been specified using the FORMAT key.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1400): Disc type CD and data file have been specified, however setting other than 'ISO9660L2', 'JOLIET' or 'UDF102' has been specified using the FORMAT key.")]
        Epson_JDF1400 = 1062,

        /// <summary>
        /// Disc type DVD or DVD-DL and data file have been specified, however setting other than "UDF102" or "UDF102_BRIDGE" has been specified using the FORMAT key. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1401): Disc type DVD or DVD-DL and data file have been specified, however setting other than 'UDF102' or 'UDF102_BRIDGE' has been specified using the FORMAT key.")]
        Epson_JDF1401 = 1063,

        /// <summary>
        /// The publisher does not support the specified label file format. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1500): The publisher does not support the specified label file format.")]
        Epson_JDF1500 = 1064,

        /// <summary>
        /// The specified label file does not exist. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1501): The specified label file does not exist.")]
        Epson_JDF1501 = 1065,

        /// <summary>
        /// The current user does not have read/write access to the label file specified by the LABEL key. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1502): The current user does not have read/write access to the label file specified by the LABEL key.")]
        Epson_JDF1502 = 1066,

        /// <summary>
        /// The specified label file is being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1503): The specified label file is being used.")]
        Epson_JDF1503 = 1067,

        /// <summary>
        /// The drive that stores the specified label file is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1504): The drive that stores the specified label file is not ready.")]
        Epson_JDF1504 = 1068,

        /// <summary>
        /// The text data file specified using the REPLACE_FIELD key does not exist. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1600): The text data file specified using the REPLACE_FIELD key does not exist.")]
        Epson_JDF1600 = 1069,

        /// <summary>
        /// The current user does not have read/write access to the data file specified by the REPLACE_FIELD key.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1601): The current user does not have read/write access to the data file specified by the REPLACE_FIELD key.")]
        Epson_JDF1601 = 1070,

        /// <summary>
        /// The text data file specified using the REPLACE_FIELD key is being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1602): The text data file specified using the REPLACE_FIELD key is being used.")]
        Epson_JDF1602 = 1071,

        /// <summary>
        /// The drive that stores the file specified by the REPLACE_FIELD key is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1603): The drive that stores the file specified by the REPLACE_FIELD key is not ready.")]
        Epson_JDF1603 = 1072,

        /// <summary>
        /// In the following cases: 
        /// 1) The file extension or setting itself contains invalid characters. 
        /// 2) The number of characters of the specified character string to be merged is exceeding 1024 (upper limit for the text item). 
        /// 3) More than 255 text items have been specified. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1604): When any of the followings is detected (1) The file extension or setting itself contains invalid characters. (2) The number of characters of the specified character string to be merged is exceeding 1024 (upper limit for the text item). (3) More than 255 text items have been specified.")]
        Epson_JDF1604 = 1073,

        /// <summary>
        /// The specified barcode value does not conform to the barcode standard for the barcode to be replaced. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1610): The specified barcode value does not conform to the barcode standard for the barcode to be replaced.")]
        Epson_JDF1610 = 1074,

        /// <summary>
        /// The specified barcode file does not exist.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1611): The specified barcode file does not exist.")]
        Epson_JDF1611 = 1075,

        /// <summary>
        /// The current user does not have read/write access to the specified barcode file. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1612): The current user does not have read/write access to the specified barcode file.")]
        Epson_JDF1612 = 1076,

        /// <summary>
        /// The specified barcode file is being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1613): The specified barcode file is being used.")]
        Epson_JDF1613 = 1077,

        /// <summary>
        /// The drive for the specified barcode file is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1614): The drive for the specified barcode file is not ready.")]
        Epson_JDF1614 = 1078,

        /// <summary>
        /// The specified keyword for the barcode item is incorrect. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1615): The specified keyword for the barcode item is incorrect.")]
        Epson_JDF1615 = 1079,

        /// <summary>
        /// The value for AUDIO_TITLE key is exceeding 128 half-size characters (64 two-byte characters).
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1700): The value for AUDIO_TITLE key is exceeding 128 half-size characters (64 two-byte characters).")]
        Epson_JDF1700 = 1080,

        /// <summary>
        /// The value for AUDIO_TITLE key contains characters that can not be changed into multi-byte characters. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1701): The value for AUDIO_TITLE key contains characters that can not be changed into multi-byte characters.")]
        Epson_JDF1701 = 1081,

        /// <summary>
        /// The value for AUDIO_PERFORMER key is exceeding 128 half-size characters (64 two-byte characters). 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1800): The value for AUDIO_PERFORMER key is exceeding 128 half-size characters (64 two-byte characters).")]
        Epson_JDF1800 = 1082,

        /// <summary>
        /// The value on AUDIO_PERFORMER key contains characters that can not be changed into multi-byte characters. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1801): The value on AUDIO_PERFORMER key contains characters that can not be changed into multi-byte characters.")]
        Epson_JDF1801 = 1083,

        /// <summary>
        /// The total size of CD-TEXT is exceeding 3024 byte (corresponding to 3000 half-size characters). 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1900): The total size of CD-TEXT is exceeding 3024 byte (corresponding to 3000 half-size characters).")]
        Epson_JDF1900 = 1084,

        /// <summary>
        /// The total size of music data to be written and pregap is too large for the specified disc type.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1901): The total size of music data to be written and pregap is too large for the specified disc type.")]
        Epson_JDF1901 = 1085,

        /// <summary>
        /// The specified music file format is not supported. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1910): The specified music file format is not supported.")]
        Epson_JDF1910 = 1086,

        /// <summary>
        /// The specified music file does not exist. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1911): The specified music file does not exist.")]
        Epson_JDF1911 = 1087,

        /// <summary>
        /// The current user does not have the access rights to read/write the specified music file. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1912): The current user does not have the access rights to read/write the specified music file.")]
        Epson_JDF1912 = 1088,

        /// <summary>
        /// The specified music file is being used. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1913): The specified music file is being used.")]
        Epson_JDF1913 = 1089,

        /// <summary>
        /// The drive that stores the specified music file is not ready. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1914): The drive that stores the specified music file is not ready.")]
        Epson_JDF1914 = 1090,

        /// <summary>
        /// The specified music file is protected by copyright. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1915): The specified music file is protected by copyright.")]
        Epson_JDF1915 = 1091,

        /// <summary>
        /// The duration of playing time of the specified music file is less than four seconds.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1916): The duration of playing time of the specified music file is less than four seconds.")]
        Epson_JDF1916 = 1092,

        /// <summary>
        /// The specified track title is exceeding 128 half-size characters (64 two-byte characters). 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1920): The specified track title is exceeding 128 half-size characters (64 two-byte characters).")]
        Epson_JDF1920 = 1093,

        /// <summary>
        /// The specified track title contains characters that can not be changed into multi-byte characters. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1921): The specified track title contains characters that can not be changed into multi-byte characters.")]
        Epson_JDF1921 = 1094,

        /// <summary>
        /// The specified track artist name is exceeding 128 half-size characters (64 two-byte characters).
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1930): The specified track artist name is exceeding 128 half-size characters (64 two-byte characters).")]
        Epson_JDF1930 = 1095,

        /// <summary>
        /// The specified track artist name contains characters that can not be changed into multi-byte characters. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1931): The specified track artist name contains characters that can not be changed into multi-byte characters.")]
        Epson_JDF1931 = 1096,

        /// <summary>
        /// The specified pregap is out of the range from 0 to 269999 (00:00:00 frame to 59:59:74 frame). 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF1940): The specified pregap is out of the range from 0 to 269999 (00:00:00 frame to 59:59:74 fame).")]
        Epson_JDF1940 = 1097,

        /// <summary>
        /// Other than a one byte character is specified for the DiscDiamOut keyword, or the value is out of the range from 700 to 1194 (700 mm to 1194 mm). 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF2000): Other than a one byte character is specified for the DiscDiamOut keyword, or the value is out of the range from 700 to 1194 (700 mm to 1194 mm).")]
        Epson_JDF2000 = 1098,

        /// <summary>
        /// Other than a one byte character is specified for the DiscDiamin keyword, or the value is out of the range from 180 to 500 (180 mm to 500 mm). 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF2001): Other than a one byte character is specified for the DiscDiamin keyword, or the value is out of the range from 180 to 500 (180 mm to 500 mm).")]
        Epson_JDF2001 = 1099,

        /// <summary>
        /// DVD or DVD-DL has been specified as the disc type, but file type (data file or image file) has not been specified. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0001): DVD or DVD-DL has been specified as the disc type, but file type (data file or image file) has not been specified.")]
        Epson_JDF0001 = 1100,

        /// <summary>
        /// CD has been specified as the disc type, but asnfile type (data file, video file or image file) has not been specified. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (JDF0000): CD has been specified as the disc type, but file type (data file, video file or image file) has not been specified.")]
        Epson_JDF0000 = 1101,

        /// <summary>
        /// Picking up a disc from the drive tray or the printer tray is failed. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN000): Picking up a disc from the drive tray or the printer tray is failed. Remedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_CAN000 = 1102,

        /// <summary>
        /// A disc is dropped while being picked up. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN001): A disc is dropped while being picked up. Remedy: (1) Turn PP-100/PP-100N off and remove the dropped disc. (2) Turn PP-100/PP-100N back on.")]
        Epson_CAN001 = 1103,

        /// <summary>
        /// Releasing a disc is failed.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN002): Releasing a disc is failed. Remedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_CAN002 = 1104,

        /// <summary>
        /// Setting a disc in the drive tray or the printer tray must have been made, however, no disc is detected in the tray. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN003): Setting a disc in the drive tray or the printer tray must have been made, however, no disc is detected in the tray. Remedy: (1) Turn PP-100/PP-100N off and remove any foreign object inside the machine. (2) Turn PP-100/PP-100N back on.")]
        Epson_CAN003 = 1105,

        /// <summary>
        /// In Batch mode, the stacker 3 was not empty when the job was started. Therefore, the output stacker has become full during processing the job. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN004): In Batch mode, the stacker 3 was not empty when the job was started. Therefore, the output stacker has become full during processing the job. Remedy: (1) Remove all discs from the stacker 3. (2) Put new blank discs into the stacker 1 and stacker 2, then restart the job.")]
        Epson_CAN004 = 1106,

        /// <summary>
        /// An error occurs while the robotic arm is moving. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN005): An error occurs while the robotic arm is moving. Remedy: (1) Turn PP-100/PP-100N off and remove any foreign object inside the machine. (2) Turn PP-100/PP-100N back on.")]
        Epson_CAN005 = 1107,

        /// <summary>
        /// An auto loader fatal error has occurred. The robotic arm can not be moved due to overheating of the motor. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN006): An auto loader fatal error has occurred. The robotic arm can not be moved due to overheating of the motor. Remedy: (1) Turn PP-100/PP-100N off and remove any foreign object inside the machine. (2) Turn PP-100/PP-100N back on.")]
        Epson_CAN006 = 1108,

        /// <summary>
        /// Controlling the drive tray is failed.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN007): Controlling the drive tray is failed. Remedy: (1) Turn PP-100/PP-100N off and remove any foreign object from the drive tray. (2) Turn PP-100/PP-100N back on.")]
        Epson_CAN007 = 1109,

        /// <summary>
        /// Processing the job is impossible because of a fatal error of the drive. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN008): Processing the job is impossible because of a fatal error of the drive. Remedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_CAN008 = 1110,

        /// <summary>
        /// Controlling the printer tray is failed. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN009): Controlling the printer tray is failed. Remedy: (1) Turn PP-100/PP-100N off and remove any foreign object from the printer tray. (2) Turn PP-100/PP-100N back on.")]
        Epson_CAN009 = 1111,

        /// <summary>
        /// A printer fatal error has occurred.
        /// </summary> 
        [Lanbero.Library.EnumDescription("Epson Error (CAN010): A printer fatal error has occurred. Remedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_CAN010 = 1112,

        /// <summary>
        /// A communication with the printer is failed. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN011): A communication with the printer is failed. Remedy: Check if the port setting on the printer driver is correct.")]
        Epson_CAN011 = 1113,

        /// <summary>
        /// A printer name error has occurred. The printer specified by the EPJ file can not be found. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN012): A printer name error has occurred. The printer specified by the EPJ file can not be found. Remedy: Check the printer name.")]
        Epson_CAN012 = 1114,

        /// <summary>
        /// A printer maintenance error has occurred. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN013): A printer maintenance error has occurred. Remedy: Please contact the store where you purchased PP-100/PP-100N or our customer service.")]
        Epson_CAN013 = 1115,

        /// <summary>
        /// The waste ink pads need to be replaced.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN014): The waste ink pads need to be replaced. Remedy: Please contact the store where you purchased PP-100/PP-100N or our customer service.")]
        Epson_CAN014 = 1116,

        /// <summary>
        /// The status error has occurred, and any of the following has been detected. 
        /// ・ The disc on the drive tray disappeared. 
        /// ・ The disc on the printer tray disappeared. 
        /// ・ A disc was placed on the drive tray. 
        /// ・ A disc was placed on the printer tray. 
        /// ・ Robotic arm got a disc. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN015): The status error has occurred, and any of the following has been detected. (1) The disc on the drive tray disappeared. (2) The disc on the printer tray disappeared. (3) A disc was placed on the drive tray. (4) A disc was placed on the printer tray. (5) Robotic arm got a disc. Remedy: (1) Check if there occurred an error inside the chassis. (2) Turn PP-100/PP-100N back on.")]
        Epson_CAN015 = 1117,

        /// <summary>
        /// A JOB file error has occurred, and one of the following has been detected. 
        /// ・ The specified disc image file cannot be accessed. 
        /// ・ The specified label data file cannot be accessed. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN016): A JOB file error has occurred, and one of the following has been detected. (1) The specified disc image file cannot be accessed. (2) The specified label data file cannot be accessed. Remedy: Set an access privilege for “SYSTEM” account to the shared folder in which the disc image files and label data files are saved, or specify the copied image file on the local computer.")]
        Epson_CAN016 = 1118,

        /// <summary>
        /// A non-supported version error has occurred, and any of the following has been detected. 
        /// ・ Firmware version of the auto loader is not supported.
        /// ・ Firmware version of the drive 1 is different from the supported version. 
        /// ・ Firmware version of the drive 2 is different from the supported version. 
        /// ・ Firmware version of the printer is not supported. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN017): A non-supported version error has occurred, and any of the following has been detected. (1) Firmware version of the auto loader is not supported. (2) Firmware version of the drive 1 is different from the supported version. (3) Firmware version of the drive 2 is different from the supported version. (4) Firmware version of the printer is not supported. Remedy: Upgrade the firmware of the concerning device.")]
        Epson_CAN017 = 1119,

        /// <summary>
        /// The publishing mode specified by EPSON Total Disc Setup when issuing the job and the mode selected on the device are different. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN018): The publishing mode specified by EPSON Total Disc Setup when issuing the job and the mode selected on the device are different. Remedy: Reset the publishing mode using the EPSON Total Disc Setup.")]
        Epson_CAN018 = 1120,

        /// <summary>
        /// Creating a disc image is cancelled due to an invalid source directory path. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN019): Creating a disc image is cancelled due to an invalid source directory path. Remedy: Check the files and folders in the specified directory.")]
        Epson_CAN019 = 1121,

        /// <summary>
        /// A communication error with the publisher occurs. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (CAN020): A communication error with the publisher occurs. Remedy: Check if the power supply cable and USB cable are securely connected.")]
        Epson_CAN020 = 1122,

        /// <summary>
        /// Due to a disc type error or some other reason, the number of write retries has reached that preset by EPSON Total Disc Setup. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (STP000): Due to a disc type error or some other reason, the number of write retries has reached that preset by EPSON Total Disc Setup. Remedy: (1) Check the blank discs in the source stacker. (2) Resume or cancel the paused job using EPSON Total Disc Monitor.")]
        Epson_STP000 = 1123,

        /// <summary>
        /// Due to a write error, the number of write retries has reached that preset by EPSON Total Disc Setup. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (STP001): Due to a write error, the number of write retries has reached that preset by EPSON Total Disc Setup. Remedy: (1) Check the blank discs in the source stacker. (2) Resume or cancel the paused job using EPSON Total Disc Monitor. When the error still occurs, please contact the store where you purchased PP-100/PP-100N or our customer service.")]
        Epson_STP001 = 1124,

        /// <summary>
        /// No disc is set in the source stacker specified for the job. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN000): No disc is set in the source stacker specified for the job. Remedy: Set blank discs in the source stacker.")]
        Epson_RTN000 = 1125,

        /// <summary>
        /// The output stacker specified for the job has become full.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN001): The output stacker specified for the job has become full. Remedy: Remove the discs from the output stacker.")]
        Epson_RTN001 = 1126,

        /// <summary>
        /// The disc cover is opening. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN002): The disc cover is opening. Remedy: Close the disc cover.")]
        Epson_RTN002 = 1127,

        /// <summary>
        /// The ink cartridge cover is open. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN003): The ink cartridge cover is open. Remedy: Close the ink cartridge cover.")]
        Epson_RTN003 = 1128,

        /// <summary>
        /// The specified label print cannot be made because the ink level is low (the cartridge needs to be replaced).
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN004): The specified label print cannot be made because the ink level is low (the cartridge needs to be replaced). Remedy: Replace the ink cartridge(s) with a new one(s).")]
        Epson_RTN004 = 1129,

        /// <summary>
        /// No ink cartridge is detected.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN005): No ink cartridge is detected. Remedy: Install the ink cartridges.")]
        Epson_RTN005 = 1130,

        /// <summary>
        /// The job cannot be made because the stacker has been removed. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN006): The job cannot be made because the stacker has been removed. Remedy: Install the stacker.")]
        Epson_RTN006 = 1131,

        /// <summary>
        /// The stacker 3 installation status does not match with the specified publishing mode. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN007): The stacker 3 installation status does not match with the specified publishing mode. Remedy: Remove the stacker 3 in Standard or External Output mode. Install the stacker 3 in Batch mode.")]
        Epson_RTN007 = 1132,

        /// <summary>
        /// The job cannot be made because the stacker 4 is open.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN008): The job cannot be made because the stacker 4 is open. Remedy: Close the stacker 4.")]
        Epson_RTN008 = 1133,

        /// <summary>
        /// Multiple discs have been transferred to the drive.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN009): Multiple discs have been transferred to the drive. Remedy: (1) Open the disc cover. (2) Remove the disc from the drive tray, and close the disc cover")]
        Epson_RTN009 = 1134,

        /// <summary>
        /// Multiple discs have been transferred to the printer. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN010): Multiple discs have been transferred to the printer. Remedy: (1) Open the disc cover. (2) Remove the disc from the drive tray, and close the disc cover.")]
        Epson_RTN010 = 1135,

        /// <summary>
        /// Picking up a disc from the source stacker is failed.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN012): Picking up a disc from the source stacker is failed. Remedy: Separate any sticky discs in the source stacker from each other.")]
        Epson_RTN012 = 1136,

        /// <summary>
        /// The number of discs in the stacker has exceeded the upper limit. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (RTN013): The number of discs in the stacker has exceeded the upper limit. Remedy: Remove discs so that the number of discs in the stacker falls within the limit.")]
        Epson_RTN013 = 1137,

        /// <summary>
        /// The job status cannot be obtained because the job history information has already been deleted. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (OTH000): The job status cannot be obtained because the job history information has already been deleted.")]
        Epson_OTH000 = 1138,

        // Epson errorcodes. (Like in PP-100 manual)
        #endregion
        //-------------------------------

        // The Primera device's names.
        ROBOT_ERROR = InProgress_NoInfo,

        [Lanbero.Library.EnumDescription("The robot reported an error for this medium.")]
        MEDIUM_ERROR = 5,

        [Lanbero.Library.EnumDescription("The robot reported an error, but no information on this job was found.")]
        MEDIUM_JOB_NOT_FOUND = 6
    }
}
