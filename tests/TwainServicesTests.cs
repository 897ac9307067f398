/*
 * Exercises TwainConnectionServices and TwainSettingsServices against the wrapper's static
 * description of one scanner, which the constructor clears and refills before every test so
 * nothing leaks between tests. The values mix driver numbers with and without profile counterparts
 * to show what conversion keeps and drops. The setter tests read back what the wrapper recorded in
 * Values. The connection test writes driver INI files to a per-test folder to show that they
 * replace the wrapper's device name in the description.
 */
using QuickScanToolModels.Profile;
using QuickScanToolModels.Twain;
using QuickScanToolResources.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using TWAINCommWrapper;
using Xunit;

namespace QuickScanToolServices.Tests
{
    /// <summary>
    /// All tests on the stand-in's one scanner stay in this class, so none runs beside another.
    /// </summary>
    public class TwainServicesTests : IDisposable
    {
        private readonly string _iniFolder = Path.Combine(Path.GetTempPath(), "twain-" + Guid.NewGuid());

        public TwainServicesTests()
        {
            Directory.CreateDirectory(_iniFolder);
            TWAINCommFunctions.DeviceName = "Office scanner";
            // Values is cleared too, so each setter assertion sees only writes made in its own
            // test.
            TWAINCommFunctions.Lists.Clear();
            TWAINCommFunctions.Flags.Clear();
            TWAINCommFunctions.Ranges.Clear();
            TWAINCommFunctions.Values.Clear();
            // 1 and 3 are A4 and Letter in TOriginalSize; 99 has no member and is expected to be
            // dropped.
            TWAINCommFunctions.Lists[(short)TCapability.SUPPORTEDSIZES] = new[] { 1, 3, 99 };
            // The customizable size 11 is TOriginalSize.A3, which is expected to join the
            // supported sizes.
            TWAINCommFunctions.Lists[(short)TCapability.CUSTOMIZABLESIZE] = new[] { 11 };
            TWAINCommFunctions.Lists[(short)TCapability.ORIENTATION] = new[] { 1, 3 };
            TWAINCommFunctions.Flags[(short)TCapability.PAPERCATHEDPAGE] = true;
            TWAINCommFunctions.Flags[(short)TCapability.DUPLEXENABLED] = true;
            // Present but false: the flag is described, so it can be written, yet it adds no feed
            // method.
            TWAINCommFunctions.Flags[(short)TCapability.ADDITIONALDUPLEX] = false;
            // 250 dpi has no Resolution member; the expected list holds DPI_300, DPI_600 and then
            // MAX.
            TWAINCommFunctions.Lists[(short)TCapability.ICXRESOLUTION] = new[] { 300, 600, 250 };
            TWAINCommFunctions.Lists[(short)TCapability.ICXRESOLUTION_M] = new[] { 300, 600 };
            TWAINCommFunctions.Lists[(short)TCapability.PIXELTYPE] = new[] { 1, 3 };
            TWAINCommFunctions.Lists[(short)TCapability.ICXIMAGEQUALITY] = new[] { 2 };
            TWAINCommFunctions.Ranges[(short)TCapability.EXPOSURE] = new TWAINCommWrapper.Range { min = -5, max = 5, step = 1, value = 0 };
            TWAINCommFunctions.Ranges[(short)TCapability.CONTRAST] = new TWAINCommWrapper.Range { min = 0, max = 10, step = 2, value = 4 };
            TWAINCommFunctions.Flags[(short)TCapability.EXPOSUREAUTO] = false;
        }

        public void Dispose()
        {
            Directory.Delete(_iniFolder, true);
        }

