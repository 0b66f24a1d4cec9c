// Stand-in for the ClearCanvas DICOM toolkit: reads and writes data sets in implicit and explicit VR little
// endian (file meta, data sets, DIMSE command sets). Sequences are read into item collections (defined or
// undefined length) and written with undefined lengths; encapsulated pixel data is kept as its raw fragments.
using System;
using System.IO;
using System.Text;
using ClearCanvas.Dicom.Utilities;

namespace ClearCanvas.Dicom.IO
{
    internal static class DicomCodec
    {
        private const uint Item = 0xFFFEE000, ItemDelimiter = 0xFFFEE00D, SequenceDelimiter = 0xFFFEE0DD;
        private const uint Undefined = 0xFFFFFFFF;

        private static bool HasLongLength(string vr)
        {
            return "OB OD OF OL OV OW SQ SV UC UN UR UT UV".Contains(vr);
        }

        #region Reading

        /// <summary>
        /// Reads elements into <paramref name="target"/> until <paramref name="end"/>, an item delimiter, or (when
        /// <paramref name="stopAfterGroup"/> is set) the first element of another group.
        /// </summary>
        internal static void Read(BinaryReader reader, DicomAttributeCollection target, bool explicitVr, long end,
                                  Encoding parentEncoding, bool skipPixelData, ushort? stopAfterGroup = null)
        {
            // Values are read in little endian byte order whatever the transfer syntax; only the
            // explicit or implicit VR choice follows the syntax. The ClearCanvas toolkit also
            // decodes explicit VR big endian data sets by swapping bytes.
            Stream stream = reader.BaseStream;
            Encoding encoding = target.GetEncoding(parentEncoding);
            while (stream.Position < end && stream.Position + 8 <= stream.Length)
            {
                ushort group = reader.ReadUInt16();
                if (stopAfterGroup.HasValue && group != stopAfterGroup.Value)
                {
                    stream.Seek(-2, SeekOrigin.Current);
                    return;
                }
                uint tag = ((uint)group << 16) | reader.ReadUInt16();
                if (tag == ItemDelimiter)
                {
                    reader.ReadUInt32();
                    return;
                }

                string vr;
                uint length;
                if (explicitVr && group != 0xFFFE)
                {
                    vr = Encoding.ASCII.GetString(reader.ReadBytes(2));
                    if (HasLongLength(vr))
                    {
                        reader.ReadUInt16();
                        length = reader.ReadUInt32();
                    }
                    else length = reader.ReadUInt16();
                }
                else
                {
                    vr = DicomTagDictionary.GetVR(tag);
                    length = reader.ReadUInt32();
                }

                // A UN holds its value in implicit VR; when the dictionary knows the tag, that VR is used (PS3.5 6.2.2).
                bool implicitContent = !explicitVr || vr == "UN";
                if (vr == "UN" && length != Undefined && DicomTagDictionary.GetVR(tag) != "UN") vr = DicomTagDictionary.GetVR(tag);
                var attribute = new DicomAttribute(tag, vr);
                if (length == Undefined && tag == DicomTags.PixelData)
                {
                    long start = stream.Position;
                    SkipFragments(reader);
                    long after = stream.Position;
                    attribute.Encapsulated = true;
                    if (skipPixelData) continue;
                    stream.Position = start;
                    attribute.Bytes = reader.ReadBytes((int)(after - 8 - start));
                    stream.Position = after;
                }
                else if (length == Undefined || vr == "SQ")
                {
                    attribute.VR = "SQ";
                    attribute.Items = new System.Collections.Generic.List<DicomAttributeCollection>();
                    long sequenceEnd = length == Undefined ? long.MaxValue : stream.Position + length;
                    while (stream.Position < sequenceEnd)
                    {
                        uint itemTag = ((uint)reader.ReadUInt16() << 16) | reader.ReadUInt16();
                        uint itemLength = reader.ReadUInt32();
                        if (itemTag == SequenceDelimiter) break;
                        if (itemTag != Item) throw new DicomException(string.Format("Unexpected tag {0:X8} in a sequence.", itemTag));
                        var item = new DicomAttributeCollection();
                        Read(reader, item, !implicitContent, itemLength == Undefined ? long.MaxValue : stream.Position + itemLength, encoding, false);
                        attribute.Items.Add(item);
                    }
                }
                else if (skipPixelData && tag == DicomTags.PixelData)
                {
                    stream.Seek(length, SeekOrigin.Current);
                    continue;
                }
                else
                {
                    byte[] value = reader.ReadBytes((int)length);
                    if (value.Length < length) throw new EndOfStreamException("The data set ends inside an element.");
                    if (DicomAttribute.IsStringVR(vr))
                        attribute.Text = (DicomAttribute.IsCharsetVR(vr) ? encoding : CharacterSets.Default).GetString(value);
                    else attribute.Bytes = value;
                }

                // Group lengths are dropped: they would not match once the data changes (writers add their own).
                if ((tag & 0xFFFF) == 0) continue;
                target[tag] = attribute;
                if (tag == DicomTags.SpecificCharacterSet) encoding = target.GetEncoding(parentEncoding);
            }
        }

