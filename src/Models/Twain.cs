namespace QuickScanToolModels.Twain
{
    /// <summary>
    /// The codes the TWAIN wrapper answers.
    /// </summary>
    public enum TwainErrorCode { DEFAULT = -1, TWCC_SUCCESS = 0, TWCC_NOTWAIN = 1, TWCC_NOPAPERDETECTED = 2, TWCC_STATE_6 = 3 }

    /// <summary>
    /// The capability ids passed to the wrapper.
    /// </summary>
    public enum TCapability : short
    {
        SUPPORTEDSIZES = 1, CUSTOMIZABLESIZE, ORIENTATION, PAPERCATHEDPAGE, DUPLEXENABLED, ADDITIONALDUPLEX,
        ICXRESOLUTION, ICXRESOLUTION_M, ICXBITDEPTH, PIXELTYPE, ICXIMAGEQUALITY, ICXPAGESIZE,
        EXPOSURE, CONTRAST, AUTOFEEDMODE, EXPOSUREAUTO
    }

    // The driver's numbers; each member has the name of its profile-side counterpart.
    public enum TOriginalSize { A4 = 1, Letter = 3, Legal = 4, A5 = 5, Ledger = 9, Executive = 10, A3 = 11, B4JIS = 24 }

    public enum TOriginalOrientation { Portrait = 1, Landscape = 3 }

    public enum TColorSettings { BlackAndWhite = 1, Grayscale = 2, Color = 3 }

    public enum TImageQuality { Text = 1, Photo = 2, TextAndPhoto = 3 }

    public enum TSendingSize { SameAsOriginal = 1, A4 = 2, Letter = 3 }

    public enum TwainConnectionType { USB = 0, Network = 1 }

    /// <summary>
    /// The default scanner as the driver's INI files describe it.
    /// </summary>
    public class TwainConnectionInfo
    {
        public TwainConnectionType Type { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string ScannerAddress { get; set; }

        public override string ToString()
        {
            return $"{Name} ({Model}) {Type} {ScannerAddress}";
        }
    }
}
