/*
 * Declares access to the TWAIN wrapper and a query that returns the default source's model through
 * an out string together with an error code.
 */
using log4net;
using QuickScanToolModels.Extensions;
using QuickScanToolModels.Profile;
using QuickScanToolModels.Twain;
using TWAINCommWrapper;
namespace QuickScanToolServices
{
    public interface ITwainConnectionServices
    {
        TWAINCommFunctions Twain { get; set; }
        TwainErrorCode GetDefaultSourceModel(out string device);
    }
}
