// Stand-in for the ClearCanvas DICOM toolkit: data elements (DicomAttribute) and data sets
// (DicomAttributeCollection). String values are held decoded; binary values as little endian bytes; sequences
// as item collections. Reading an absent tag gives a detached empty attribute that joins its collection when
// a value is set, so reading never adds elements. Setting the indexer to null removes the element.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using ClearCanvas.Dicom.Utilities;

namespace ClearCanvas.Dicom
{
    public class DicomAttribute
    {
        internal readonly uint Tag;
        internal string VR;
        internal string Text;                           // string VRs
        internal byte[] Bytes;                          // binary VRs, or the raw fragments of encapsulated data
        internal bool Encapsulated;
        internal List<DicomAttributeCollection> Items;  // SQ
        private DicomAttributeCollection _detachedOwner;

        internal DicomAttribute(uint tag, string vr, DicomAttributeCollection detachedOwner = null)
        {
            Tag = tag;
            VR = vr;
            _detachedOwner = detachedOwner;
            if (vr == "SQ") Items = new List<DicomAttributeCollection>();
        }

        internal static bool IsStringVR(string vr)
        {
            return "AE AS CS DA DS DT IS LO LT PN SH ST TM UC UI UR UT".Contains(vr);
        }

        /// <summary>Values of the VRs that are decoded with the specific character set.</summary>
        internal static bool IsCharsetVR(string vr)
        {
            return "LO LT PN SH ST UC UT".Contains(vr);
        }

        private static bool IsSingleText(string vr)
        {
            return vr == "LT" || vr == "ST" || vr == "UT" || vr == "UR";
        }

        /// <summary>The values as strings (string VRs split at backslashes; binary numbers formatted).</summary>
        internal string[] Values
        {
            get
            {
                if (IsStringVR(VR))
                {
                    if (string.IsNullOrEmpty(Text)) return new string[0];
                    string[] values = IsSingleText(VR) ? new[] { Text } : Text.Split('\\');
                    for (int i = 0; i < values.Length; i++)
                    {
                        string v = values[i].TrimEnd(' ', '\0');
                        values[i] = VR == "PN" || IsSingleText(VR) ? v : v.TrimStart(' ');
                    }
                    return values;
                }
                if (Bytes == null || Encapsulated) return new string[0];
                int size = VR == "US" || VR == "SS" ? 2 : VR == "UL" || VR == "SL" || VR == "FL" || VR == "AT" ? 4 : VR == "FD" ? 8 : 0;
                if (size == 0) return new string[0];
                var result = new string[Bytes.Length / size];
                for (int i = 0; i < result.Length; i++)
                {
                    int o = i * size;
                    switch (VR)
                    {
                        case "US": result[i] = BitConverter.ToUInt16(Bytes, o).ToString(CultureInfo.InvariantCulture); break;
                        case "SS": result[i] = BitConverter.ToInt16(Bytes, o).ToString(CultureInfo.InvariantCulture); break;
                        case "UL": result[i] = BitConverter.ToUInt32(Bytes, o).ToString(CultureInfo.InvariantCulture); break;
                        case "SL": result[i] = BitConverter.ToInt32(Bytes, o).ToString(CultureInfo.InvariantCulture); break;
                        case "FL": result[i] = BitConverter.ToSingle(Bytes, o).ToString(CultureInfo.InvariantCulture); break;
                        case "FD": result[i] = BitConverter.ToDouble(Bytes, o).ToString(CultureInfo.InvariantCulture); break;
                        default: result[i] = string.Format("({0:X4},{1:X4})", BitConverter.ToUInt16(Bytes, o), BitConverter.ToUInt16(Bytes, o + 2)); break;
                    }
                }
                return result;
            }
        }

        public string GetString(int i, string defaultVal)
        {
            string[] values = Values;
            return i >= 0 && i < values.Length ? values[i] : defaultVal;
        }

        public DateTime? GetDateTime(int i)
        {
            string value = GetString(i, null);
            return string.IsNullOrEmpty(value) ? null : DateTimeParser.Parse(value, VR);
        }