        private static void SkipFragments(BinaryReader reader)
        {
            while (true)
            {
                uint tag = ((uint)reader.ReadUInt16() << 16) | reader.ReadUInt16();
                uint length = reader.ReadUInt32();
                if (tag == SequenceDelimiter) return;
                reader.BaseStream.Seek(length, SeekOrigin.Current);
            }
        }

        #endregion

        #region Writing

        internal static void Write(BinaryWriter writer, DicomAttributeCollection data, bool explicitVr, Encoding parentEncoding)
        {
            Encoding encoding = data.GetEncoding(parentEncoding);
            foreach (DicomAttribute attribute in data.Attributes)
            {
                if ((attribute.Tag & 0xFFFF) == 0) continue;
                if (attribute.Items != null)
                {
                    WriteHeader(writer, attribute.Tag, "SQ", Undefined, explicitVr);
                    foreach (DicomAttributeCollection item in attribute.Items)
                    {
                        WriteHeader(writer, Item, null, Undefined, false);
                        Write(writer, item, explicitVr, encoding);
                        WriteHeader(writer, ItemDelimiter, null, 0, false);
                    }
                    WriteHeader(writer, SequenceDelimiter, null, 0, false);
                }
                else if (attribute.Encapsulated)
                {
                    WriteHeader(writer, attribute.Tag, "OB", Undefined, explicitVr);
                    writer.Write(attribute.Bytes ?? new byte[0]);
                    WriteHeader(writer, SequenceDelimiter, null, 0, false);
                }
                else
                {
                    byte[] value = ValueBytes(attribute, encoding);
                    WriteHeader(writer, attribute.Tag, attribute.VR, (uint)value.Length, explicitVr);
                    writer.Write(value);
                }
            }
        }

        /// <summary>The value of an element as written: encoded and padded to an even length.</summary>
        internal static byte[] ValueBytes(DicomAttribute attribute, Encoding encoding)
        {
            byte[] value;
            if (DicomAttribute.IsStringVR(attribute.VR))
                value = (DicomAttribute.IsCharsetVR(attribute.VR) ? encoding : CharacterSets.Default).GetBytes(attribute.Text ?? string.Empty);
            else value = attribute.Bytes ?? new byte[0];
            if (value.Length % 2 == 1)
            {
                Array.Resize(ref value, value.Length + 1);
                value[value.Length - 1] = DicomAttribute.IsStringVR(attribute.VR) && attribute.VR != "UI" ? (byte)' ' : (byte)0;
            }
            return value;
        }

        private static void WriteHeader(BinaryWriter writer, uint tag, string vr, uint length, bool explicitVr)
        {
            writer.Write((ushort)(tag >> 16));
            writer.Write((ushort)(tag & 0xFFFF));
            if (explicitVr && vr != null)
            {
                writer.Write(Encoding.ASCII.GetBytes(vr));
                if (HasLongLength(vr))
                {
                    writer.Write((ushort)0);
                    writer.Write(length);
                    return;
                }
                if (length > 0xFFFF) throw new DicomException(string.Format("Value of ({0:X4},{1:X4}) is too long for VR {2}.", tag >> 16, tag & 0xFFFF, vr));
                writer.Write((ushort)length);
                return;
            }
            writer.Write(length);
        }

        /// <summary>A command set in implicit VR little endian, headed by its group length (0000,0000).</summary>
        internal static byte[] WriteCommand(DicomAttributeCollection command)
        {
            var body = new MemoryStream();
            Write(new BinaryWriter(body), command, false, null);
            var result = new MemoryStream();
            var writer = new BinaryWriter(result);
            WriteHeader(writer, 0x00000000, "UL", 4, false);
            writer.Write((uint)body.Length);
            body.WriteTo(result);
            return result.ToArray();
        }

        internal static byte[] WriteDataSet(DicomAttributeCollection data, bool explicitVr)
        {
            var stream = new MemoryStream();
            Write(new BinaryWriter(stream), data, explicitVr, null);
            return stream.ToArray();
        }

        internal static DicomAttributeCollection ReadDataSet(byte[] bytes, bool explicitVr)
        {
            var data = new DicomAttributeCollection();
            Read(new BinaryReader(new MemoryStream(bytes)), data, explicitVr, long.MaxValue, null, false);
            return data;
        }

        #endregion
    }
}
