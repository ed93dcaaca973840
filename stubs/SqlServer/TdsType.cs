// Stand-in for SQL Server used by tests and local runs; not the real server. This part reads and
// writes the TDS TYPE_INFO of a parameter or column and its values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

namespace Stubs.SqlServer
{
    /// <summary>
    /// A TDS type (nullable forms only, as Mono's SqlClient sends them): INTN, BITN, FLTN, MONEYN,
    /// DATETIMN, DECIMALN/NUMERICN, GUID, DATE, DATETIME2, (N)(VAR)CHAR and (VAR)BINARY, the
    /// variable ones in their "max" (PLP) form when Length is 0xFFFF, and (N)TEXT and IMAGE (a long
    /// statement comes as NTEXT).
    /// </summary>
    public sealed class TdsType
    {
        public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, MoneyN = 0x6E, DateTimeN = 0x6F, DecimalN = 0x6A,
            NumericN = 0x6C, Guid = 0x24, Date = 0x28, DateTime2 = 0x2A, VarBinary = 0xA5, Binary = 0xAD,
            VarChar = 0xA7, Char = 0xAF, NVarChar = 0xE7, NChar = 0xEF, Text = 0x23, NText = 0x63, Image = 0x22;

        /// <summary>SQL_Latin1_General_CP1_CI_AS: code page 1252 for varchar values.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        public byte Type;
        public int Length;
        public byte Precision, Scale;
        public byte[] TypeCollation;

        private bool IsShortLength => Type == VarBinary || Type == Binary || Type == VarChar || Type == Char || Type == NVarChar || Type == NChar;
        private bool IsPlp => IsShortLength && Length == 0xFFFF;
        private bool IsLong => Type == Text || Type == NText || Type == Image;

        /// <summary>The column type for a result's CLR type; all nullable, sized to cover the values.</summary>
        public static TdsType For(Type type, IEnumerable<object> values)
        {
            // Column types here come from the CLR type and the values, not from a declared column
            // as SQL Server reports them. Every column is nullable. Decimals always get precision
            // 38 and the largest scale seen, so values 1.5 and 2.125 give scale 3. Types not
            // listed fall back to NVARCHAR, which becomes the max form once a value is longer than
            // 4000 characters.
            values = values.Where(v => v != null && !(v is DBNull));
            if (type == typeof(int)) return new TdsType { Type = IntN, Length = 4 };
            if (type == typeof(long)) return new TdsType { Type = IntN, Length = 8 };
            if (type == typeof(short)) return new TdsType { Type = IntN, Length = 2 };
            if (type == typeof(byte)) return new TdsType { Type = IntN, Length = 1 };
            if (type == typeof(bool)) return new TdsType { Type = BitN, Length = 1 };
            if (type == typeof(double)) return new TdsType { Type = FltN, Length = 8 };
            if (type == typeof(float)) return new TdsType { Type = FltN, Length = 4 };
            if (type == typeof(DateTime)) return new TdsType { Type = DateTimeN, Length = 8 };
            if (type == typeof(System.Guid)) return new TdsType { Type = Guid, Length = 16 };
            if (type == typeof(decimal))
                return new TdsType { Type = DecimalN, Length = 17, Precision = 38,
                    Scale = (byte)values.Select(v => (decimal.GetBits(Convert.ToDecimal(v, CultureInfo.InvariantCulture))[3] >> 16) & 0xFF).DefaultIfEmpty(0).Max() };
            if (type == typeof(byte[]))
                return new TdsType { Type = VarBinary, Length = values.Any(v => ((byte[])v).Length > 8000) ? 0xFFFF : 8000 };
            return new TdsType { Type = NVarChar, TypeCollation = Collation,
                Length = values.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000) ? 0xFFFF : 8000 };
        }

        public static TdsType Read(BinaryReader r)
        {
            TdsType t = new TdsType { Type = r.ReadByte() };
            switch (t.Type)
            {
                case IntN: case BitN: case FltN: case MoneyN: case DateTimeN: case Guid:
                    t.Length = r.ReadByte();
                    break;
                case DecimalN: case NumericN:
                    t.Length = r.ReadByte();
                    t.Precision = r.ReadByte();
                    t.Scale = r.ReadByte();
                    break;
                case Date:
                    break;
                case DateTime2:
                    t.Scale = r.ReadByte();
                    break;
                case VarBinary: case Binary:
                    t.Length = r.ReadUInt16();
                    break;
                case VarChar: case Char: case NVarChar: case NChar:
                    t.Length = r.ReadUInt16();
                    t.TypeCollation = r.ReadBytes(5);
                    break;
                case Image:
                    t.Length = r.ReadInt32();
                    break;
                case Text: case NText:
                    t.Length = r.ReadInt32();
                    t.TypeCollation = r.ReadBytes(5);
                    break;
                default:
                    // Any other type code, such as TIME or DATETIMEOFFSET, is refused here with an
                    // error, whereas SQL Server accepts these as parameter types.
                    throw new SqlEngineException("The stand-in takes no parameters of TDS type 0x" + t.Type.ToString("X2"));
            }
            return t;
        }

