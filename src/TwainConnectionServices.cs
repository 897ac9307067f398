/*
 * Finds the default TWAIN scanner by first asking the TWAIN wrapper which device is connected,
 * then, only on success, reading the driver's INI files for a fuller description.
 * GetDefaultSourceModel fixes that order: TWAIN call first, INI read second, and the INI result
 * replaces the device text only when parsing produced an object. The constructor sets the root
 * folder under the common documents folder, and the INI reader joins it with file names taken from
 * RegList.ini.
 */
using IniParser;
using log4net;
using QuickScanToolModels.Extensions;
using QuickScanToolModels.Twain;
using QuickScanToolResources.Properties;
using System;
using System.IO;
using System.Reflection;
using TWAINCommWrapper;

namespace QuickScanToolServices
{
    public class TwainConnectionServices : ITwainConnectionServices
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TWAINCommFunctions Twain { get; set; }
        public string TwainConnectionRootLocation { get; set; }
        public string TwainConnectionDetailsLocation { get; set; }

        public TwainConnectionServices()
        {
            log.Debug("Initializing TwainConnectionServices");
            Twain = new TWAINCommFunctions();
            TwainConnectionRootLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Jalrovik", "KM_TWAIN");
            TwainConnectionDetailsLocation = Path.Combine(TwainConnectionRootLocation, "KMSCNTOOL");
            log.Debug("TwainConnectionServices finished initializing");
        }

        public TwainErrorCode GetDefaultSourceModel(out string device)
        {
            // The two failure codes replace the device text with a fixed message. Every code but
            // success is returned immediately.
            TwainErrorCode response = GetDefaultSourceModelFromTWAIN(out device);

            // A missing TWAIN layer or absent device is reported with a fixed message, and the INI
            // files are not read.
            if (response == TwainErrorCode.TWCC_NOTWAIN)
            {
                device = Resource.CONNECTED_TO_NO_TWAIN;
                return response;
            }

            if (response == TwainErrorCode.TWCC_NOPAPERDETECTED)
            {
                device = Resource.CONNECTED_TO_NO_DEVICE_CONNECTED;
                return response;
            }

            if (response != TwainErrorCode.TWCC_SUCCESS)
            {
                return response;
            }

            // A null result keeps the device text the TWAIN call returned, but the method still
            // reports success.
            TwainConnectionInfo twainConnection = GetDefaultSourceModelFromIni();
            if (twainConnection != null)
            {
                device = twainConnection.ToString();
            }

            // Still need to communicate through TWAIN, otherwise there wouldn't be a way to know if the device is still connected
            return TwainErrorCode.TWCC_SUCCESS;
        }

        /// <summary>
        /// Reads TWAIN Connection Information from the INI files written by the TWAIN driver
        /// This method does no communication to Hardware
        /// </summary>
        /// <returns></returns>
        private TwainConnectionInfo GetDefaultSourceModelFromIni()
        {
            try
            {
                FileIniDataParser parser = new FileIniDataParser();

                IniParser.Model.IniData information = parser.ReadFile(Path.Combine(TwainConnectionRootLocation, "RegList.ini"));

                // For example, DefaultUse = 2 selects the section "Scanner2", whose DefFile names
                // the second INI file, resolved relative to the root folder.
                string defaultDeviceInfoID = information["Setting"]["DefaultUse"];
                string dynamicSection = "Scanner" + defaultDeviceInfoID;
                string connectionFile = information[dynamicSection]["DefFile"];

                IniParser.Model.IniData details = parser.ReadFile(Path.Combine(TwainConnectionRootLocation, connectionFile));

                // A missing or non-numeric Type leaves parsedType at 0, so the enum value cast
                // from 0 is stored.
                int.TryParse(information[dynamicSection]["Type"], out int parsedType);

                TwainConnectionInfo connection = new TwainConnectionInfo
                {
                    Type = (TwainConnectionType)parsedType,
                    Name = information[dynamicSection]["Name"],
                    Model = information[dynamicSection]["Model"],
                    ScannerAddress = details["Contents"]["ScannerAddress"]
                };
                return connection;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing file, section or key, ends here and makes the
                // method return null.
                log.Error("Problem reading TWAIN Info files", ex);
            }
            return null;
        }

        private TwainErrorCode GetDefaultSourceModelFromTWAIN(out string device)
        {
            log.Debug("Communicating with TWAIN to retrieve default device");
            device = "";
            try
            {
                // The wrapper fills device through the reference and returns an integer code,
                // which is converted for each comparison.
                int res = Twain.GetConnectedDevice(ref device);
                if (res.ToTwainErrorCode() == TwainErrorCode.TWCC_NOTWAIN)
                {
                    // These messages match the ones GetDefaultSourceModel assigns for the same
                    // codes, so the caller sees the same text either way.
                    device = Resource.CONNECTED_TO_NO_TWAIN;
                }
                else if (res.ToTwainErrorCode() == TwainErrorCode.TWCC_NOPAPERDETECTED)
                {
                    device = Resource.CONNECTED_TO_NO_DEVICE_CONNECTED;
                }

                log.Debug("Default device is " + device);
                return res.ToTwainErrorCode();
            }
            catch (Exception ex)
            {
                log.Error("Problem retrieving default source model name", ex);
            }
            // After an exception, device stays an empty string and this code is returned, so
            // GetDefaultSourceModel returns it without reading the INI files.
            return TwainErrorCode.TWCC_STATE_6;
        }
    }
}
