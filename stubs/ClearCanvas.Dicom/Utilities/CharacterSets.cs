// Stand-in for the ClearCanvas DICOM toolkit: maps Specific Character Set (0008,0005) terms to .NET encodings
// and parses DA/TM/DT values. Unknown terms are tried as .NET encoding names (e.g. "ISO-8859-1"); data without a
// character set is read as ISO 8859-1, which keeps every byte, so re-decoding with another set is lossless.
using System;
using System.Globalization;
using System.Text;

namespace ClearCanvas.Dicom.Utilities
{
    internal static class CharacterSets
    {
        internal static readonly Encoding Default = Encoding.GetEncoding(28591);

        internal static Encoding GetEncoding(string specificCharacterSet)
        {
            string term = null;
            // Only the first non-empty term is used, so later values, which name ISO 2022 code
            // extensions that escape sequences switch in, are ignored here; ClearCanvas instead
            // decodes text across those extensions by their escape sequences.
            foreach (string value in (specificCharacterSet ?? string.Empty).Split('\\'))
            {
                if (value.Trim().Length > 0)
                {
                    term = value.Trim().ToUpperInvariant();
                    break;
                }
            }
            if (term == null) return Default;
            string number = term.Replace("ISO 2022 IR ", "").Replace("ISO_IR ", "");
            int codePage;
            switch (number)
            {
                case "6": return Default;
                case "100": codePage = 28591; break;
                case "101": codePage = 28592; break;
                case "109": codePage = 28593; break;
                case "110": codePage = 28594; break;
                case "144": codePage = 28595; break;
                case "127": codePage = 28596; break;
                case "126": codePage = 28597; break;
                case "138": codePage = 28598; break;
                case "148": codePage = 28599; break;
                case "203": codePage = 28605; break;
                case "166": codePage = 874; break;
                case "13": codePage = 932; break;
                case "87": codePage = 50220; break;
                case "149": codePage = 949; break;
                case "192": return new UTF8Encoding(false);
                case "GB18030": codePage = 54936; break;
                case "GBK": codePage = 936; break;
                default:
                    try { return Encoding.GetEncoding(specificCharacterSet.Trim()); }
                    catch (ArgumentException) { return Default; }
            }
            try { return Encoding.GetEncoding(codePage); }
            catch (Exception) { return Default; }
        }
    }

    internal static class DateTimeParser
    {
        /// <summary>A DA, TM or DT value (a TM alone gives that time on 0001-01-01); null when it does not parse.</summary>
        internal static DateTime? Parse(string value, string vr)
        {
            value = value.Trim();
            string[] dates = { "yyyyMMdd", "yyyy.MM.dd", "yyyy-MM-dd" };
            string[] times = { "HHmmss.FFFFFF", "HHmmss", "HHmm", "HH", "HH:mm:ss.FFFFFF", "HH:mm:ss", "HH:mm" };
            DateTime result;
            if (vr == "TM")
                return DateTime.TryParseExact(value, times, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out result) ? result : (DateTime?)null;
            if (vr == "DT")
            {
                int zone = value.IndexOfAny(new[] { '+', '-' }, 4);
                if (zone > 0) value = value.Substring(0, zone);
                string[] dateTimes = { "yyyyMMddHHmmss.FFFFFF", "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMddHH", "yyyyMMdd", "yyyyMM", "yyyy" };
                return DateTime.TryParseExact(value, dateTimes, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : (DateTime?)null;
            }
            if (DateTime.TryParseExact(value, dates, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) return result;
            if (vr != "DA" && DateTime.TryParseExact(value, times, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out result)) return result;
            return null;
        }
    }
}
