// Stands in for SQL Server (which cannot run here): the TDS data types the stand-in reads from
// SqlClient (RPC parameters) and writes back (column metadata, rows, output parameters).
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Decodes RPC parameters from request bytes into TdsParam values through TdsBuf, and encodes
/// column metadata and values into TdsOut, giving each ColKind a single nullable TDS type. One
/// process-wide LCID builds every collation sent out, and the collation on an incoming non-Unicode
/// string picks the code page used to decode it.
/// </summary>
public enum ColKind { Bit, TinyInt, SmallInt, Int, BigInt, Real, Float, Decimal, Money, DateTime, DateTime2, Date, Time, DateTimeOffset, Guid, NVarChar, VarBinary }

public sealed class ColInfo
{
    public string Name = "";
    public ColKind Kind;
    public byte Precision = 18, Scale;
    public int MaxLen = -1;          // chars for NVarChar, bytes for VarBinary; -1 = MAX
    public bool IsText => Kind == ColKind.NVarChar;
    public ColInfo Clone() => (ColInfo)MemberwiseClone();
}

/// <summary>A value decoded from an RPC parameter, with the kind SqlClient sent.</summary>
public sealed class TdsParam
{
    public string Name;
    public bool Output;
    public ColInfo Type;
    public object Value;             // null for NULL
    public bool AnsiString;          // varchar/char/text
}

public static class TdsCollation
{
    // Chinese_PRC_CI_AS by default (code page 936); the setting SQLSTANDIN_LCID changes it.
    public static int Lcid = 0x0804;
    public static byte[] Bytes
    {
        get
        {
            uint v = (uint)Lcid | 0x00D00000; // ignore case, kana, width
            return new byte[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24), 0 };
        }
    }

    public static Encoding EncodingFor(byte[] collation)
    {
        int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
        int sortId = collation[4];
        int cp = 1252;
        // Only a few language families get their own code page: Chinese, Japanese and Korean map
        // to their multi-byte pages and some Cyrillic-script languages to 1251. Every other LCID,
        // and every collation with a non-zero sort id, decodes as 1252, while SQL Server maps each
        // collation to its own code page.
        if (sortId == 0)
        {
            switch (lcid & 0x3FF)
            {
                case 0x04: cp = (lcid == 0x0404 || lcid == 0x0C04 || lcid == 0x1404) ? 950 : 936; break;
                case 0x11: cp = 932; break;
                case 0x12: cp = 949; break;
                case 0x19: case 0x22: case 0x23: cp = 1251; break;
                default: cp = 1252; break;
            }
        }
        try { return Encoding.GetEncoding(cp); } catch { return Encoding.Latin1; }
    }
}

