/*
 * Lists the error and condition codes a robot device can report; most members carry their display
 * text in a Lanbero.Library.EnumDescription attribute. Values fall in blocks: 0–16 for general and
 * per-vendor conditions, 1000–1050 for the local disc recorder, 10001–10042 for Primera and
 * 20000–20044 for Epson. The last members reuse existing values under the Primera device's names,
 * so they compare equal to their targets. Members are not always listed in value order, so a new
 * member needs a check of its whole block for a free value.
 */
namespace Lanbero.RobotDevice
{
    /// <summary>
    /// Backed by int, the enum default. Values are not contiguous, so casting an arbitrary int can
    /// give a number with no member and no description; Enum.IsDefined tells the two cases apart.
    /// </summary>
    public enum RobotDeviceSystemErrorCodes
    {
        /// <summary>
        /// Zero makes this the value of default(RobotDeviceSystemErrorCodes) and of any field of
        /// this type not yet assigned, so an uninitialised code reads as no error.
        /// </summary>
        [Lanbero.Library.EnumDescription("No Error")]
        No_Error = 0,

        /// <summary>
        /// General fallback with no vendor attached, unlike the per-vendor unknown codes 4 to 7
        /// below.
        /// </summary>
        [Lanbero.Library.EnumDescription("Unknown Error")]
        Unknown_Error = 1,

        /// <summary>
        /// No status file was found at the path stored in properties. 
        /// Verify hotfolder path.
        /// </summary>
        [Lanbero.Library.EnumDescription("No status file was found at the path stored in properties. \r\nVerify hotfolder path.")]
        No_Status_File_Found = 2,

        /// <summary>
        /// Vendor-neutral code at 3. Primera_15 (10015) reports the same condition in Primera's own
        /// wording under a different value, so the two never compare equal.
        /// </summary>
        [Lanbero.Library.EnumDescription("The robot's cover is open. Please close the cover.")]
        Cover_Is_Open = 3,

        /// <summary>
        /// Epson Error. It was not possible to identify the error. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error. It was not possible to identify the error.")]
        Epson_Error_Unknown = 4,

        /// <summary>
        /// Primera Error. It was not possible to identify the error. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera Error. It was not possible to identify the error.")]
        Primera_Error_Unknown = 5,

        /// <summary>
        /// Rimage Error. It was not possible to identify the error. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Rimage Error. It was not possible to identify the error.")]
        Rimage_Error_Unknown = 6,

        /// <summary>
        /// LocalDrive Error. It was not possible to identify the error. 
        /// </summary>
        [Lanbero.Library.EnumDescription("LocalDrive Error. It was not possible to identify the error.")]
        DiscRecorder_Error_Unknown = 7,

        /// <summary>
        /// Epson Error. Status-file is too old. 
        /// 'Epson TD-Bridge' is not running properly.
        /// Please (re-)start TD-Bridge now. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error. Status-file is too old. 'Epson TD-Bridge' is not running properly.\r\nPlease (re-)start TD-Bridge now.")]
        Epson_Statusfile_Too_Old = 8,

        /// <summary>
        /// Primera Error. Status-file is too old. 
        /// 'Primera PTBurn-Service' is not running properly.
        /// Please (re-)start PTBurn-Service now. 
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera Error. Status-file is too old. 'Primera PTBurn-Service' is not running properly.\r\nPlease (re-)start PTBurn-Service now.")]
        Primera_Statusfile_Too_Old = 9,

        /// <summary>
        /// It was not possible to establish a connection to the Rimage Message Server. 
        /// Please check if server is still running.
        /// </summary>
        [Lanbero.Library.EnumDescription("It was not possible to establish a connection to the Rimage Message Server.\r\nPlease check if server is still running.")]
        Rimage_No_Connection_To_Production_Server = 10,

        /// <summary>
        /// Trying to connect to Rimage-Message-Server
        /// </summary>
        [Lanbero.Library.EnumDescription("Trying to connect to Rimage-Message-Server")]
        Rimage_Trying_To_Connect_To_Server = 11,

        /// <summary>
        /// A connection to Rimage Message Server already exists. 
        /// Cannot connect as Hipax Robot Manager.
        /// </summary>
        [Lanbero.Library.EnumDescription("A connection to Rimage Message Server already exists. Cannot connect as Hipax Robot Manager.")]
        Rimage_Cannot_Connect_Connection_Already_Exists = 12,