        public DateTime GetDateTime(int i, DateTime defaultVal)
        {
            return GetDateTime(i) ?? defaultVal;
        }

        public bool TryGetInt32(int i, out int value)
        {
            decimal number;
            value = 0;
            string text = GetString(i, null);
            if (text == null || !decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || number < int.MinValue || number > int.MaxValue)
                return false;
            value = (int)number;
            return true;
        }

        public bool TryGetUid(int i, out DicomUid uid)
        {
            string text = GetString(i, null);
            uid = string.IsNullOrEmpty(text) ? null : new DicomUid(text);
            return uid != null;
        }

        /// <summary>
        /// In this stub, only string VRs, US and UL accept a string. US and UL parse one number,
        /// and other binary VRs such as SS, SL, FL or FD throw DicomException. ClearCanvas parses
        /// strings for its binary VRs as well.
        /// </summary>
        public void SetStringValue(string value)
        {
            if (IsStringVR(VR)) Text = value ?? string.Empty;
            else if (VR == "US") Bytes = BitConverter.GetBytes(ushort.Parse(value, CultureInfo.InvariantCulture));
            else if (VR == "UL") Bytes = BitConverter.GetBytes(uint.Parse(value, CultureInfo.InvariantCulture));
            else throw new DicomException(string.Format("Cannot set a string value on ({0:X4},{1:X4}) with VR {2}.", Tag >> 16, Tag & 0xFFFF, VR));
            if (_detachedOwner != null)
            {
                _detachedOwner[Tag] = this;
                _detachedOwner = null;
            }
        }

        /// <summary>True when the element has a zero length value.</summary>
        public bool IsNull
        {
            get { return string.IsNullOrEmpty(Text) && (Bytes == null || Bytes.Length == 0) && (Items == null || Items.Count == 0); }
        }

        /// <summary>True when the element has no value other than empty ones.</summary>
        public bool IsEmpty
        {
            get { return IsNull || (Items == null && Bytes == null && Values.All(string.IsNullOrEmpty)); }
        }

        /// <summary>The values joined with backslashes.</summary>
        public override string ToString()
        {
            return string.Join("\\", Values);
        }

        internal DicomAttribute Copy()
        {
            var copy = new DicomAttribute(Tag, VR) { Text = Text, Encapsulated = Encapsulated };
            if (Bytes != null) copy.Bytes = (byte[])Bytes.Clone();
            if (Items != null) copy.Items = Items.Select(item => item.Copy()).ToList();
            return copy;
        }
    }

    public class DicomAttributeCollection
    {
        private readonly SortedDictionary<uint, DicomAttribute> _attributes = new SortedDictionary<uint, DicomAttribute>();

        public DicomAttributeCollection()
        {
        }

        /// <summary>Get: the element, or a detached empty one that joins when a value is set. Set null: remove.</summary>
        public DicomAttribute this[uint tag]
        {
            get { return GetAttribute(tag) ?? new DicomAttribute(tag, DicomTagDictionary.GetVR(tag), this); }
            set
            {
                if (value == null) _attributes.Remove(tag);
                else _attributes[tag] = value;
            }
        }

        /// <summary>The element, or null when the collection has none of that tag.</summary>
        public DicomAttribute GetAttribute(uint tag)
        {
            DicomAttribute attribute;
            return _attributes.TryGetValue(tag, out attribute) ? attribute : null;
        }

        public bool Contains(uint tag)
        {
            return _attributes.ContainsKey(tag);
        }

        /// <summary>The character set that strings are read and written with when (0008,0005) is absent or empty.</summary>
        public string SpecificCharacterSet { internal get; set; }

        internal IEnumerable<DicomAttribute> Attributes
        {
            get { return _attributes.Values; }
        }

        internal void Clear()
        {
            _attributes.Clear();
        }

