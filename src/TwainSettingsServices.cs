/*
 * Reads the scanner's TWAIN capabilities into a cached PossibleValues object and writes profile
 * settings back as TWAIN capabilities, all through one TWAINCommFunctions instance. The
 * constructor creates that instance and opens a capability session on it at once, so queries and
 * setters work without a separate Start call. GetPossibleValues issues a fixed sequence of
 * GetCapability calls, converts the raw integers to profile enums and stores the result in
 * CachedValues for later calls. Each setter converts a profile value with ToTWAINValue, calls
 * SetCapability and maps the returned integer through ToTwainErrorCode.
 */
using QuickScanToolModels.Extensions;
using QuickScanToolModels.Profile;
using QuickScanToolModels.Twain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TWAINCommWrapper;
using ProfileRange = QuickScanToolModels.Profile.Range;
using Range = TWAINCommWrapper.Range;

namespace QuickScanToolServices
{
    public class TwainSettingsServices : ITwainSettingsServices
    {
        public TWAINCommFunctions Twain { get; set; }

        /// <summary>
        /// Null until GetPossibleValues first runs; a forced retrieve replaces it.
        /// </summary>
        public PossibleValues CachedValues { get; set; } = null;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Opens a capability session right after creating the wrapper; the public Start and End
        /// methods act on this same Twain instance, and assigning a new Twain through the setter
        /// skips this call.
        /// </summary>
        public TwainSettingsServices()
        {
            log.Debug("Initializing TwainSettingsServices");
            Twain = new TWAINCommFunctions();
            Twain.StartCapabilitySession();
            log.Debug("TwainSettingsServices finished initializing");
        }
        /// <summary>
        /// Returns the wrapper's integer status unchanged, not converted to TwainErrorCode like the
        /// setters; EndCapabilitySession below does the same.
        /// </summary>
        public int StartCapabilitySession()
        {
            return Twain.StartCapabilitySession();
        }

        public int EndCapabilitySession()
        {
            return Twain.EndCapabilitySession();
        }

