// Stand-in for the ManagedEsent interop and for ESE (esent.dll), the Windows database engine behind
// it: neither can be had on Linux. It holds only the members that src/Problem.cs calls. A database
// here is an ADO.NET DataSet saved as XML with its schema: each DataTable is a table, each
// DataColumn a column whose type comes from its DataType, each DataRow a record.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Microsoft.Isam.Esent.Interop
{
    public enum JET_param
    {
        DatabasePageSize = 64
    }

    public enum JET_coltyp
    {
        Bit = 1,
        UnsignedByte = 2,
        Short = 3,
        Long = 4,
        Currency = 5,
        IEEESingle = 6,
        IEEEDouble = 7,
        DateTime = 8,
        Text = 10,
        LongBinary = 11,
        LongText = 12
    }

    public enum JET_CP
    {
        None = 0,
        Unicode = 1200
    }

    public enum AttachDatabaseGrbit
    {
        ReadOnly = 1
    }

    public enum OpenDatabaseGrbit
    {
        ReadOnly = 1
    }

    [Flags]
    public enum OpenTableGrbit
    {
        DenyRead = 2,
        ReadOnly = 4
    }

    public enum SetTableSequentialGrbit
    {
        None = 0
    }

    public enum ResetTableSequentialGrbit
    {
        None = 0
    }

    public struct JET_INSTANCE
    {
        public static readonly JET_INSTANCE Nil = new JET_INSTANCE();
    }

    public struct JET_SESID
    {
        public static readonly JET_SESID Nil = new JET_SESID();
        internal Session Session;
    }

    public struct JET_DBID
    {
        internal DataSet Database;
    }

    public struct JET_TABLEID
    {
        internal Table Table;
    }

    public struct JET_COLUMNID
    {
        internal int Ordinal;
    }

    public class ColumnInfo
    {
        public string Name { get; internal set; }
        public JET_coltyp Coltyp { get; internal set; }
        public JET_CP Cp { get; internal set; }
        public JET_COLUMNID Columnid { get; internal set; }
    }

    public class InstanceParameters
    {
        public bool Recovery { get; set; }
    }

    public class Instance : IDisposable
    {
        public Instance(string name)
        {
            Parameters = new InstanceParameters();
        }

        public InstanceParameters Parameters { get; private set; }

        // Nothing is logged or recovered: the databases are only ever read.
        public void Init()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Session : IDisposable
    {
        internal Dictionary<string, DataSet> Attached = new Dictionary<string, DataSet>();

        public Session(Instance instance)
        {
        }

        public static implicit operator JET_SESID(Session session)
        {
            return new JET_SESID { Session = session };
        }

        /// <summary>
        /// This stub only forgets the attached DataSets, whereas ManagedEsent's Session ends the
        /// ESE session when disposed.
        /// </summary>
        public void Dispose()
        {
            Attached.Clear();
        }
    }

    public class Table : IDisposable
    {
        internal DataTable Data;
        internal int Position = -1;

        /// <summary>
        /// The session and grbit are ignored, so ReadOnly and DenyRead have no effect, and a
        /// missing table throws InvalidOperationException where ManagedEsent throws an
        /// EsentErrorException.
        /// </summary>
        public Table(JET_SESID sesid, JET_DBID dbid, string tablename, OpenTableGrbit grbit)
        {
            Data = dbid.Database.Tables[tablename];
            if (Data == null)
            {
                throw new InvalidOperationException("ObjectNotFound: no table " + tablename);
            }
        }

        public static implicit operator JET_TABLEID(Table table)
        {
            return new JET_TABLEID { Table = table };
        }

        public void Dispose()
        {
        }
    }

    public static class Api
    {
        /// <summary>
        /// Each DataType maps to one fixed column type, so every string column reports LongText,
        /// whereas ESE reports the type the column was created with, Text or LongText; a DataType
        /// missing from this table throws KeyNotFoundException in GetTableColumns.
        /// </summary>
        private static readonly Dictionary<Type, JET_coltyp> Coltyps = new Dictionary<Type, JET_coltyp>
        {
            { typeof(bool), JET_coltyp.Bit },
            { typeof(byte), JET_coltyp.UnsignedByte },
            { typeof(short), JET_coltyp.Short },
            { typeof(int), JET_coltyp.Long },
            { typeof(long), Vista.VistaColtyp.LongLong },
            { typeof(float), JET_coltyp.IEEESingle },
            { typeof(double), JET_coltyp.IEEEDouble },
            { typeof(DateTime), JET_coltyp.DateTime },
            { typeof(string), JET_coltyp.LongText },
            { typeof(byte[]), JET_coltyp.LongBinary },
            { typeof(uint), Vista.VistaColtyp.UnsignedLong },
            { typeof(Guid), Vista.VistaColtyp.GUID },
            { typeof(ushort), Vista.VistaColtyp.UnsignedShort }
        };

        // The page size shapes ESE's files; a DataSet file has no pages, so it is taken and unused.
        public static void JetSetSystemParameter(JET_INSTANCE instance, JET_SESID sesid, JET_param paramid, int paramValue, string paramString)
        {
        }

        /// <summary>
        /// The grbit is ignored and the whole file is read into memory; a missing file throws from
        /// File.OpenRead rather than as an EsentErrorException, and attaching the same path again
        /// replaces the earlier DataSet.
        /// </summary>
        public static void JetAttachDatabase(JET_SESID sesid, string database, AttachDatabaseGrbit grbit)
        {
            DataSet data = new DataSet();
            using (FileStream stream = File.OpenRead(database))
            {
                data.ReadXml(stream, XmlReadMode.ReadSchema);
            }
            sesid.Session.Attached[database] = data;
        }

        /// <summary>
        /// This only looks up a DataSet attached in this session; connect and grbit are ignored,
        /// and a path that is not attached throws InvalidOperationException rather than an
        /// EsentErrorException.
        /// </summary>
        public static void JetOpenDatabase(JET_SESID sesid, string database, string connect, out JET_DBID dbid, OpenDatabaseGrbit grbit)
        {
            DataSet data;
            if (!sesid.Session.Attached.TryGetValue(database, out data))
            {
                throw new InvalidOperationException("DatabaseNotFound: " + database + " is not attached");
            }
            dbid = new JET_DBID { Database = data };
        }

        public static IEnumerable<string> GetTableNames(JET_SESID sesid, JET_DBID dbid)
        {
            foreach (DataTable table in dbid.Database.Tables)
            {
                yield return table.TableName;
            }
        }

        public static IEnumerable<ColumnInfo> GetTableColumns(JET_SESID sesid, JET_DBID dbid, string tablename)
        {
            foreach (DataColumn column in dbid.Database.Tables[tablename].Columns)
            {
                yield return new ColumnInfo
                {
                    Name = column.ColumnName,
                    Coltyp = Coltyps[column.DataType],
                    Cp = column.DataType == typeof(string) ? JET_CP.Unicode : JET_CP.None,
                    Columnid = new JET_COLUMNID { Ordinal = column.Ordinal }
                };
            }
        }

        // Sequential scans are a hint to ESE's read-ahead; rows here are already in memory.
        public static void JetSetTableSequential(JET_SESID sesid, JET_TABLEID tableid, SetTableSequentialGrbit grbit)
        {
        }

        public static void JetResetTableSequential(JET_SESID sesid, JET_TABLEID tableid, ResetTableSequentialGrbit grbit)
        {
        }

        public static void MoveBeforeFirst(JET_SESID sesid, JET_TABLEID tableid)
        {
            tableid.Table.Position = -1;
        }

        public static bool TryMoveNext(JET_SESID sesid, JET_TABLEID tableid)
        {
            Table table = tableid.Table;
            if (table.Position < table.Data.Rows.Count)
            {
                table.Position++;
            }
            return table.Position < table.Data.Rows.Count;
        }

        private static object Value(JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            Table table = tableid.Table;
            if (table.Position < 0 || table.Position >= table.Data.Rows.Count)
            {
                throw new InvalidOperationException("NoCurrentRecord");
            }
            object value = table.Data.Rows[table.Position][columnid.Ordinal];
            return value is DBNull ? null : value;
        }

        // The column's bytes as stored: text in its code page (Unicode), binary as it is.
        public static byte[] RetrieveColumn(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            object value = Value(tableid, columnid);
            string text = value as string;
            return text != null ? Encoding.Unicode.GetBytes(text) : (byte[])value;
        }

        public static string RetrieveColumnAsString(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid, Encoding encoding)
        {
            byte[] data = RetrieveColumn(sesid, tableid, columnid);
            return data == null ? null : encoding.GetString(data);
        }

        public static bool? RetrieveColumnAsBoolean(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (bool?)Value(tableid, columnid);
        }

        public static byte? RetrieveColumnAsByte(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (byte?)Value(tableid, columnid);
        }

        public static short? RetrieveColumnAsInt16(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (short?)Value(tableid, columnid);
        }

        public static ushort? RetrieveColumnAsUInt16(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (ushort?)Value(tableid, columnid);
        }

        public static int? RetrieveColumnAsInt32(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (int?)Value(tableid, columnid);
        }

        public static uint? RetrieveColumnAsUInt32(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (uint?)Value(tableid, columnid);
        }

        public static long? RetrieveColumnAsInt64(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (long?)Value(tableid, columnid);
        }

        public static float? RetrieveColumnAsFloat(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (float?)Value(tableid, columnid);
        }

        public static double? RetrieveColumnAsDouble(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (double?)Value(tableid, columnid);
        }

        public static DateTime? RetrieveColumnAsDateTime(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (DateTime?)Value(tableid, columnid);
        }

        public static Guid? RetrieveColumnAsGuid(JET_SESID sesid, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return (Guid?)Value(tableid, columnid);
        }
    }
}

namespace Microsoft.Isam.Esent.Interop.Vista
{
    public static class VistaColtyp
    {
        public const JET_coltyp UnsignedLong = (JET_coltyp)14;
        public const JET_coltyp LongLong = (JET_coltyp)15;
        public const JET_coltyp GUID = (JET_coltyp)16;
        public const JET_coltyp UnsignedShort = (JET_coltyp)17;
    }
}
