using System.Collections.Generic;

namespace QuickScanToolModels.Profile
{
    /// <summary>
    /// A scan profile, saved one XML file each by ProfilesServices.
    /// </summary>
    public class Profile
    {
        public string Id { get; set; }
        public Exposure Exposure { get; set; }
    }

    public class Range
    {
        public int Min { get; set; }
        public int Max { get; set; }
        public int Step { get; set; }
        public int Value { get; set; }
    }

    /// <summary>
    /// The values the default scanner offers, as GetPossibleValues reads them from the driver.
    /// </summary>
    public class PossibleValues
    {
        public List<OriginalSize> OriginalSizes { get; set; } = new List<OriginalSize>();
        public List<OriginalOrientation> OriginalOrientations { get; set; } = new List<OriginalOrientation>();
        public List<FeedMethod> FeedMethods { get; set; } = new List<FeedMethod>();
        public List<Resolution> Resolutions { get; set; } = new List<Resolution>();
        public List<ColorSettings> ColorSettings { get; set; } = new List<ColorSettings>();
        public List<ImageQuality> ImageQualities { get; set; } = new List<ImageQuality>();
        public List<SendingSize> SendingSizes { get; set; } = new List<SendingSize>();
        public List<Exposure> Exposures { get; set; } = new List<Exposure>();
        public Range ExposureRange { get; set; }
        public Range ContrastRange { get; set; }
    }

    public enum Exposure { Normal, Auto, Manual }

    public enum ScanDestination { AsEMail, ToFile, ToFolder }

    public enum FileFormat { BMP, JPEG, PDF, PNG, Multi_TIFF, XPS }

    public enum PDFA { NonApplicable, PDFA1b, PDFA2b }

    public enum AfterScanEvent { None, DisplayIndicator, OpenPreview }

    public enum FeedMethod { ADF, FlatBed, AutoFeeder, Manual, Duplex, AdditionalOption }

    // The enums below are converted from the driver's values, and 0 stands for a driver value
    // that has no counterpart here.
    public enum OriginalSize { Letter = 1, Legal, Ledger, A3, A4, A5, B4JIS, Executive }

    public enum OriginalOrientation { Portrait = 1, Landscape }

    public enum ColorSettings { BlackAndWhite = 1, Grayscale, Color }

    public enum ImageQuality { Text = 1, Photo, TextAndPhoto }

    public enum SendingSize { SameAsOriginal = 1, Letter, A4 }

    /// <summary>
    /// Each resolution's number is its dots per inch; MAX stands for the scanner's highest.
    /// </summary>
    public enum Resolution { MAX = 1, DPI_100 = 100, DPI_150 = 150, DPI_200 = 200, DPI_300 = 300, DPI_400 = 400, DPI_600 = 600, DPI_800 = 800, DPI_1200 = 1200 }
}