        /// <summary>
        /// Returns CachedValues unless it is null or forceRetrieve is true; otherwise queries the
        /// device afresh. An exception at any step skips the remaining queries and is only logged.
        /// </summary>
        public PossibleValues GetPossibleValues(bool forceRetrieve = false)
        {
            if (CachedValues != null && !forceRetrieve)
            {
                log.Debug("TWAIN cached capabilities used.");
                return CachedValues;
            }

            log.Debug("Getting TWAIN Capabilities.");

            var result = new PossibleValues();
            try
            {
                // One array, flag and range are passed by ref to every query, so each list is
                // built from arr before the next GetCapability call reuses it.
                int[] arr = new int[] { };
                bool booleanValue = false;
                Range rangeValue = new Range { };

                // Raw values whose converted value is 0 are dropped; the same filter follows each
                // list query below.
                Twain.GetCapability((short)TCapability.SUPPORTEDSIZES, ref arr);
                result.OriginalSizes = arr.Select(s => ((TOriginalSize)s).ToJALROVIKValue())
                                     .Where(s => s != 0).ToList();

                // Customizable sizes are appended after the supported ones, and duplicates are not
                // removed.
                Twain.GetCapability((short)TCapability.CUSTOMIZABLESIZE, ref arr);
                result.OriginalSizes.AddRange(arr.Select(s => ((TOriginalSize)s).ToJALROVIKValue())
                                     .Where(s => s != 0));

                if (result.OriginalSizes.Count > 0)
                {
                    // Moves the first Letter to the head of the list if it is present.
                    // For example, [A5, Letter, Ledger] becomes [Letter, A5, Ledger].
                    if (result.OriginalSizes.Remove(OriginalSize.Letter))
                    {
                        result.OriginalSizes.Insert(0, OriginalSize.Letter);
                    }
                }

                Twain.GetCapability((short)TCapability.ORIENTATION, ref arr);
                result.OriginalOrientations = arr.Select(s => ((TOriginalOrientation)s).ToJALROVIKValue())
                                     .Where(s => s != 0).ToList();

                result.FeedMethods = new List<FeedMethod>();
                // Manual is offered only when the feeder flag is true, because the Count check can
                // pass only after AutoFeeder was added. Example: feeder true, duplex true,
                // additional false gives [AutoFeeder, Manual, Duplex]; feeder false, duplex true
                // gives [Duplex].
                Twain.GetCapability((short)TCapability.PAPERCATHEDPAGE, ref booleanValue);
                if (booleanValue)
                {
                    result.FeedMethods.Add(FeedMethod.AutoFeeder);
                }
                if (result.FeedMethods.Count > 0)
                {
                    result.FeedMethods.Add(FeedMethod.Manual);
                }

                Twain.GetCapability((short)TCapability.DUPLEXENABLED, ref booleanValue);
                if (booleanValue)
                {
                    result.FeedMethods.Add(FeedMethod.Duplex);
                }

                Twain.GetCapability((short)TCapability.ADDITIONALDUPLEX, ref booleanValue);
                if (booleanValue)
                {
                    result.FeedMethods.Add(FeedMethod.AdditionalOption);
                }

                // MAX is appended when the device returned any raw resolution, tested on arr
                // before filtering, so raw values that all convert to 0 still yield a list holding
                // only MAX.
                Twain.GetCapability((short)TCapability.ICXRESOLUTION, ref arr);
                result.Resolutions = arr.Select(s => s.ToJALROVIKValue()).Where(s => s != 0).ToList();
                if (arr.Length > 0)
                {
                    result.Resolutions.Add(Resolution.MAX);
                }

                // must be set before PIXELTYPE for the Taskalfa 226CI with FS-1526
                Twain.GetCapability((short)TCapability.ICXBITDEPTH, ref arr);

                // The bit-depth values read just before are overwritten here and never used; only
                // the order of the two queries matters.
                Twain.GetCapability((short)TCapability.PIXELTYPE, ref arr);
                result.ColorSettings = arr.Select(s => ((TColorSettings)s).ToJALROVIKValue())
                                     .Where(s => s != 0).ToList();

                Twain.GetCapability((short)TCapability.ICXIMAGEQUALITY, ref arr);
                result.ImageQualities = arr.Select(s => ((TImageQuality)s).ToJALROVIKValue())
                                     .Where(s => s != 0).ToList();

                Twain.GetCapability((short)TCapability.ICXPAGESIZE, ref arr);
                result.SendingSizes = arr.Select(s => ((TSendingSize)s).ToJALROVIKValue())
                                     .Where(s => s != 0).ToList();

                // Exposure modes are fixed to Auto and Manual whatever the device reports; only
                // the numeric range comes from the device.
                Twain.GetCapability((short)TCapability.EXPOSURE, ref rangeValue);
                result.Exposures = new List<Exposure>() { Exposure.Auto, Exposure.Manual };
                result.ExposureRange = new ProfileRange { Min = rangeValue.min, Max = rangeValue.max, Step = rangeValue.step, Value = rangeValue.value};

                Twain.GetCapability((short)TCapability.CONTRAST, ref rangeValue);
                result.ContrastRange = new ProfileRange { Min = rangeValue.min, Max = rangeValue.max, Step = rangeValue.step, Value = rangeValue.value };
            }
            catch(Exception e)
            {
                log.Error("Problem retrieving possible values", e);
            }

            // Stored even after an exception, so a later call without forceRetrieve returns this
            // partly filled result.
            CachedValues = result;

            return result;
        }

        public TwainErrorCode SetOriginalSizes(OriginalSize originalSize)
        {
            // Enum setters follow one pattern: convert with ToTWAINValue, cast to int, send, and
            // map the status with ToTwainErrorCode.
            return Twain.SetCapability((short)TCapability.SUPPORTEDSIZES, ((int)originalSize.ToTWAINValue())).ToTwainErrorCode();
        }

        public TwainErrorCode SetOriginalOrientation(OriginalOrientation originalOrientation)
        {
            return Twain.SetCapability((short)TCapability.ORIENTATION, ((int)originalOrientation.ToTWAINValue())).ToTwainErrorCode();
        }