        /// <summary>
        /// The Rimage server is set to paused. Please restart the server. 
        /// </summary>
        [Lanbero.Library.EnumDescription("The Rimage server is set to paused. Please restart the server.")]
        Rimage_Server_Paused = 13,

        /// <summary>
        /// The Rimage server is going into paused state.
        /// </summary>
        [Lanbero.Library.EnumDescription("The Rimage server is going into paused state.")]
        Rimage_Server_Pause_Pending = 14,

        /// <summary>
        /// Please check the Rimage System Manager for details.
        /// </summary>
        [Lanbero.Library.EnumDescription("Please check the Rimage System Manager for details.")]
        Rimage_Warning_Check_Message_Server = 15,

        /// <summary>
        /// Disc recorder codes start at 1000 and step by 5 up to 1050; the texts refer to IMAPI and
        /// IMAPI2, the Windows disc-burning API. The unknown case for this device is
        /// DiscRecorder_Error_Unknown (7) in the general block, not in this range.
        /// </summary>
        [Lanbero.Library.EnumDescription("IMAPI is not running in an environment with optical devices and permission to access them.")]
        DiscRecorder_InvalidIMAPIEnvironment = 1000,

        /// <summary>
        /// Of the steps of 5 between 1000 and 1050 only 1015 has no member, so a new recorder code
        /// goes there or above 1050.
        /// </summary>
        [Lanbero.Library.EnumDescription("IMAPI Error - Please install IMAPI2.")]
        DiscRecorder_IMAPI2NotAvailable = 1005,

        [Lanbero.Library.EnumDescription("Format of inserted media not supported.")]
        DiscRecorder_NotSupportedFormat = 1010,

        [Lanbero.Library.EnumDescription("Inserted media is not blank.")]
        DiscRecorder_MediaNotBlank = 1020,

        [Lanbero.Library.EnumDescription("No DiscRecorder found.")]
        DiscRecorder_NoDiscRecorderFound = 1025,

        [Lanbero.Library.EnumDescription("There is no media in the device.")]
        DiscRecorder_NoMedia = 1030,

        /// <summary>
        /// Shares its text with DiscRecorder_MediaBecomingReady (1040), so a user sees the same
        /// message for both; only the value separates a busy recorder from media still coming
        /// ready.
        /// </summary>
        [Lanbero.Library.EnumDescription("Drive is busy.")]
        DiscRecorder_RecorderMediaBusy = 1035,

        [Lanbero.Library.EnumDescription("Drive is busy.")]
        DiscRecorder_MediaBecomingReady = 1040,

        [Lanbero.Library.EnumDescription("Media is write protected.")]
        DiscRecorder_MediaWriteProtected = 1045,

        /// <summary>
        /// Like DiscRecorder_MediaNotBlank (1020) this says the media is not empty; the two are
        /// distinct values, so a check for media that cannot be written as blank has to test both.
        /// </summary>
        [Lanbero.Library.EnumDescription("Media is finalized (not empty).")]
        DiscRecorder_MediaStateFinalized = 1050,

        /// <summary>
        /// Epson block starts at 20000. Each text begins with the device's own code in parentheses,
        /// such as HPR000, and a \r\n that puts the remedy on its own line when shown. The device
        /// code is not derived from the value: values mostly run upward from 20000 in listing
        /// order, while the codes skip numbers.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HPR000): A printer fatal error has occurred. \r\nRemedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_HPR000 = 20000,

        [Lanbero.Library.EnumDescription("Epson Error (HPR001): A printer maintenance error has occurred. \r\nRemedy: Please contact the store where you purchased PP-100/PP-100N or our customer service.")]
        Epson_HPR001 = 20001,

        [Lanbero.Library.EnumDescription("Epson Error (HPR002): The waste ink pads need to be replaced. \r\nRemedy: Please contact the store where you purchased PP-100/PP-100N or our customer service.")]
        Epson_HPR002 = 20002,

        [Lanbero.Library.EnumDescription("Epson Error (HPR003): A communication with the printer is failed. \r\nRemedy: Check if the port setting on the printer driver is correct.")]
        Epson_HPR003 = 20003,

        /// <summary>
        /// Named for device code HPR005 but valued 20004, straight after HPR003 at 20003; there is
        /// no HPR004 member, so the value follows listing order rather than the code's digits.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HPR005): The ink cartridge cover is open. \r\nRemedy: Close the ink cartridge cover.")]
        Epson_HPR005 = 20004,