        /// <summary>The encoding of this collection's strings: its own (0008,0005), else the set one, else the parent's.</summary>
        internal Encoding GetEncoding(Encoding parent)
        {
            DicomAttribute attribute = GetAttribute(DicomTags.SpecificCharacterSet);
            if (attribute != null && !attribute.IsEmpty) return CharacterSets.GetEncoding(attribute.Text);
            if (!string.IsNullOrWhiteSpace(SpecificCharacterSet)) return CharacterSets.GetEncoding(SpecificCharacterSet);
            return parent ?? CharacterSets.Default;
        }

        public DicomAttributeCollection Copy()
        {
            var copy = new DicomAttributeCollection { SpecificCharacterSet = SpecificCharacterSet };
            foreach (DicomAttribute attribute in _attributes.Values) copy._attributes[attribute.Tag] = attribute.Copy();
            return copy;
        }

        /// <summary>
        /// This stub ignores options, and its enum has only None, so every value is written in
        /// full. In ClearCanvas, dump options such as ShortenLongValues change the output.
        /// </summary>
        public string Dump(string prefix, DicomDumpOptions options)
        {
            var text = new StringBuilder();
            foreach (DicomAttribute a in _attributes.Values)
            {
                text.AppendFormat("{0}({1:X4},{2:X4}) {3} {4}", prefix, a.Tag >> 16, a.Tag & 0xFFFF, a.VR, DicomTagDictionary.GetName(a.Tag));
                if (a.Items != null)
                {
                    text.AppendLine(string.Format(" ({0} items)", a.Items.Count));
                    foreach (DicomAttributeCollection item in a.Items) text.Append(item.Dump(prefix + "  > ", options));
                }
                else if (a.Bytes != null && a.Values.Length == 0) text.AppendLine(string.Format(": ({0} bytes)", a.Bytes.Length));
                else text.AppendLine(": " + a);
            }
            return text.ToString();
        }

        /// <summary>
        /// Sets each property and field of <paramref name="obj"/> marked [DicomField(tag)] from that element, when
        /// the collection holds a non-empty one: strings as text, DateTime from DA/TM/DT, numbers parsed.
        /// </summary>
        public void LoadDicomFields(object obj)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (MemberInfo member in obj.GetType().GetMembers(flags))
            {
                var field = (DicomFieldAttribute)Attribute.GetCustomAttribute(member, typeof(DicomFieldAttribute));
                if (field == null || (!(member is PropertyInfo) && !(member is FieldInfo))) continue;
                DicomAttribute attribute = GetAttribute(field.Tag);
                if (attribute == null || attribute.IsEmpty) continue;

                Type type = member is PropertyInfo ? ((PropertyInfo)member).PropertyType : ((FieldInfo)member).FieldType;
                Type plain = Nullable.GetUnderlyingType(type) ?? type;
                object value = null;
                decimal number;
                if (plain == typeof(string)) value = attribute.ToString();
                else if (plain == typeof(DateTime)) value = attribute.GetDateTime(0);
                else if (decimal.TryParse(attribute.GetString(0, null), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    try { value = Convert.ChangeType(number, plain, CultureInfo.InvariantCulture); }
                    catch (OverflowException) { }
                }
                if (value == null) continue;
                if (member is PropertyInfo) ((PropertyInfo)member).SetValue(obj, value, null);
                else ((FieldInfo)member).SetValue(obj, value);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DicomFieldAttribute : Attribute
    {
        public DicomFieldAttribute(uint tag)
        {
            Tag = tag;
        }

        internal uint Tag { get; private set; }
    }

    public enum DicomDumpOptions
    {
        None = 0
    }

    public class DicomException : Exception
    {
        public DicomException(string message)
            : base(message)
        {
        }
    }

    public class DicomSettings
    {
        private static readonly DicomSettings _Default = new DicomSettings();

        private DicomSettings()
        {
        }

        public static DicomSettings Default
        {
            get { return _Default; }
        }

        /// <summary>
        /// Always true here: this stand-in reads and writes little endian only, so the server never accepts
        /// explicit VR big endian in association negotiation.
        /// </summary>
        public bool DoNotAcceptBigEndianExplicitData
        {
            get { return true; }
        }
    }
}