        [Fact]
        public void DefaultSourceModelIsDescribedByTheDriverIniFiles()
        {
            // The INI folder starts empty, so the device name comes from the wrapper.
            var services = new TwainConnectionServices { TwainConnectionRootLocation = _iniFolder };

            Assert.Equal(TwainErrorCode.TWCC_SUCCESS, services.GetDefaultSourceModel(out string device));
            Assert.Equal("Office scanner", device);

            // DefaultUse=2 picks [Scanner2]; Type=1 is TwainConnectionType.Network, and DefFile
            // names the second file, which holds the scanner address.
            File.WriteAllText(Path.Combine(_iniFolder, "RegList.ini"), "[Setting]\nDefaultUse=2\n[Scanner1]\nName=Old\n[Scanner2]\nName=Front desk\nModel=MF 100\nType=1\nDefFile=Scanner2.ini\n");
            File.WriteAllText(Path.Combine(_iniFolder, "Scanner2.ini"), "[Contents]\nScannerAddress=scanner.example\n");
            Assert.Equal(TwainErrorCode.TWCC_SUCCESS, services.GetDefaultSourceModel(out device));
            // Matches TwainConnectionInfo.ToString's layout of name, model in brackets, type and
            // address.
            Assert.Equal("Front desk (MF 100) Network scanner.example", device);

            // A TWAIN call that throws is reported with its own code and no description.
            services.Twain = null;
            Assert.Equal(TwainErrorCode.TWCC_STATE_6, services.GetDefaultSourceModel(out device));
            Assert.Equal("", device);
            services.Twain = new TWAINCommFunctions();

            TWAINCommFunctions.DeviceName = null;
            // With no device name the wrapper answers 2, which is TWCC_NOPAPERDETECTED; the
            // description is then the resource text.
            Assert.Equal(TwainErrorCode.TWCC_NOPAPERDETECTED, services.GetDefaultSourceModel(out device));
            Assert.Equal(Resource.CONNECTED_TO_NO_DEVICE_CONNECTED, device);
        }

        [Fact]
        public void PossibleValuesAreConvertedAndCached()
        {
            var services = new TwainSettingsServices();

            PossibleValues values = services.GetPossibleValues();

            Assert.Equal(new[] { OriginalSize.Letter, OriginalSize.A4, OriginalSize.A3 }, values.OriginalSizes);
            Assert.Equal(new[] { OriginalOrientation.Portrait, OriginalOrientation.Landscape }, values.OriginalOrientations);
            Assert.Equal(new[] { FeedMethod.AutoFeeder, FeedMethod.Manual, FeedMethod.Duplex }, values.FeedMethods);
            Assert.Equal(new[] { Resolution.DPI_300, Resolution.DPI_600, Resolution.MAX }, values.Resolutions);
            Assert.Equal(new[] { ColorSettings.BlackAndWhite, ColorSettings.Color }, values.ColorSettings);
            Assert.Equal(new[] { ImageQuality.Photo }, values.ImageQualities);
            // No ICXPAGESIZE list is described, so there are no sending sizes.
            Assert.Empty(values.SendingSizes);
            Assert.Equal(new[] { Exposure.Auto, Exposure.Manual }, values.Exposures);
            Assert.Equal((-5, 5, 1, 0), (values.ExposureRange.Min, values.ExposureRange.Max, values.ExposureRange.Step, values.ExposureRange.Value));
            Assert.Equal((0, 10, 2, 4), (values.ContrastRange.Min, values.ContrastRange.Max, values.ContrastRange.Step, values.ContrastRange.Value));

            TWAINCommFunctions.Flags[(short)TCapability.PAPERCATHEDPAGE] = false;
            // Changing the description does not change the answer: the first result is cached and
            // the same instance comes back.
            Assert.Same(values, services.GetPossibleValues());
            // Passing true rereads the driver; with the feeder flag off, only Duplex is left.
            Assert.Equal(new[] { FeedMethod.Duplex }, services.GetPossibleValues(true).FeedMethods);
        }