        public void Write(BinaryWriter w)
        {
            w.Write(Type);
            if (IsShortLength)
                w.Write((ushort)Length);
            else if (IsLong)
                w.Write(Length);
            else if (Type != Date && Type != DateTime2)
                w.Write((byte)Length);
            if (Type == DecimalN || Type == NumericN)
                w.Write(new[] { Precision, Scale });
            if (Type == DateTime2)
                w.Write(Scale);
            if (TypeCollation != null)
                w.Write(TypeCollation);
        }

        /// <summary>Reads a value of this type: null for NULL, else the CLR value.</summary>
        public object ReadValue(BinaryReader r)
        {
            byte[] data;
            if (IsPlp)
            {
                if (r.ReadUInt64() == ulong.MaxValue)
                    return null;
                MemoryStream chunks = new MemoryStream();
                for (int n = r.ReadInt32(); n != 0; n = r.ReadInt32())
                    chunks.Write(r.ReadBytes(n), 0, n);
                data = chunks.ToArray();
            }
            else
            {
                int n = IsLong ? r.ReadInt32() : IsShortLength ? r.ReadUInt16() : r.ReadByte();
                if (n == (IsLong ? -1 : IsShortLength ? 0xFFFF : 0))
                    return null;
                data = r.ReadBytes(n);
            }
            return Decode(data);
        }

        /// <summary>Writes a value (null or DBNull for NULL) in this type.</summary>
        public void WriteValue(BinaryWriter w, object value)
        {
            byte[] data = value == null || value is DBNull ? null : Encode(value);
            if (IsPlp)
            {
                if (data == null)
                    w.Write(ulong.MaxValue);
                else
                {
                    w.Write((ulong)data.Length);
                    if (data.Length > 0)
                    {
                        w.Write(data.Length);
                        w.Write(data);
                    }
                    w.Write(0);
                }
            }
            else if (IsLong)
            {
                w.Write(data == null ? -1 : data.Length);
                if (data != null) w.Write(data);
            }
            else if (IsShortLength)
            {
                w.Write((ushort)(data == null ? 0xFFFF : data.Length));
                if (data != null) w.Write(data);
            }
            else
            {
                w.Write((byte)(data == null ? 0 : data.Length));
                if (data != null) w.Write(data);
            }
        }

        private object Decode(byte[] b)
        {
            switch (Type)
            {
                case IntN:
                    return b.Length == 1 ? b[0] : b.Length == 2 ? BitConverter.ToInt16(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
                case BitN:
                    return b[0] != 0;
                case FltN:
                    return b.Length == 4 ? BitConverter.ToSingle(b, 0) : (object)BitConverter.ToDouble(b, 0);
                case MoneyN:
                    return (b.Length == 4 ? BitConverter.ToInt32(b, 0) : ((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                case DateTimeN:
                    if (b.Length == 4)
                        return Base1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    // days since 1900 and 1/300 s, turned into whole milliseconds as SqlDateTime does
                    return Base1900.AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)(BitConverter.ToUInt32(b, 4) / 0.3 + 0.5) * TimeSpan.TicksPerMillisecond);
                case DecimalN: case NumericN:
                    return ToDecimal(b[0] == 0, new BigInteger(b.Skip(1).Concat(new byte[] { 0 }).ToArray()), Scale);
                case Guid:
                    return new System.Guid(b);
                case Date:
                    return DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16);
                case DateTime2:
                    long units = 0;
                    for (int i = b.Length - 4; i >= 0; i--)
                        units = units << 8 | b[i];
                    return DateTime.MinValue.AddDays(b[b.Length - 3] | b[b.Length - 2] << 8 | b[b.Length - 1] << 16)
                        .AddTicks(units * (long)Math.Pow(10, 7 - Scale));
                case VarBinary: case Binary: case Image:
                    return b;
                case NVarChar: case NChar: case NText:
                    return Encoding.Unicode.GetString(b);
                default:
                    // The collation read with the type is ignored, so CHAR, VARCHAR and TEXT
                    // values are always decoded as code page 1252. SQL Server uses the code page
                    // of the value's collation instead.
                    return Encoding.GetEncoding(1252).GetString(b);
            }
        }