public sealed class TdsBuf
{
    readonly byte[] b;
    public int Pos;
    public TdsBuf(byte[] data, int pos = 0) { b = data; Pos = pos; }
    public int Length => b.Length;
    public bool Eof => Pos >= b.Length;
    public byte U8() => b[Pos++];
    public byte U8At() => b[Pos];
    public ushort U16() { var v = (ushort)(b[Pos] | b[Pos + 1] << 8); Pos += 2; return v; }
    public int I32() { var v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
    public uint U32() { var v = BitConverter.ToUInt32(b, Pos); Pos += 4; return v; }
    public long I64() { var v = BitConverter.ToInt64(b, Pos); Pos += 8; return v; }
    public ulong U64() { var v = BitConverter.ToUInt64(b, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(b, Pos, r, 0, n); Pos += n; return r; }
    public string Unicode(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Unicode(U8());
    public string UsVarChar() => Unicode(U16());
    public byte[] Plp()
    {
        ulong total = U64();
        if (total == 0xFFFFFFFFFFFFFFFF) return null;
        var ms = new MemoryStream();
        while (true)
        {
            uint len = U32();
            if (len == 0) break;
            ms.Write(b, Pos, (int)len); Pos += (int)len;
        }
        return ms.ToArray();
    }
}

public sealed class TdsOut
{
    public readonly MemoryStream Ms = new();
    public void U8(byte v) => Ms.WriteByte(v);
    public void U16(int v) { Ms.WriteByte((byte)v); Ms.WriteByte((byte)(v >> 8)); }
    public void I32(int v) => Ms.Write(BitConverter.GetBytes(v));
    public void U32(uint v) => Ms.Write(BitConverter.GetBytes(v));
    public void I64(long v) => Ms.Write(BitConverter.GetBytes(v));
    public void Raw(byte[] v) => Ms.Write(v);
    public void Unicode(string s) => Ms.Write(Encoding.Unicode.GetBytes(s));
    public void BVarChar(string s) { s ??= ""; U8((byte)s.Length); Unicode(s); }
    public void UsVarChar(string s) { s ??= ""; U16(s.Length); Unicode(s); }
    public void BVarByte(byte[] v) { v ??= Array.Empty<byte>(); U8((byte)v.Length); Raw(v); }
    public long Position => Ms.Position;
}

public static class TdsCodec
{
    static readonly DateTime Epoch1900 = new(1900, 1, 1);

    // ------------------------------------------------------------ reading parameters

    public static TdsParam ReadParam(TdsBuf r)
    {
        var p = new TdsParam { Name = r.BVarChar() };
        byte status = r.U8();
        p.Output = (status & 0x01) != 0;
        byte t = r.U8();
        var ci = new ColInfo();
        p.Type = ci;
        switch (t)
        {
            case 0x26: // INTN
            {
                int len = r.U8();
                ci.Kind = len switch { 1 => ColKind.TinyInt, 2 => ColKind.SmallInt, 4 => ColKind.Int, _ => ColKind.BigInt };
                int l = r.U8();
                p.Value = l switch { 0 => null, 1 => (object)r.U8(), 2 => (short)r.U16(), 4 => r.I32(), _ => r.I64() };
                break;
            }
            case 0x30: ci.Kind = ColKind.TinyInt; p.Value = r.U8(); break;
            case 0x34: ci.Kind = ColKind.SmallInt; p.Value = (short)r.U16(); break;
            case 0x38: ci.Kind = ColKind.Int; p.Value = r.I32(); break;
            case 0x7F: ci.Kind = ColKind.BigInt; p.Value = r.I64(); break;
            case 0x32: ci.Kind = ColKind.Bit; p.Value = r.U8() != 0; break;
            case 0x68: { r.U8(); ci.Kind = ColKind.Bit; int l = r.U8(); p.Value = l == 0 ? null : r.U8() != 0; break; }
            case 0x3B: ci.Kind = ColKind.Real; p.Value = BitConverter.ToSingle(r.Bytes(4)); break;
            case 0x3E: ci.Kind = ColKind.Float; p.Value = BitConverter.ToDouble(r.Bytes(8)); break;
            case 0x6D:
            {
                int len = r.U8();
                ci.Kind = len == 4 ? ColKind.Real : ColKind.Float;
                int l = r.U8();
                p.Value = l == 0 ? null : l == 4 ? BitConverter.ToSingle(r.Bytes(4)) : BitConverter.ToDouble(r.Bytes(8));
                break;
            }
            case 0x3C: ci.Kind = ColKind.Money; p.Value = ReadMoney(r, 8); break;
            case 0x7A: ci.Kind = ColKind.Money; p.Value = ReadMoney(r, 4); break;
            case 0x6E: { r.U8(); ci.Kind = ColKind.Money; int l = r.U8(); p.Value = l == 0 ? null : ReadMoney(r, l); break; }
            case 0x3D: ci.Kind = ColKind.DateTime; p.Value = ReadDateTime(r, 8); break;
            case 0x3A: ci.Kind = ColKind.DateTime; p.Value = ReadDateTime(r, 4); break;
            case 0x6F: { r.U8(); ci.Kind = ColKind.DateTime; int l = r.U8(); p.Value = l == 0 ? null : ReadDateTime(r, l); break; }
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
            {
                r.U8(); ci.Precision = r.U8(); ci.Scale = r.U8(); ci.Kind = ColKind.Decimal;
                int l = r.U8();
                if (l == 0) { p.Value = null; break; }
                byte sign = r.U8();
                var mag = new BigInteger(r.Bytes(l - 1), isUnsigned: true, isBigEndian: false);
                // Values pass through .NET decimal, which holds about 28 significant digits, so
                // not every value of the precisions up to 38 that SQL Server stores can be
                // carried.
                decimal d = (decimal)mag / Pow10(ci.Scale);
                p.Value = sign == 1 ? d : -d;
                break;
            }
            case 0x24: { r.U8(); ci.Kind = ColKind.Guid; int l = r.U8(); p.Value = l == 0 ? null : new Guid(r.Bytes(16)); break; }
            case 0x28: { ci.Kind = ColKind.Date; int l = r.U8(); p.Value = l == 0 ? null : DateTime.MinValue.AddDays(Read3(r)); break; }
            case 0x29:
            {
                ci.Kind = ColKind.Time; ci.Scale = r.U8(); int l = r.U8();
                p.Value = l == 0 ? null : TimeSpan.FromTicks(ReadTimeTicks(r, l, ci.Scale));
                break;
            }
            case 0x2A:
            {
                ci.Kind = ColKind.DateTime2; ci.Scale = r.U8(); int l = r.U8();
                if (l == 0) { p.Value = null; break; }
                long ticks = ReadTimeTicks(r, l - 3, ci.Scale);
                p.Value = DateTime.MinValue.AddDays(Read3(r)).AddTicks(ticks);
                break;
            }
            case 0x2B:
            {
                ci.Kind = ColKind.DateTimeOffset; ci.Scale = r.U8(); int l = r.U8();
                if (l == 0) { p.Value = null; break; }
                long ticks = ReadTimeTicks(r, l - 5, ci.Scale);
                var utc = DateTime.MinValue.AddDays(Read3(r)).AddTicks(ticks);
                short off = (short)r.U16();
                p.Value = new DateTimeOffset(utc.AddMinutes(off), TimeSpan.FromMinutes(off));
                break;
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
            {
                bool unicode = t == 0xE7 || t == 0xEF;
                int max = r.U16();
                var coll = r.Bytes(5);
                ci.Kind = ColKind.NVarChar;
                ci.MaxLen = max == 0xFFFF ? -1 : (unicode ? max / 2 : max);
                p.AnsiString = !unicode;
                byte[] raw;
                if (max == 0xFFFF) raw = r.Plp();
                else { int l = r.U16(); raw = l == 0xFFFF ? null : r.Bytes(l); }
                p.Value = raw == null ? null : unicode ? Encoding.Unicode.GetString(raw) : TdsCollation.EncodingFor(coll).GetString(raw);
                break;
            }
            case 0xA5: case 0xAD:
            {
                int max = r.U16();
                ci.Kind = ColKind.VarBinary; ci.MaxLen = max == 0xFFFF ? -1 : max;
                if (max == 0xFFFF) p.Value = r.Plp();
                else { int l = r.U16(); p.Value = l == 0xFFFF ? null : r.Bytes(l); }
                break;
            }
            case 0x23: case 0x63: case 0x22:
            {
                r.I32();
                byte[] coll = t != 0x22 ? r.Bytes(5) : null;
                int l = r.I32();
                byte[] raw = l == -1 ? null : r.Bytes(l);
                if (t == 0x22) { ci.Kind = ColKind.VarBinary; p.Value = raw; }
                else
                {
                    ci.Kind = ColKind.NVarChar; p.AnsiString = t == 0x23;
                    p.Value = raw == null ? null : t == 0x63 ? Encoding.Unicode.GetString(raw) : TdsCollation.EncodingFor(coll).GetString(raw);
                }
                break;
            }
            case 0xF1: // XML
            {
                byte schema = r.U8();
                if (schema != 0) { r.BVarChar(); r.BVarChar(); r.UsVarChar(); }
                var raw = r.Plp();
                ci.Kind = ColKind.NVarChar;
                p.Value = raw == null ? null : Encoding.Unicode.GetString(raw);
                break;
            }
            // Table-valued parameters, sql_variant and CLR user-defined types all end up here,
            // while SQL Server accepts them.
            default:
                throw new TSqlException($"The SQL Server stand-in does not support parameter type 0x{t:X2} (parameter {p.Name}).");
        }
        return p;
    }

    static decimal Pow10(int n) { decimal d = 1; for (int k = 0; k < n; k++) d *= 10; return d; }

    static decimal ReadMoney(TdsBuf r, int len)
    {
        if (len == 4) return r.I32() / 10000m;
        long hi = r.I32(); uint lo = r.U32();
        return ((hi << 32) | lo) / 10000m;
    }

    static DateTime ReadDateTime(TdsBuf r, int len)
    {
        if (len == 4) { int days = r.U16(); int mins = r.U16(); return Epoch1900.AddDays(days).AddMinutes(mins); }
        int d = r.I32(); uint ticks = r.U32();
        return Epoch1900.AddDays(d).AddTicks((long)Math.Round(ticks * (10000000.0 / 300.0)));
    }

    static int Read3(TdsBuf r) { int v = r.U8() | r.U8() << 8 | r.U8() << 16; return v; }

    static long ReadTimeTicks(TdsBuf r, int len, int scale)
    {
        long v = 0;
        for (int k = 0; k < len; k++) v |= (long)r.U8() << (8 * k);
        for (int k = scale; k < 7; k++) v *= 10;
        return v;
    }

    // ------------------------------------------------------------ writing metadata and values

    public static void WriteTypeInfo(TdsOut w, ColInfo c)
    {
        switch (c.Kind)
        {
            case ColKind.Bit: w.U8(0x68); w.U8(1); break;
            case ColKind.TinyInt: w.U8(0x26); w.U8(1); break;
            case ColKind.SmallInt: w.U8(0x26); w.U8(2); break;
            case ColKind.Int: w.U8(0x26); w.U8(4); break;
            case ColKind.BigInt: w.U8(0x26); w.U8(8); break;
            case ColKind.Real: w.U8(0x6D); w.U8(4); break;
            case ColKind.Float: w.U8(0x6D); w.U8(8); break;
            // Money is always described as 8-byte money, and datetime2, time and datetimeoffset
            // always with scale 7, whatever precision or scale the ColInfo carries; SQL Server
            // describes smallmoney as 4 bytes and reports each column's declared scale.
            case ColKind.Money: w.U8(0x6E); w.U8(8); break;
            case ColKind.Decimal: w.U8(0x6C); w.U8((byte)DecimalSize(c.Precision)); w.U8(c.Precision); w.U8(c.Scale); break;
            case ColKind.DateTime: w.U8(0x6F); w.U8(8); break;
            case ColKind.DateTime2: w.U8(0x2A); w.U8(7); break;
            case ColKind.Date: w.U8(0x28); break;
            case ColKind.Time: w.U8(0x29); w.U8(7); break;
            case ColKind.DateTimeOffset: w.U8(0x2B); w.U8(7); break;
            case ColKind.Guid: w.U8(0x24); w.U8(16); break;
            case ColKind.NVarChar:
                w.U8(0xE7);
                w.U16(c.MaxLen < 0 || c.MaxLen > 4000 ? 0xFFFF : Math.Max(1, c.MaxLen) * 2);
                w.Raw(TdsCollation.Bytes);
                break;
            case ColKind.VarBinary:
                w.U8(0xA5);
                w.U16(c.MaxLen < 0 || c.MaxLen > 8000 ? 0xFFFF : Math.Max(1, c.MaxLen));
                break;
        }
    }

    public static bool IsPlp(ColInfo c) =>
        (c.Kind == ColKind.NVarChar && (c.MaxLen < 0 || c.MaxLen > 4000)) || (c.Kind == ColKind.VarBinary && (c.MaxLen < 0 || c.MaxLen > 8000));

    public static int DecimalSize(int precision) => precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;

    public static void WriteValue(TdsOut w, ColInfo c, object v)
    {
        if (v is DBNull) v = null;
        switch (c.Kind)
        {
            case ColKind.Bit: if (v == null) w.U8(0); else { w.U8(1); w.U8((byte)(ToBool(v) ? 1 : 0)); } break;
            case ColKind.TinyInt: if (v == null) w.U8(0); else { w.U8(1); w.U8(Convert.ToByte(v)); } break;
            case ColKind.SmallInt: if (v == null) w.U8(0); else { w.U8(2); w.U16((ushort)Convert.ToInt16(v)); } break;
            case ColKind.Int: if (v == null) w.U8(0); else { w.U8(4); w.I32(Convert.ToInt32(v)); } break;
            case ColKind.BigInt: if (v == null) w.U8(0); else { w.U8(8); w.I64(Convert.ToInt64(v)); } break;
            case ColKind.Real: if (v == null) w.U8(0); else { w.U8(4); w.Raw(BitConverter.GetBytes(Convert.ToSingle(v))); } break;
            case ColKind.Float: if (v == null) w.U8(0); else { w.U8(8); w.Raw(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
            case ColKind.Money:
                if (v == null) w.U8(0);
                else
                {
                    long m = (long)decimal.Round(Convert.ToDecimal(v) * 10000m);
                    w.U8(8); w.I32((int)(m >> 32)); w.U32((uint)m);
                }
                break;
            case ColKind.Decimal:
                if (v == null) { w.U8(0); break; }
                {
                    decimal d = Convert.ToDecimal(v);
                    int size = DecimalSize(c.Precision);
                    d = decimal.Round(d, Math.Min((int)c.Scale, 28), MidpointRounding.AwayFromZero);
                    int[] bits = decimal.GetBits(d);
                    int sc = (bits[3] >> 16) & 0xFF;
                    var mag = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
                    if (c.Scale > sc) mag *= BigInteger.Pow(10, c.Scale - sc);
                    var bytes = mag.ToByteArray(isUnsigned: true, isBigEndian: false);
                    w.U8((byte)size);
                    w.U8((byte)(d < 0 ? 0 : 1));
                    var buf = new byte[size - 1];
                    Array.Copy(bytes, buf, Math.Min(bytes.Length, buf.Length));
                    w.Raw(buf);
                }
                break;
            case ColKind.DateTime:
                if (v == null) w.U8(0);
                else
                {
                    var dt = ToDateTime(v);
                    int days = (int)(dt.Date - Epoch1900).TotalDays;
                    uint ticks = (uint)Math.Round(dt.TimeOfDay.Ticks * 300.0 / 10000000.0);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    w.U8(8); w.I32(days); w.U32(ticks);
                }
                break;
            case ColKind.DateTime2:
                if (v == null) w.U8(0);
                else
                {
                    var dt = ToDateTime(v);
                    w.U8(8); WriteTime(w, dt.TimeOfDay.Ticks); Write3(w, (int)(dt.Date - DateTime.MinValue).TotalDays);
                }
                break;
            case ColKind.Date:
                if (v == null) w.U8(0);
                else { var dt = ToDateTime(v); w.U8(3); Write3(w, (int)(dt.Date - DateTime.MinValue).TotalDays); }
                break;
            case ColKind.Time:
                if (v == null) w.U8(0);
                else { var ts = v is TimeSpan t ? t : v is TimeOnly to ? to.ToTimeSpan() : ToDateTime(v).TimeOfDay; w.U8(5); WriteTime(w, ts.Ticks); }
                break;
            case ColKind.DateTimeOffset:
                if (v == null) w.U8(0);
                else
                {
                    var dto = v is DateTimeOffset o ? o : new DateTimeOffset(ToDateTime(v));
                    var utc = dto.UtcDateTime;
                    w.U8(10); WriteTime(w, utc.TimeOfDay.Ticks); Write3(w, (int)(utc.Date - DateTime.MinValue).TotalDays); w.U16((short)dto.Offset.TotalMinutes);
                }
                break;
            case ColKind.Guid:
                if (v == null) w.U8(0); else { w.U8(16); w.Raw(v is Guid g ? g.ToByteArray() : Guid.Parse(v.ToString()).ToByteArray()); }
                break;
            case ColKind.NVarChar:
            {
                byte[] data = v == null ? null : Encoding.Unicode.GetBytes(ToText(v));
                if (IsPlp(c)) WritePlp(w, data);
                else if (data == null) w.U16(0xFFFF);
                else { w.U16(data.Length); w.Raw(data); }
                break;
            }
            case ColKind.VarBinary:
            {
                byte[] data = v == null ? null : v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString());
                if (IsPlp(c)) WritePlp(w, data);
                else if (data == null) w.U16(0xFFFF);
                else { w.U16(data.Length); w.Raw(data); }
                break;
            }
        }
    }

    static void WritePlp(TdsOut w, byte[] data)
    {
        if (data == null) { w.I64(-1); return; }
        w.I64(data.Length);
        if (data.Length > 0) { w.U32((uint)data.Length); w.Raw(data); }
        w.U32(0);
    }

    static void WriteTime(TdsOut w, long ticks) { for (int k = 0; k < 5; k++) w.U8((byte)(ticks >> (8 * k))); }
    static void Write3(TdsOut w, int v) { w.U8((byte)v); w.U8((byte)(v >> 8)); w.U8((byte)(v >> 16)); }

    public static bool ToBool(object v) => v switch
    {
        bool b => b,
        string s => s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s == "t",
        _ => Convert.ToDecimal(v) != 0
    };

    public static DateTime ToDateTime(object v) => v switch
    {
        DateTime d => d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d,
        DateTimeOffset o => o.LocalDateTime,
        DateOnly d => d.ToDateTime(TimeOnly.MinValue),
        string s => DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture),
        _ => Convert.ToDateTime(v)
    };

    public static string ToText(object v) => v switch
    {
        string s => s,
        bool b => b ? "1" : "0",
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", System.Globalization.CultureInfo.InvariantCulture),
        byte[] bytes => "0x" + Convert.ToHexString(bytes),
        IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => v.ToString()
    };
}