        [Fact]
        public void SettersWriteTheDriverValues()
        {
            var services = new TwainSettingsServices();

            Assert.Equal(TwainErrorCode.TWCC_SUCCESS, services.SetOriginalSizes(OriginalSize.Letter));
            services.SetOriginalOrientation(OriginalOrientation.Landscape);
            services.SetPixelType(ColorSettings.Grayscale);
            services.SetImageQuality(ImageQuality.TextAndPhoto);
            services.SetResolution(Resolution.DPI_600);
            services.SetExposureAuto(true);
            services.SetExposure(-3);
            services.SetContrast(6);

            // Letter is written as TOriginalSize.Letter, 3; likewise Landscape is written as 3,
            // Grayscale as 2 and TextAndPhoto as 3.
            Assert.Equal(3, TWAINCommFunctions.Values[(short)TCapability.SUPPORTEDSIZES]);
            Assert.Equal(3, TWAINCommFunctions.Values[(short)TCapability.ORIENTATION]);
            Assert.Equal(2, TWAINCommFunctions.Values[(short)TCapability.PIXELTYPE]);
            Assert.Equal(3, TWAINCommFunctions.Values[(short)TCapability.ICXIMAGEQUALITY]);
            Assert.Equal(600, TWAINCommFunctions.Values[(short)TCapability.ICXRESOLUTION]);
            // SetResolution writes 600 to both resolution capabilities.
            Assert.Equal(600, TWAINCommFunctions.Values[(short)TCapability.ICXRESOLUTION_M]);
            Assert.Equal(1, TWAINCommFunctions.Values[(short)TCapability.EXPOSUREAUTO]);
            Assert.Equal(-3, TWAINCommFunctions.Values[(short)TCapability.EXPOSURE]);
            Assert.Equal(6, TWAINCommFunctions.Values[(short)TCapability.CONTRAST]);

            // The scanner has no sending size and no auto feed mode.
            Assert.NotEqual(TwainErrorCode.TWCC_SUCCESS, services.SetSendingSize(SendingSize.A4));
            // AUTOFEEDMODE is in none of the dictionaries, so SetCapability answers -1 until the
            // flag is added below.
            Assert.NotEqual(TwainErrorCode.TWCC_SUCCESS, services.SetAutoFeedMode(FeedMethod.AutoFeeder));

            TWAINCommFunctions.Flags[(short)TCapability.AUTOFEEDMODE] = true;
            services.SetAutoFeedMode(FeedMethod.Manual);
            // Manual is written as 0 and AutoFeeder as 1.
            Assert.Equal(0, TWAINCommFunctions.Values[(short)TCapability.AUTOFEEDMODE]);
            services.SetAutoFeedMode(FeedMethod.AutoFeeder);
            Assert.Equal(1, TWAINCommFunctions.Values[(short)TCapability.AUTOFEEDMODE]);
        }

        /// <summary>
        /// Each row gives the mode, then the expected PAPERCATHEDPAGE, DUPLEXENABLED and
        /// ADDITIONALDUPLEX values.
        /// </summary>
        [Theory]
        [InlineData(FeedMethod.Manual, 0, 0, 0)]
        [InlineData(FeedMethod.Duplex, 0, 1, 0)]
        [InlineData(FeedMethod.AdditionalOption, 1, 1, 1)]
        [InlineData(FeedMethod.AutoFeeder, 1, 0, 0)]
        public void SetFeedMethodSwitchesFeederAndDuplexOffBeforeTheMode(FeedMethod feedMethod, int feeder, int duplex, int additional)
        {
            var services = new TwainSettingsServices();
            // AdditionalOption first turns every switch on (the last row shows 1, 1, 1), so a 0 in
            // a row shows that switch was turned off.
            services.SetFeedMethod(FeedMethod.AdditionalOption);
            // ADDITIONALDUPLEX's record is removed so that only a write from the call under test
            // can show in the last column.
            TWAINCommFunctions.Values.Remove((short)TCapability.ADDITIONALDUPLEX);

            Assert.Equal(TwainErrorCode.TWCC_SUCCESS, services.SetFeedMethod(feedMethod));

            Assert.Equal(feeder, TWAINCommFunctions.Values[(short)TCapability.PAPERCATHEDPAGE]);
            Assert.Equal(duplex, TWAINCommFunctions.Values[(short)TCapability.DUPLEXENABLED]);
            // GetValueOrDefault gives 0 when ADDITIONALDUPLEX was not written at all, so a 0 here
            // also covers modes that leave it alone.
            Assert.Equal(additional, TWAINCommFunctions.Values.GetValueOrDefault((short)TCapability.ADDITIONALDUPLEX));
        }
    }
}
