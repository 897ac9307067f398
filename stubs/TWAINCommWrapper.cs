// Stand-in for the maker's TWAINCommWrapper and the scanner behind it: no TWAIN protocol and no
// scanning. The host (a test or the example) describes the one scanner of the process through the
// public static members; the stand-in answers from that description and records what is set.
using System.Collections.Generic;

namespace TWAINCommWrapper
{
    public class Range
    {
        public int min { get; set; }
        public int max { get; set; }
        public int step { get; set; }
        public int value { get; set; }
    }

    public class TWAINCommFunctions
    {
        /// <summary>
        /// The codes answered, equal to TwainErrorCode's TWCC_SUCCESS, TWCC_NOPAPERDETECTED and DEFAULT.
        /// </summary>
        public const int Success = 0;
        public const int NoPaperDetected = 2;
        public const int Failure = -1;

        /// <summary>
        /// The name the connected device reports; null when no device is connected.
        /// </summary>
        public static string DeviceName { get; set; }
        public static Dictionary<short, int[]> Lists { get; } = new Dictionary<short, int[]>();
        public static Dictionary<short, bool> Flags { get; } = new Dictionary<short, bool>();
        public static Dictionary<short, Range> Ranges { get; } = new Dictionary<short, Range>();
        /// <summary>
        /// The value each capability was last set to.
        /// </summary>
        public static Dictionary<short, int> Values { get; } = new Dictionary<short, int>();

        public int StartCapabilitySession()
        {
            return Success;
        }

        public int EndCapabilitySession()
        {
            return Success;
        }

        public int GetConnectedDevice(ref string device)
        {
            if (DeviceName == null)
            {
                return NoPaperDetected;
            }
            device = DeviceName;
            return Success;
        }

        public int GetCapability(short capability, ref int[] values)
        {
            bool found = Lists.TryGetValue(capability, out values);
            values = found ? values : new int[] { };
            return found ? Success : Failure;
        }

        public int GetCapability(short capability, ref bool value)
        {
            return Flags.TryGetValue(capability, out value) ? Success : Failure;
        }

        public int GetCapability(short capability, ref Range value)
        {
            bool found = Ranges.TryGetValue(capability, out value);
            value = found ? value : new Range();
            return found ? Success : Failure;
        }

        public int SetCapability(short capability, int value)
        {
            if (!Lists.ContainsKey(capability) && !Flags.ContainsKey(capability) && !Ranges.ContainsKey(capability))
            {
                return Failure;
            }
            Values[capability] = value;
            return Success;
        }
    }
}
