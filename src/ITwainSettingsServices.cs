/*
 * Declares the TWAIN settings contract: reading the device's selectable values, opening and
 * closing a capability session, and one setter per profile setting. Each setter returns a
 * TwainErrorCode, while the two session methods return a plain int.
 */
using QuickScanToolModels.Profile;
using QuickScanToolModels.Twain;
using TWAINCommWrapper;

namespace QuickScanToolServices
{
    public interface ITwainSettingsServices
    {
        PossibleValues CachedValues { get; set; }
        TWAINCommFunctions Twain { get; set; }

        int EndCapabilitySession();
        /// <summary>
        /// forceRetrieve defaults to false, so callers reuse CachedValues unless they ask for a
        /// fresh query.
        /// </summary>
        PossibleValues GetPossibleValues(bool forceRetrieve = false);
        TwainErrorCode SetAutoFeedMode(FeedMethod feedMethod);
        TwainErrorCode SetContrast(int value);
        TwainErrorCode SetExposure(int value);
        TwainErrorCode SetExposureAuto(bool isAuto);
        TwainErrorCode SetFeedMethod(FeedMethod feedMethod);
        TwainErrorCode SetImageQuality(ImageQuality imageQuality);
        TwainErrorCode SetOriginalOrientation(OriginalOrientation originalOrientation);
        TwainErrorCode SetOriginalSizes(OriginalSize originalSize);
        TwainErrorCode SetPixelType(ColorSettings colorSetting);
        TwainErrorCode SetResolution(Resolution resolution);
        int StartCapabilitySession();
        TwainErrorCode SetSendingSize(SendingSize sendingSize);
    }
}