        /// <summary>
        /// Remedies with several steps number them inline as (1) and (2); only the \r\n before
        /// "Remedy:" breaks the line.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HDR000): Controlling the drive tray is failed. \r\nRemedy: (1) Turn PP-100/PP-100N off and remove any foreign object from the drive tray. (2) Turn PP-100/PP-100N back on.")]
        Epson_HDR000 = 20005,

        [Lanbero.Library.EnumDescription("Epson Error (HDR001): Processing the job is impossible because of a fatal error of the drive. \r\nRemedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_HDR001 = 20006,

        /// <summary>
        /// HAR000 to HAR005 take 20007 to 20012 in order.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HAR000): Picking up a disc from the drive tray or the printer tray is failed. \r\nRemedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_HAR000 = 20007,

        [Lanbero.Library.EnumDescription("Epson Error (HAR001): A disc is dropped while being picked up. \r\nRemedy: (1) Turn PP-100/PP-100N off and remove the dropped disc. (2) Turn PP-100/PP-100N back on.")]
        Epson_HAR001 = 20008,

        [Lanbero.Library.EnumDescription("Epson Error (HAR002): Releasing a disc is failed. \r\nRemedy: Turn off PP-100/PP-100N and turn it back on.")]
        Epson_HAR002 = 20009,

        [Lanbero.Library.EnumDescription("Epson Error (HAR003): Setting a disc in the drive tray or the printer tray must have been made, however, no disc is detected in the tray. \r\nRemedy: (1) Turn PP-100/PP-100N off and remove any foreign object inside the machine. (2) Turn PP-100/PP-100N back on.")]
        Epson_HAR003 = 20010,

        [Lanbero.Library.EnumDescription("Epson Error (HAR004): An error occurs while the robotic arm is moving. \r\nRemedy: (1) Turn PP-100/PP-100N off and remove any foreign object inside the machine. (2) Turn PP-100/PP-100N back on.")]
        Epson_HAR004 = 20011,

        [Lanbero.Library.EnumDescription("Epson Error (HAR005): An auto loader fatal error has occurred. The robotic arm can not be moved due to overheating of the motor. \r\nRemedy: (1) Turn PP-100/PP-100N off and remove any foreign object inside the machine. (2) Turn PP-100/PP-100N back on.")]
        Epson_HAR005 = 20012,

        /// <summary>
        /// Its value 20044 breaks the run: HAR005 before it is 20012 and HAR007 after it is 20013,
        /// so a range test over 20007–20015 would miss this member. Its text also lacks the \r\n
        /// and "Remedy:" layout of its neighbours.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HAR006): The door of the unit is open or Stacker 3 is placed unnecessarily inside the machine. Please remove stacker 3.")]
        Epson_HAR006 = 20044,

        [Lanbero.Library.EnumDescription("Epson Error (HAR007): Picking up a disc from the stacker is failed. \r\nRemedy: (1) Open the disc cover. (2) Separate any sticky discs in the source stacker from each other, and close the disc cover.")]
        Epson_HAR007 = 20013,

        [Lanbero.Library.EnumDescription("Epson Error (HAR008): Multiple discs have been transferred to the drive. \r\nRemedy: (1) Open the disc cover. (2) Remove the disc from the open drive tray, and close the disc cover.")]
        Epson_HAR008 = 20014,

        /// <summary>
        /// Shares its first sentence with HAR008; only the remedy differs, naming the printer tray
        /// instead of the drive tray, so the two are told apart by value, not by their opening
        /// words.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HAR009): Multiple discs have been transferred to the drive. \r\nRemedy: (1) Open the disc cover. (2) Remove the disc from the open printer tray, and close the disc cover.")]
        Epson_HAR009 = 20015,

        /// <summary>
        /// Ink codes come in pairs per colour, 000 for a removed cartridge and 001 for a wrong or
        /// unrecognised model, on consecutive values from 20016 in the order cyan, magenta, yellow,
        /// light cyan, light magenta, black. Example: black removed is 20016 + 2 × 5 = 20026.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HIKC000): The cyan ink cartridge has been removed. \r\nRemedy: Install the cyan ink cartridge.")]
        Epson_HIKC000 = 20016,

        [Lanbero.Library.EnumDescription("Epson Error (HIKC001): The model number of the cyan ink cartridge is different or the model number cannot be recognized. \r\nRemedy: Replace the cyan ink cartridge with a correct one.")]
        Epson_HIKC001 = 20017,

        [Lanbero.Library.EnumDescription("Epson Error (HIKM000): The magenta ink cartridge has been removed. \r\nRemedy: Install the magenta ink cartridge.")]
        Epson_HIKM000 = 20018,

        [Lanbero.Library.EnumDescription("Epson Error (HIKM001): The model number of the magenta ink cartridge is different or the model number cannot be recognized. \r\nRemedy: Replace the magenta ink cartridge with a correct one.")]
        Epson_HIKM001 = 20019,

        [Lanbero.Library.EnumDescription("Epson Error (HIKY000): The yellow ink cartridge has been removed. \r\nRemedy: Install the yellow ink cartridge.")]
        Epson_HIKY000 = 20020,

        [Lanbero.Library.EnumDescription("Epson Error (HIKY001): The model number of the yellow ink cartridge is different or the model number cannot be recognized. \r\nRemedy: Replace the yellow ink cartridge with a correct one.")]
        Epson_HIKY001 = 20021,

        [Lanbero.Library.EnumDescription("Epson Error (HIKLC000): The light cyan ink cartridge has been removed. \r\nRemedy: Install the light cyan ink cartridge.")]
        Epson_HIKLC000 = 20022,

        [Lanbero.Library.EnumDescription("Epson Error (HIKLC001): The model number of the light cyan ink cartridge is different or the model number cannot be recognized. \r\nRemedy: Replace the light cyan ink cartridge with a correct one.")]
        Epson_HIKLC001 = 20023,

        [Lanbero.Library.EnumDescription("Epson Error (HIKLM000): The light magenta ink cartridge has been removed. \r\nRemedy: Install the light magenta ink cartridge.")]
        Epson_HIKLM000 = 20024,

        [Lanbero.Library.EnumDescription("Epson Error (HIKLM001): The model number of the light magenta ink cartridge is different or the model number cannot be recognized. \r\nRemedy: Replace the light magenta ink cartridge with a correct one.")]
        Epson_HIKLM001 = 20025,

        [Lanbero.Library.EnumDescription("Epson Error (HIKBK000): The black ink cartridge has been removed. \r\nRemedy: Install the black ink cartridge.")]
        Epson_HIKBK000 = 20026,

        [Lanbero.Library.EnumDescription("Epson Error (HIKBK001): The model number of the black ink cartridge is different or the model number cannot be recognized. \r\nRemedy: Replace the black ink cartridge with a correct one.")]
        Epson_HIKBK001 = 20027,

        /// <summary>
        /// Stacker codes resume at 20035 after the last ink code 20027, leaving 20028–20034 without
        /// a member. Stacker 1 takes 20035–20036, stacker 2 takes 20037–20038 and stacker 3 takes
        /// 20039–20041.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HST1000): The number of discs in the stacker 1 has exceeded the upper limit. \r\nRemedy: Remove discs so that the number of discs in the stacker 1 falls within the limit.")]
        Epson_HST1000 = 20035,

        [Lanbero.Library.EnumDescription("Epson Error (HST1001): The stacker 1 has not been installed. \r\nRemedy: Install the stacker 1.")]
        Epson_HST1001 = 20036,

        [Lanbero.Library.EnumDescription("Epson Error (HST2000): The number of discs in the stacker 2 has exceeded the upper limit. \r\nRemedy: Remove discs so that the number of discs in the stacker 2 falls within the limit.")]
        Epson_HST2000 = 20037,

        [Lanbero.Library.EnumDescription("Epson Error (HST2001): The stacker 2 has not been installed. \r\nRemedy: Install the stacker 2.")]
        Epson_HST2001 = 20038,

        [Lanbero.Library.EnumDescription("Epson Error (HST3000): The number of discs in the stacker 3 has exceeded the upper limit. \r\nRemedy: Remove discs so that the number of discs in the stacker 3 falls within the limit.")]
        Epson_HST3000 = 20039,

        /// <summary>
        /// Stacker 3 has a third code because whether it must be present depends on the mode:
        /// HST3001 when it is missing in Batch mode, HST3002 when it is present in Standard or
        /// External Output mode.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HST3001): The stacker 3 has not been installed in Batch mode. \r\nRemedy: Install the stacker 3.")]
        Epson_HST3001 = 20040,

        [Lanbero.Library.EnumDescription("Epson Error (HST3002): The stacker 3 has been installed in Standard or External Output mode. \r\nRemedy: Remove the stacker 3.")]
        Epson_HST3002 = 20041,

        /// <summary>
        /// Disc cover code; its remedy sits in parentheses on the same line instead of after a
        /// \r\n.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HDC000): The disc cover is open. (Close the disc cover.)")]
        Epson_HDC000 = 20044,

        /// <summary>
        /// Listed after HDC000 but valued 20042, below it. The text uses \r\n\r\n for blank lines
        /// between the PP-100 and PP-100N sections, so any display of these texts needs room for
        /// many lines.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HNW000): Communication with machine is disabled or filter driver has not been attached. \r\nRemedy:\r\n\r\n[For PP-100]\r\n(1) Check the power supply of the PP-100.\r\n(2) Check if the USB cable is securely connected.\r\n(3) Connect the publishing machine, and turn on the power.\r\n\r\n[For PP-100N]\r\n(1) Check the power supply of the PP-100.\r\n(2) Check if the network cable is securely connected.")]
        Epson_HNW000 = 20042,

        /// <summary>
        /// HNW001 at 20043 closes the network codes. With 20044 also in use, a new Epson code takes
        /// 20045 or one of 20028–20034.
        /// </summary>
        [Lanbero.Library.EnumDescription("Epson Error (HNW001): A non supported (firmware-)version error has occurred. Upgrade firmware of the concerning device.")]
        Epson_HNW001 = 20043,

        /// <summary>
        /// Primera block: each value is 10000 plus the number shown in the text, so Primera_17 is
        /// 10017 and reads "Primera System Error (17)". Values run from 10001 to 10042 without
        /// gaps, in listing order.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (1): Printer tray movement error. Press the Cartridge button (left button) on the unit to try again.")]
        Primera_01 = 10001,

        [Lanbero.Library.EnumDescription("Primera System Error (2): There was a problem finding the ink cartridges. Open the cover and press the Cartridge button (left button). Make sure the color cartridge is installed on the left and the black is on the right. Then close the lid.")]
        Primera_02 = 10002,

        [Lanbero.Library.EnumDescription("Primera System Error (3): The input bin is empty. Add more discs and push the Cartridge button (left button) on the unit.")]
        Primera_03 = 10003,

        [Lanbero.Library.EnumDescription("Primera System Error (4): There was an internal printer communications error. Press the Cartridge button (left button) on the unit to try again.")]
        Primera_04 = 10004,

        /// <summary>
        /// Codes 5 to 7 are worded as warnings the operator may dismiss with the left button, yet
        /// nothing in this enum marks them apart from errors; code that treats them differently has
        /// to do so by value, 10005–10007.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (5): WARNING: The COLOR cartridge (left side) is LOW on ink. To replace the cartridge, open the cover on the unit and press the Cartridge button (left button), install the new cartridge, and close the cover. To ignore the warning press the Cartridge button (left button).")]
        Primera_05 = 10005,

        [Lanbero.Library.EnumDescription("Primera System Error (6): WARNING: The BLACK cartridge (right side) is LOW on ink. To replace the cartridge, open the cover on the unit and press the Cartridge button (left button), install the new cartridge, and close the cover. To ignore the warning press the Cartridge button (left button).")]
        Primera_06 = 10006,

        [Lanbero.Library.EnumDescription("Primera System Error (7): WARNING: BOTH cartridges are LOW on ink. To replace the cartridge, open the cover on the unit and press the Cartridge button (left button)., install the new cartridges, and close the cover. To ignore the warning press the Cartridge button (left button).")]
        Primera_07 = 10007,

        [Lanbero.Library.EnumDescription("Primera System Error (8): The disc was not picked. Push the Cartridge button (left button) on the unit to try again.")]
        Primera_08 = 10008,

        [Lanbero.Library.EnumDescription("Primera System Error (9): There was an arm movement error. Press the Cartridge button (left button) on the unit to try again.")]
        Primera_09 = 10009,

        [Lanbero.Library.EnumDescription("Primera System Error (10): Arm picker error (unable to home the picker or unable to hook up the picker). Press the Cartridge button (left button) on the unit to try again.")]
        Primera_10 = 10010,

        /// <summary>
        /// Unlike its neighbours this one concerns user rights on the host, not the hardware: the
        /// remedy is a login with administrator rights and a restart of the software.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (11): The current user does not have local administrator rights. Please login with local administrator rights and restart the software.")]
        Primera_11 = 10011,

        [Lanbero.Library.EnumDescription("Primera System Error (12): There was an internal Primera software error. Please restart the Primera software.")]
        Primera_12 = 10012,

        [Lanbero.Library.EnumDescription("Primera System Error (13): No external recorder drives were found. Please unplug all cables from the Disc Publisher (including power). Then plug all cables back into the Disc Publisher, reboot the computer and then restart the software.")]
        Primera_13 = 10013,

        /// <summary>
        /// Offline Disc Publisher; a separate value from Primera_42 (10042), whose text says the
        /// robot is not responding, and from the general Primera_Statusfile_Too_Old (9).
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (14): The Disc Publisher is offline. Please ensure the unit is connected and powered on, and then shutdown and restart the software.")]
        Primera_14 = 10014,

        [Lanbero.Library.EnumDescription("Primera System Error (15): The Disc Publisher cover is open. Please close the cover.")]
        Primera_15 = 10015,

        [Lanbero.Library.EnumDescription("Primera System Error (16): The disc was not picked from the printer. Please manually remove the disc from the printer. Then close the cover and press the power button (right button) several times to reset the printer.")]
        Primera_16 = 10016,

        [Lanbero.Library.EnumDescription("Primera System Error (17): Multiple discs were picked up and moved. Please manually remove any extra discs that were moved, keeping a single disc in place. Then close the cover and press the left button.")]
        Primera_17 = 10017,

        [Lanbero.Library.EnumDescription("Primera System Error (18): The disc was dropped while moving into the Recorder. Please manually place the disc into the Recorder tray. Then close the cover and press the left button.")]
        Primera_18 = 10018,

        [Lanbero.Library.EnumDescription("Primera System Error (19): The disc was dropped while moving into the Printer. Please manually place the disc into the Printer tray. Then close the cover and press the left button.")]
        Primera_19 = 10019,

        [Lanbero.Library.EnumDescription("Primera System Error (20): The disc was dropped while moving into the Left Bin. Please manually place the disc into the Left Bin. Then close the cover and press the left button.")]
        Primera_20 = 10020,

        [Lanbero.Library.EnumDescription("Primera System Error (21): The disc was dropped while moving to the Reject area (Front Slide). Please remove the dropped disc from the printer. Then close the cover and press the left button.")]
        Primera_21 = 10021,

        /// <summary>
        /// The text poses a Yes/No question and uses typographic quotes (“ ”); those non-ASCII
        /// characters must survive the file's encoding and any output that shows these texts.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (22): The printer needs to be aligned. Would you like to align the printer now? Click “Yes” to align the printer, or “No” to quit the application.")]
        Primera_22 = 10022,

        [Lanbero.Library.EnumDescription("Primera System Error (23): The color cartridge is invalid. To change the cartridge open the cover, press the “Cartridge” button, change the cartridge, close the cover and press “Ok” to continue.")]
        Primera_23 = 10023,

        [Lanbero.Library.EnumDescription("Primera System Error (24): The black cartridge is invalid. To change the cartridge open the cover, press the “Cartridge” button, change the cartridge, close the cover and press “Ok” to continue.")]
        Primera_24 = 10024,

        [Lanbero.Library.EnumDescription("Primera System Error (25): Both cartridges are invalid. To change the cartridges open the cover, press the “Cartridge” button, change the cartridge, close the cover and press “Ok” to continue.")]
        Primera_25 = 10025,

        [Lanbero.Library.EnumDescription("Primera System Error (26): No cartridges are installed. To install cartridges open the cover, press the “Cartridge” button, change the cartridge, close the cover and press “Ok” to continue.")]
        Primera_26 = 10026,

        [Lanbero.Library.EnumDescription("Primera System Error (27): The black cartridge is in the color cartridge holder. To change the cartridges open the cover, press the “Cartridge” button, change the cartridge, close the cover and press “Ok” to continue.")]
        Primera_27 = 10027,

        [Lanbero.Library.EnumDescription("Primera System Error (28): The color cartridge is in the black cartridge holder. To change the cartridges open the cover, press the “Cartridge” button, change the cartridge, close the cover and press “Ok” to continue.")]
        Primera_28 = 10028,

        [Lanbero.Library.EnumDescription("Primera System Error (29): The cartridges are swapped (color in black and black in color holders). To change the cartridges open the cover, press the “Cartridge” button, change the cartridge, close the cover, and press “Ok” to continue.")]
        Primera_29 = 10029,

        [Lanbero.Library.EnumDescription("Primera System Error (30): This printer is not compatible with a pigment based cartridge. To change the cartridges open the cover, press the “Cartridge” button, change the cartridge, close the cover, and press “Ok” to continue.")]
        Primera_30 = 10030,

        /// <summary>
        /// Like Primera_22 this text asks a Yes/No question, here whether to repeat a failed
        /// alignment.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (31): The alignment print failed. Would you like to retry the alignment now? Click “Yes” to align the printer, or “No” to quit the application.")]
        Primera_31 = 10031,

        [Lanbero.Library.EnumDescription("Primera System Error (32): ")]
        Primera_32 = 10032,

        [Lanbero.Library.EnumDescription("Primera System Error (33): ")]
        Primera_33 = 10033,

        [Lanbero.Library.EnumDescription("Primera System Error (34): ")]
        Primera_34 = 10034,

        /// <summary>
        /// Empty-cartridge warnings 35 to 37 mirror the low-ink warnings 5 to 7 in the same order:
        /// colour, black, both.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (35): WARNING: The color cartridge is Empty. To replace the cartridge, open the cover on the unit and press the left button. Then install the new cartridge and close the cover. To ignore the warning, press the left button.")]
        Primera_35 = 10035,

        [Lanbero.Library.EnumDescription("Primera System Error (36): WARNING: The black cartridge is Empty. To replace the cartridge, open the cover on the unit and press the left button. Then install the new cartridge and close the cover. To ignore the warning, press the left button.")]
        Primera_36 = 10036,

        [Lanbero.Library.EnumDescription("Primera System Error (37): WARNING: Both cartridges are Empty. To replace the cartridge, open the cover on the unit and press the left button. Then install the new cartridge and close the cover. To ignore the warning, press the left button.")]
        Primera_37 = 10037,

        /// <summary>
        /// The text says the disc may be unprinted, so this value marks an uncertain outcome rather
        /// than a known failure.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (38): The system timed out waiting for the printer to finish. The disc may not have been printed.")]
        Primera_38 = 10038,

        [Lanbero.Library.EnumDescription("Primera System Error (39): The disc was dropped.")]
        Primera_39 = 10039,

        /// <summary>
        /// The text notes that the printer tray opens and closes with the left button while the
        /// cover is closed.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (40): The disc to be printed is missing from the printer tray. Please place the disc back into the printer tray and close the tray. NOTE: You can open/close the printer tray by pressing the left button with the cover closed.")]
        Primera_40 = 10040,

        [Lanbero.Library.EnumDescription("Primera System Error (41): ")]
        Primera_41 = 10041,
        
        /// <summary>
        /// Highest Primera value; a new Primera code continues at 10043 and keeps the
        /// 10000-plus-number rule.
        /// </summary>
        [Lanbero.Library.EnumDescription("Primera System Error (42): The robot is not responding.")]
        Primera_42 = 10042,

        // The Primera device's names.
        NONE = No_Error,
        /// <summary>
        /// UNKNOWN maps to Primera_Error_Unknown (5), not to the general Unknown_Error (1). Like
        /// NONE and the two members below, it is a second name for an existing value: it compares
        /// equal to its target, but Enum.ToString and Enum.GetName may return either name for that
        /// value, so text built from the name can vary. These aliases carry no EnumDescription of
        /// their own.
        /// </summary>
        UNKNOWN = Primera_Error_Unknown,
        /// <summary>
        /// Same value 2 as No_Status_File_Found, whose text asks for the hotfolder path to be
        /// checked.
        /// </summary>
        STATUSFILE_NOT_FOUND = No_Status_File_Found,
        /// <summary>
        /// Maps a Primera application that is not running to Primera_Statusfile_Too_Old (9), whose
        /// text reads a status file that is too old as the service not running properly.
        /// </summary>
        PRC_APPLICATION_NOT_RUNNING = Primera_Statusfile_Too_Old,

        /// <summary>
        /// Not an alias: it takes the new value 16, the next after
        /// Rimage_Warning_Check_Message_Server (15), and has its own text. A further general code
        /// would continue at 17, below the disc recorder block at 1000.
        /// </summary>
        [Lanbero.Library.EnumDescription("The robot does not report 'System OK'. Check the robot and the Primera software.")]
        ROBOT_PRC_INTERFACE_ERROR = 16
    }
}