        private byte[] Encode(object v)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (Type)
            {
                case IntN:
                    return Length == 1 ? new[] { Convert.ToByte(v, inv) } : Length == 2 ? BitConverter.GetBytes(Convert.ToInt16(v, inv))
                        : Length == 4 ? BitConverter.GetBytes(Convert.ToInt32(v, inv)) : BitConverter.GetBytes(Convert.ToInt64(v, inv));
                case BitN:
                    return new[] { (byte)(Convert.ToBoolean(v, inv) ? 1 : 0) };
                case FltN:
                    return Length == 4 ? BitConverter.GetBytes(Convert.ToSingle(v, inv)) : BitConverter.GetBytes(Convert.ToDouble(v, inv));
                case MoneyN:
                    long money = (long)Math.Round(Convert.ToDecimal(v, inv) * 10000m);
                    return Length == 4 ? BitConverter.GetBytes((int)money)
                        : BitConverter.GetBytes((int)(money >> 32)).Concat(BitConverter.GetBytes((uint)money)).ToArray();
                case DateTimeN:
                    DateTime d = Convert.ToDateTime(v, inv);
                    if (Length == 4)
                    {
                        DateTime m = d.AddSeconds(30);
                        return BitConverter.GetBytes((ushort)(m.Date - Base1900).Days).Concat(BitConverter.GetBytes((ushort)(m.Hour * 60 + m.Minute))).ToArray();
                    }
                    // days since 1900 and 1/300 s from whole milliseconds, as SqlDateTime does
                    int days = (d.Date - Base1900).Days;
                    int time = (int)(d.TimeOfDay.Ticks / (double)TimeSpan.TicksPerMillisecond * 0.3 + 0.5);
                    if (time >= 300 * 86400) { days++; time = 0; }
                    return BitConverter.GetBytes(days).Concat(BitConverter.GetBytes(time)).ToArray();
                case DecimalN: case NumericN:
                    decimal dec = Math.Round(Convert.ToDecimal(v, inv), Math.Min((int)Scale, 28));
                    int[] bits = decimal.GetBits(dec);
                    BigInteger mantissa = new BigInteger(BitConverter.GetBytes(bits[0]).Concat(BitConverter.GetBytes(bits[1]))
                        .Concat(BitConverter.GetBytes(bits[2])).Concat(new byte[] { 0 }).ToArray());
                    mantissa *= BigInteger.Pow(10, Scale - ((bits[3] >> 16) & 0xFF));
                    byte[] magnitude = new byte[Length - 1];
                    byte[] mb = mantissa.ToByteArray();
                    Array.Copy(mb, magnitude, Math.Min(mb.Length, magnitude.Length));
                    return new[] { (byte)(dec < 0 ? 0 : 1) }.Concat(magnitude).ToArray();
                case Guid:
                    return (v is System.Guid g ? g : new System.Guid(Convert.ToString(v, inv))).ToByteArray();
                case Date:
                    return BitConverter.GetBytes((Convert.ToDateTime(v, inv) - DateTime.MinValue).Days).Take(3).ToArray();
                case DateTime2:
                    DateTime d2 = Convert.ToDateTime(v, inv);
                    int timeLength = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
                    long units = d2.TimeOfDay.Ticks / (long)Math.Pow(10, 7 - Scale);
                    return BitConverter.GetBytes(units).Take(timeLength).Concat(BitConverter.GetBytes((d2.Date - DateTime.MinValue).Days).Take(3)).ToArray();
                case VarBinary: case Binary: case Image:
                    return (byte[])v;
                case NVarChar: case NChar: case NText:
                    return Encoding.Unicode.GetBytes(Convert.ToString(v, inv));
                default:
                    // Non-Unicode text is always encoded as code page 1252, whatever TypeCollation
                    // holds, unlike SQL Server, which encodes by the column's collation.
                    return Encoding.GetEncoding(1252).GetBytes(Convert.ToString(v, inv));
            }
        }

        private static decimal ToDecimal(bool negative, BigInteger mantissa, int scale)
        {
            // a decimal holds 96 bits and scale 28 at most: drop the digits beyond
            for (; scale > 28 || mantissa >= BigInteger.One << 96; scale--)
                mantissa /= 10;
            byte[] b = mantissa.ToByteArray().Concat(new byte[12]).ToArray();
            return new decimal(BitConverter.ToInt32(b, 0), BitConverter.ToInt32(b, 4), BitConverter.ToInt32(b, 8), negative, (byte)scale);
        }
    }
}
