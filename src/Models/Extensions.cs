/*
 * Every enum pair goes through one generic name-based converter, while resolutions travel as plain
 * dpi integers checked against Resolution, with MAX turned into 0 both ways.
 */
using QuickScanToolModels.Profile;
using QuickScanToolModels.Twain;
using System;

namespace QuickScanToolModels.Extensions
{
    /// <summary>
    /// Converts between the driver's values (ToTWAINValue) and the profile's values
    /// (ToJALROVIKValue). Members are matched by name; a value with no counterpart converts to 0.
    /// </summary>
    public static class TwainExtensions
    {
        /// <summary>
        /// Plain cast: a code outside TwainErrorCode stays as its bare number.
        /// </summary>
        public static TwainErrorCode ToTwainErrorCode(this int code) => (TwainErrorCode)code;

        /// <summary>
        /// Example: TOriginalSize.A3 (11) gives the name "A3", which parses to OriginalSize.A3 (4);
        /// an undefined driver number such as 99 gives 0.
        /// </summary>
        public static OriginalSize ToJALROVIKValue(this TOriginalSize value) => Convert<TOriginalSize, OriginalSize>(value);
        public static OriginalOrientation ToJALROVIKValue(this TOriginalOrientation value) => Convert<TOriginalOrientation, OriginalOrientation>(value);
        public static ColorSettings ToJALROVIKValue(this TColorSettings value) => Convert<TColorSettings, ColorSettings>(value);
        public static ImageQuality ToJALROVIKValue(this TImageQuality value) => Convert<TImageQuality, ImageQuality>(value);
        public static SendingSize ToJALROVIKValue(this TSendingSize value) => Convert<TSendingSize, SendingSize>(value);

        /// <summary>
        /// A resolution in dots per inch.
        /// </summary>
        public static Resolution ToJALROVIKValue(this int dpi) => dpi != (int)Resolution.MAX && Enum.IsDefined((Resolution)dpi) ? (Resolution)dpi : 0;

        public static TOriginalSize ToTWAINValue(this OriginalSize value) => Convert<OriginalSize, TOriginalSize>(value);
        public static TOriginalOrientation ToTWAINValue(this OriginalOrientation value) => Convert<OriginalOrientation, TOriginalOrientation>(value);
        public static TColorSettings ToTWAINValue(this ColorSettings value) => Convert<ColorSettings, TColorSettings>(value);
        public static TImageQuality ToTWAINValue(this ImageQuality value) => Convert<ImageQuality, TImageQuality>(value);
        public static TSendingSize ToTWAINValue(this SendingSize value) => Convert<SendingSize, TSendingSize>(value);
        /// <summary>
        /// Round-trips through the dpi overload: DPI_300 comes back as itself and gives 300, while
        /// MAX comes back as 0 and so gives 0.
        /// </summary>
        public static int ToTWAINValue(this Resolution resolution) => ((int)resolution).ToJALROVIKValue() == resolution ? (int)resolution : 0;

        private static TTo Convert<TFrom, TTo>(TFrom value) where TFrom : struct, Enum where TTo : struct, Enum
        {
            // The IsDefined check is needed because an undefined value's ToString is its digits,
            // which TryParse would accept and return as an undefined TTo.
            return Enum.IsDefined(value) && Enum.TryParse(value.ToString(), out TTo result) ? result : default;
        }
    }
}