        public TwainErrorCode SetFeedMethod(FeedMethod feedMethod)
        {
            // Feeder and duplex are first cleared to 0 so the switch starts from a known state.
            // Only the code of the last SetCapability call is returned; earlier failures are
            // overwritten.
            TwainErrorCode resultCode = TwainErrorCode.DEFAULT;
            resultCode = Twain.SetCapability((short)TCapability.PAPERCATHEDPAGE, 0).ToTwainErrorCode();
            resultCode = Twain.SetCapability((short)TCapability.DUPLEXENABLED, 0).ToTwainErrorCode();

            switch (feedMethod)
            {
                // Manual repeats the reset values, leaving feeder and duplex off.
                case FeedMethod.Manual:
                    resultCode = Twain.SetCapability((short)TCapability.PAPERCATHEDPAGE, 0).ToTwainErrorCode();
                    resultCode = Twain.SetCapability((short)TCapability.DUPLEXENABLED, 0).ToTwainErrorCode();
                    break;
                case FeedMethod.Duplex:
                    resultCode = Twain.SetCapability((short)TCapability.PAPERCATHEDPAGE, 0).ToTwainErrorCode();
                    resultCode = Twain.SetCapability((short)TCapability.DUPLEXENABLED, 1).ToTwainErrorCode();
                    break;
                // AdditionalOption turns on the feeder, duplex and ADDITIONALDUPLEX together.
                case FeedMethod.AdditionalOption:
                    resultCode = Twain.SetCapability((short)TCapability.PAPERCATHEDPAGE, 1).ToTwainErrorCode();
                    resultCode = Twain.SetCapability((short)TCapability.DUPLEXENABLED, 1).ToTwainErrorCode();
                    resultCode = Twain.SetCapability((short)TCapability.ADDITIONALDUPLEX, 1).ToTwainErrorCode();
                    break;
                // AutoFeeder and any other value enable only the feeder, with duplex left at the 0
                // set above.
                default:
                    resultCode = Twain.SetCapability((short)TCapability.PAPERCATHEDPAGE, 1).ToTwainErrorCode();
                    break;
            }

            return resultCode;
        }

        public TwainErrorCode SetAutoFeedMode(FeedMethod feedMethod)
        {
            // Sends 1 only for AutoFeeder; every other feed method, Duplex included, sends 0.
            return Twain.SetCapability((short)TCapability.AUTOFEEDMODE, feedMethod == FeedMethod.AutoFeeder ? 1 : 0).ToTwainErrorCode();
        }

        public TwainErrorCode SetResolution(Resolution resolution)
        {
            // The same value goes to ICXRESOLUTION and ICXRESOLUTION_M; only the first call's
            // result is returned and the second's is discarded.
            var resultCode = Twain.SetCapability((short)TCapability.ICXRESOLUTION, resolution.ToTWAINValue()).ToTwainErrorCode();
            Twain.SetCapability((short)TCapability.ICXRESOLUTION_M, resolution.ToTWAINValue());
            return resultCode;
        }

        public TwainErrorCode SetPixelType(ColorSettings colorSetting)
        {
            return Twain.SetCapability((short)TCapability.PIXELTYPE, ((int)colorSetting.ToTWAINValue())).ToTwainErrorCode();
        }

        public TwainErrorCode SetExposureAuto(bool isAuto)
        {
            // true is sent as 1, false as 0.
            return Twain.SetCapability((short)TCapability.EXPOSUREAUTO, isAuto?1:0).ToTwainErrorCode();
        }

        public TwainErrorCode SetExposure(int value)
        {
            // The integer is sent as is, with no check against ExposureRange; SetContrast does the
            // same with ContrastRange.
            return Twain.SetCapability((short)TCapability.EXPOSURE, value).ToTwainErrorCode();
        }

        public TwainErrorCode SetImageQuality(ImageQuality imageQuality)
        {
            return Twain.SetCapability((short)TCapability.ICXIMAGEQUALITY, ((int)imageQuality.ToTWAINValue())).ToTwainErrorCode();
        }

        public TwainErrorCode SetContrast(int value)
        {
            return Twain.SetCapability((short)TCapability.CONTRAST, value).ToTwainErrorCode();
        }

        public TwainErrorCode SetSendingSize(SendingSize value)
        {
            return Twain.SetCapability((short)TCapability.ICXPAGESIZE, ((int)value.ToTWAINValue())).ToTwainErrorCode();
        }
    }
}
