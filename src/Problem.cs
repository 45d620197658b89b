/*
 * Finds the Windows Live contacts databases through the mail store path in the registry, reads
 * every row of each database's contact table through ESENT into Contact objects, and writes the
 * skeleton of an .rge export folder with a "._" companion file beside each file and folder it
 * creates. EDBReader is built first and collects the database paths. GetContacts then opens each
 * database twice, once to pick the table and once to read it, each time in its own short-lived
 * read-only ESE instance. An error while reading is logged to a Desktop text file and ends only
 * that table's read. Small data holders carry progress and error details, and SerialNumberGen
 * checks a dash-separated serial against fixed arithmetic rules.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Isam.Esent.Interop;
using Microsoft.Isam.Esent.Interop.Vista;
using Microsoft.Win32;


namespace WLM2Entourage
{
    /// <summary>
    /// Carries one progress report: a name, a destination, and a count of bytes done out of
    /// maxbytes. The constructor only copies its arguments.
    /// </summary>
    class UIProgress
    {
        public string name;
        public string destination;
        public long bytes;
        public long maxbytes;

        public UIProgress(string name_, string destination_, long bytes_, long maxbytes_)
        {
            name = name_;
            bytes = bytes_;
            destination = destination_;
            maxbytes = maxbytes_;
        }
    }

    /// <summary>
    /// Carries one error for display: the exception's message, the source path and the destination,
    /// plus a result field that starts as DialogResult.Cancel.
    /// </summary>
    public class UIError
    {
        public string msg;
        public string path;
        public string destination;
        public DialogResult result;

        public UIError(Exception ex, string path_, string destination_)
        {
            msg = ex.Message;
            path = path_;
            destination = destination_;
            result = DialogResult.Cancel;
        }
    }
    class AppHelpers
    {
        /// <summary>
        /// Appends the time, exception type, message and stack trace to WLM2E_Log.TXT on the
        /// Desktop. It then shows one fixed message about contacts.edb, whatever the exception was.
        /// </summary>
        public static void LogError(Exception ex)
        {
            // The log is appended to a file on the Desktop and is never truncated.
            using (StreamWriter sw = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\WLM2E_Log.TXT", true))
            {
                sw.WriteLine(DateTime.Now);
                sw.WriteLine(ex.GetType());
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.StackTrace);
                sw.WriteLine("----------------------");
            }
            MessageBox.Show("Error 35: Unable to Access Contacts.EDB \n\n The Windows Live contacts file (contacts.edb) could not be located.  Please ensure Windows Live is installed and the contacts location is in the DBStore folder.\n\nFor further assistance, please email support@vendor.example", "Windows Live Mail to Entourage");
        }

        /// <summary>
        /// The three export paths all sit under the "WLM Export.rge" folder on the Desktop and end
        /// with a backslash, so a file name can be appended to them directly.
        /// </summary>
        public static string GetOutEmailsFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\WLM Export.rge\\Mail\\";
        }

        public static string GetOutRGEFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\WLM Export.rge\\";
        }

        public static string GetOutContactsFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\WLM Export.rge\\Contacts\\";
        }
    }

    // Represents a WLM account
    public class WLMAccount
    {
        public String AccountName
        {
            get;
            set;
        }

        public String DirPath
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the account name, so string conversion and list controls that show items through
        /// ToString display it. It is null until AccountName is set.
        /// </summary>
        public override String ToString()
        {
            return AccountName;
        }
    }


    /// <summary>
    /// Holds the paths of the contacts databases found at construction and turns them into Contact
    /// objects on request. Each database is opened afresh for every read, so no ESE state is kept
    /// between calls.
    /// </summary>
    public class EDBReader
    {
        /// <summary>
        /// Set as the process-wide ESE database page size before each instance is created. It has
        /// to agree with the page size of the databases being attached.
        /// </summary>
        public int _esePageSize = 8192;

        /// <summary>
        /// Holds the full path to each DBStore\contacts.edb found. It stays empty if none was
        /// found.
        /// </summary>
        public List<string> DBFiles = new List<string>();

        public EDBReader()
        {
            // The contacts store is assumed to sit beside the mail store under the same parent
            // path. With no store registered, or no contacts folder there, no file is found and
            // the missing contacts.edb is reported below.
            string basePath = (GetStoreLocation() ?? "").Replace("Windows Live Mail", "Windows Live Contacts");
            // Only direct subfolders of basePath are checked, each for a file at
            // DBStore\contacts.edb. A missing basePath gives an empty array instead of an
            // exception.
            var subDirsWithEdbs = Directory.Exists(basePath) ? new DirectoryInfo(basePath).GetDirectories() : new DirectoryInfo[0];

            foreach (var dir in subDirsWithEdbs)
            {
                string fileCheckPath = dir.FullName + "\\DBStore\\contacts.edb";
                if (File.Exists(fileCheckPath))
                {
                    DBFiles.Add(fileCheckPath);
                }
            }

            // Application.Exit only asks the message loop to end, so the constructor still
            // returns. With DBFiles empty, GetContacts then returns an empty list.
            if (DBFiles.Count == 0)
            {
                MessageBox.Show("Unable to export contacts! Could not find contacts.edb");
                Application.Exit();
            }
        }

        /// <summary>
        /// Returns an empty string when the current user's Windows Live Mail key is absent. It
        /// returns null when the key exists without a "Store Root" value, which is why the
        /// constructor applies ?? to the result.
        /// </summary>
        public static string GetStoreLocation()
        {
            RegistryKey regKey = Registry.CurrentUser;
            regKey = regKey.OpenSubKey("Software\\Microsoft\\Windows Live Mail");
            if (regKey == null)
            {
                return "";
            }
            String rstr = (String)regKey.GetValue("Store Root");
            regKey.Close();
            return rstr;
        }

        /// <summary>
        /// Concatenates contacts from every database in DBFiles order. A database whose table
        /// lookup returned null, whether through failure or no matching table, adds nothing.
        /// </summary>
        public List<Contact> GetContacts()
        {
            List<Contact> cnts = new List<Contact>();
            foreach (var edbFile in DBFiles)
            {
                string table = GetContactsTable(edbFile);
                if (table != null)
                {
                    cnts.AddRange(LoadTableData(table, edbFile));
                }
            }
            
            return cnts;
        }

        /// <summary>
        /// Reads every row of the named table into its own Contact, even a row where no column maps
        /// to a Contact field. Any exception is logged and the contacts read so far are returned,
        /// so a failure partway through gives a partial list.
        /// </summary>
        private List<Contact> LoadTableData(string tableName, string eseDbPath)
        {
            List<Contact> cnts = new List<Contact>();
            
            try
            {
                // The page size is global and must be set before the instance exists. Recovery is
                // switched off, and the database is attached and opened read-only.
                Api.JetSetSystemParameter(JET_INSTANCE.Nil, JET_SESID.Nil, JET_param.DatabasePageSize, _esePageSize, null);
                using (var instance = new Instance("EseDbViewer"))
                {
                    instance.Parameters.Recovery = false;
                    instance.Init();
                    
                    using (var session = new Session(instance))
                    {
                        Api.JetAttachDatabase(session, eseDbPath, AttachDatabaseGrbit.ReadOnly);
                        JET_DBID dbId;
                        Api.JetOpenDatabase(session, eseDbPath, null, out dbId, OpenDatabaseGrbit.ReadOnly);

                        // Column metadata is fetched once, before any row is read, and reused for
                        // every row, so the row loop only retrieves values.
                        var tableColumns = new List<ColumnInfo>();
                        foreach (ColumnInfo columnInfo in Api.GetTableColumns(session, dbId, tableName))
                        {
                            tableColumns.Add(columnInfo);
                        }

                        using (var table = new Table(session, dbId, tableName, OpenTableGrbit.DenyRead | OpenTableGrbit.ReadOnly))
                        {
                            // Sequential mode marks the table for an in-order scan of all rows. It
                            // is reset once the loop ends.
                            Api.JetSetTableSequential(session, table, SetTableSequentialGrbit.None);
                            
                            // Move to the first row in the table
                            Api.MoveBeforeFirst(session, table);

                            // Iterate the rows in the table moving to the next row with each pass
                            while (Api.TryMoveNext(session, table))
                            {
                                Contact cnt = new Contact();

                                // Iterate the columns in our list that we built at the start
                                foreach (var columnInfo in tableColumns)
                                {
                                    string formattedColumnData = GetFormattedColumnData(session, table, columnInfo);
                                    string colname = columnInfo.Name;
                                    
                                    // Null and empty values are skipped, so such a column leaves
                                    // the Contact field at its default.
                                    if (!String.IsNullOrEmpty(formattedColumnData))
                                        CopyField(cnt, colname, formattedColumnData);
                                }
                                // The first address gathered becomes the preferred one. Addresses
                                // are added in the table's column order, so whichever of
                                // HomeEmail, WorkEmail or OtherMail comes first among the columns
                                // wins.
                                if (cnt.EmailAddresses.Count > 0)
                                    cnt.PrefEmailAddress = cnt.EmailAddresses[0];
                                cnts.Add(cnt);
                            }
                            Api.JetResetTableSequential(session, table, ResetTableSequentialGrbit.None);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppHelpers.LogError(ex);
            }
            return cnts;
        }

        /// <summary>
        /// Maps one ESE column name to the matching Contact property, and ignores names not listed.
        /// A value that DateTime.Parse or Enum.Parse cannot read throws out to LoadTableData's
        /// catch, which ends that table's read.
        /// </summary>
        private void CopyField(Contact contact, string colname, string value)
        {
            switch (colname)
            {
                // The text was produced by string.Format of a DateTime in the current culture, and
                // DateTime.Parse reads it back in that same culture.
                case "Anniversary":
                    contact.WeddingAnniversary = DateTime.Parse(value);
                    break;
                case "Birthdate":
                    contact.Birthday = DateTime.Parse(value);
                    break;
                case "Comments":
                    contact.Notes = value;
                    break;
                case "CompanyName":
                    contact.CompanyName = value;
                    break;
                case "FirstName":
                    contact.FirstName = value;
                    break;
                case "Gender":
                    // Enum.Parse accepts a Gender member name or a numeric string. A numeric
                    // string such as "1" is taken as the underlying value.
                    contact.Gender = (Gender)Enum.Parse(typeof(Gender), value);
                    break;
                case "HomeCity":
                    contact.HomeAddressCity = value;
                    break;
                case "HomeCountry":
                    contact.HomeAddressCountry = value;
                    break;
                // The three email columns append to the list instead of assigning, so a contact
                // can collect up to three addresses, in column order.
                case "HomeEmail":
                    if (!String.IsNullOrEmpty(value))
                        contact.EmailAddresses.Add(value);
                    break;
                case "HomeFax":
                    contact.HomeFax = value;
                    break;
                case "HomePhone":
                    contact.HomePhone = value;
                    break;
                case "HomeState":
                    contact.HomeAddressStateOrProvince = value;
                    break;
                case "HomeStreet":
                    contact.HomeAddressStreet = value;
                    break;
                case "HomeWebSite":
                    contact.PersonalHomePage = value;
                    break;
                case "HomeZipCode":
                    contact.HomeAddressPostalCode = value;
                    break;
                case "JobTitle":
                    contact.JobTitle = value;
                    break;
                case "LastName":
                    contact.Surname = value;
                    break;
                case "MiddleName":
                    contact.MiddleName = value;
                    break;
                case "MobilePhone":
                    contact.Mobile = value;
                    break;
               case "NickName":
                    contact.NickName = value;
                    break;
                case "OtherMail":
                    if (!String.IsNullOrEmpty(value))
                        contact.EmailAddresses.Add(value);
                    break;
                case "Pager":
                    contact.Pager = value;
                    break;
                case "SpouseName":
                    contact.SpouseName = value;
                    break;
                case "Title":
                    contact.Title = value;
                    break;
                case "WorkCity":
                    contact.BusinessAddressCity = value;
                    break;
                case "WorkCountry":
                    contact.BusinessAddressCountry = value;
                    break;
                case "WorkEmail":
                    if (!String.IsNullOrEmpty(value))
                        contact.EmailAddresses.Add(value);
                    break;
                case "WorkFax":
                    contact.BusinessFax = value;
                    break;
                case "WorkPhone":
                    contact.BusinessPhone = value;
                    break;
                case "WorkState":
                    contact.BusinessAddressStateOrProvince = value;
                    break;
                case "WorkStreet":
                    contact.BusinessAddressStreet = value;
                    break;
                case "WorkWebSite":
                    contact.BusinessHomePage = value;
                    break;
                case "WorkZipCode":
                    contact.BusinessAddressPostalCode = value;
                    break;
                case "WorkDepartment":
                    contact.Department = value;
                    break;
            }
        }

        /// <summary>
        /// Returns the first table whose name contains "SimpleContact" but not "Write", using its
        /// own read-only instance set up as in LoadTableData. It returns null when nothing matches
        /// or when opening fails.
        /// </summary>
        private string GetContactsTable(string eseDbPath)
        {
            JET_DBID dbId;

            try
            {
                Api.JetSetSystemParameter(JET_INSTANCE.Nil, JET_SESID.Nil, JET_param.DatabasePageSize, _esePageSize, null);
                using (var instance = new Instance("EseDbViewer"))
                {
                    instance.Parameters.Recovery = false;
                    instance.Init();
                    using (var session = new Session(instance))
                    {
                        Api.JetAttachDatabase(session, eseDbPath, AttachDatabaseGrbit.ReadOnly);
                        Api.JetOpenDatabase(session, eseDbPath, null, out dbId, OpenDatabaseGrbit.ReadOnly);
                        foreach (string tableName in Api.GetTableNames(session, dbId))
                        {
                            if (tableName.Contains("SimpleContact") && !tableName.Contains("Write"))
                                return tableName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Access denial is recognised from the exception's message text. Exit is followed
                // by DoEvents so that queued window messages are processed at once, and the method
                // still returns null afterwards.
                if (ex.Message.Contains("FileAccessDenied"))
                {
                    MessageBox.Show("Unable to open contacts database! Please close Windows Live Mail and try again!");
                    System.Windows.Forms.Application.Exit();
                    System.Windows.Forms.Application.DoEvents();
                }
                else
                {
                    AppHelpers.LogError(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Turns one column of the current row into text according to its ESE type. The typed
        /// Retrieve calls return nullable values, and string.Format writes null as an empty string,
        /// so a null column yields "" and the caller skips it. Any retrieval error is written to
        /// the console and also yields "".
        /// </summary>
        private string GetFormattedColumnData(Session session, JET_TABLEID table, ColumnInfo columnInfo)
        {
            try
            {
                switch (columnInfo.Coltyp)
                {
                    case JET_coltyp.Bit:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsBoolean(session, table, columnInfo.Columnid));
                    case JET_coltyp.UnsignedByte:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsByte(session, table, columnInfo.Columnid));
                    case JET_coltyp.Short:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsInt16(session, table, columnInfo.Columnid));
                    case JET_coltyp.Long:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsInt32(session, table, columnInfo.Columnid));
                    case JET_coltyp.Currency:
                    case VistaColtyp.LongLong:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsInt64(session, table, columnInfo.Columnid));
                    case JET_coltyp.IEEESingle:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsFloat(session, table, columnInfo.Columnid));
                    case JET_coltyp.IEEEDouble:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsDouble(session, table, columnInfo.Columnid));
                    // Formatted with the current culture. CopyField parses it back with
                    // DateTime.Parse.
                    case JET_coltyp.DateTime:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsDateTime(session, table, columnInfo.Columnid));
                    case JET_coltyp.Text:
                    case JET_coltyp.LongText:
                        // Any code page other than Unicode is ESE's ASCII, code page 1252.
                        Encoding encoding = columnInfo.Cp == JET_CP.Unicode ? Encoding.Unicode : Encoding.GetEncoding(1252);
                        return
                            string.Format("{0}", Api.RetrieveColumnAsString(session, table, columnInfo.Columnid, encoding));
                    case VistaColtyp.UnsignedLong:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsUInt32(session, table, columnInfo.Columnid));
                    case VistaColtyp.GUID:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsGuid(session, table, columnInfo.Columnid));
                    case VistaColtyp.UnsignedShort:
                        return
                            string.Format("{0}", Api.RetrieveColumnAsUInt16(session, table, columnInfo.Columnid));
                    // Types not listed, such as binary columns, become lowercase hex. A null
                    // column makes FormatBytes return null, which becomes an empty string here.
                    default:
                        return this.FormatBytes(Api.RetrieveColumn(session, table, columnInfo.Columnid)) ?? String.Empty;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return String.Empty;
            }
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, so { 0x0A, 0xFF } becomes "0aff" and the
        /// text is twice as long as the data. Null input gives null.
        /// </summary>
        private string FormatBytes(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            var stringBuilder = new StringBuilder(data.Length * 2);
            foreach (byte num in data)
            {
                stringBuilder.AppendFormat("{0:x2}", num);
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Checks serial numbers against fixed arithmetic rules. Each character counts as one more than
    /// its index in set, so 'B' is 1 and 'Y' is 36, and a character not in set counts as 0.
    /// </summary>
    public class SerialNumberGen
    {
        public char [] set = { 'B', '8', 'H', 'A', 'X', '6', 'C', 'G', '1', '7', 'D', 'I', 'U', 'K', '2', 'L', 'M', 'J', 'N', 'O', '3', 'Q', 'E', '9', 'R', 'P', '4', 'S', 'T', 'Z', 'F', '5', 'V', 'W', '0', 'Y' };
        private Random rand = new Random();

        /// <summary>
        /// Expects at least three dash-separated groups whose first three, joined together, have at
        /// most 12 characters. Any further groups are ignored, and positions left unfilled stay 0.
        /// The rules are tested in order, and the first one that fails returns false.
        /// </summary>
        public bool IsValid(string serial) 
        {
            int [] sn = new int [12];
            string[] tokens = serial.Split('-');
            string temp = tokens[0] + tokens[1] + tokens[2];
            for (int i = 0; i < temp.Length; i++)
            {
                sn[i] = findNumber(temp[i]) + 1;
            }
            // Positions are compared with each other: position 2 must be a multiple of position 1,
            // position 3 even, position 4 the greatest common divisor of positions 5 and 6, and
            // position 7 a multiple of 3.
            if (sn[2] % sn[1] != 0)
            { 
                return false;
            }
            if (sn[3] % 2 != 0)
            {
                return false;
            }
            if (sn[4] != cmmdc(sn[5], sn[6]))
            {
                return false;
            }
            if (sn[7] % 3 != 0) 
            {
                return false;
            }
            // Position 8 is a checksum: the sum of positions 0 to 6 taken modulo 19, plus one, so
            // it lies between 1 and 19. For example, a sum of 40 gives 40 % 19 + 1 = 3.
            int sum = 0;
            for (int j = 0; j < 7; j++)
            {
                sum = sum + sn[j];
            }
            sum = sum % 19 + 1;

            if (sn[8] != sum)
            {
                return false;
            }
            if (sn[9] != cmmmc(sn[10], sn[8]))
            {
                return false;
            }

            if (sn[11] != (sn[1] ^ 0xAC + sn[2] & 0x62 + sn[3] >> 2 + sn[4] * 2 + sn[5] | 5) % 13 + 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Searches set linearly and returns the index, or -1 when the character is absent, which
        /// IsValid turns into 0.
        /// </summary>
        private int findNumber(char p) 
        {
            for (int i = 0; i < set.Length; i++)
            {
                if (p == set[i])
                    return i;
            }
            return -1;
        }

        private int firstToDivide (int x)
        {
            for (int i = x - 1; i > 0; i--)
            {
                if (x % i == 0)
                    return i;
            }
            return 1;
        }

        /// <summary>
        /// Computes Euclid's greatest common divisor by recursing on remainders. For example,
        /// cmmdc(12, 18) goes to cmmdc(12, 6), then cmmdc(0, 6), which returns 6. If either
        /// argument is 0, the other is returned.
        /// </summary>
        private int cmmdc (int a, int b) 
        {
            if (a == 0 || b == 0)
                return a + b;
            if (a > b)
                return cmmdc(a % b, b);
    
            return cmmdc(a, b % a);
        }

        /// <summary>
        /// Repeats the remainder step until b is 0 and returns the last nonzero value, the greatest
        /// common divisor. For example, a = 8 and b = 12 pass through (12, 8), (8, 4) and (4, 0),
        /// giving 4.
        /// </summary>
        private int cmmmc(int a, int b)
        {
            int r;
            while (b != 0)
            {
                r = a % b;
                a = b;
                b = r;
            }
            return a;
        }
    }

    /// <summary>
    /// Writes the fixed files of an .rge archive folder from embedded resources. Beside each file
    /// or folder written, it puts a "._" companion file whose bytes come from a resource chosen by
    /// type.
    /// </summary>
    public class RGE
    {
        public static Random rnd = new Random();

        /// <summary>
        /// pathToRGEFolder must already exist, and existing files are overwritten. Archive.xml is
        /// written as text, while Info.plist and PkgInfo are written as raw bytes. The companion
        /// file for Contents lands beside that folder, in pathToRGEFolder.
        /// </summary>
        public static void DumpRGEFiles(string pathToRGEFolder)
        {
            // Create root Archive.xml file
            StreamWriter sw = new StreamWriter(pathToRGEFolder + "\\Archive.xml");
            sw.Write(Properties.Resources.Archive);
            sw.Flush();
            sw.Close();
            WriteFileOPIM(pathToRGEFolder + "\\Archive.xml", OPIMType.Text);

            // Create contents folder
            string path = pathToRGEFolder + "\\Contents";
            Directory.CreateDirectory(path);
            WriteDirectoryOPIM(path);

            // Create Info.plist file
            FileStream fs = new FileStream(path + "\\Info.plist", FileMode.Create, FileAccess.Write);
            fs.Write(Properties.Resources.Info, 0, Properties.Resources.Info.Length);
            fs.Close();
            WriteFileOPIM(path + "\\Info.plist", OPIMType.InfoPlis);

            // Create PkgInfo file
            fs = new FileStream(path + "\\PkgInfo", FileMode.Create, FileAccess.Write);
            fs.Write(Properties.Resources.PkgInfo, 0, Properties.Resources.PkgInfo.Length);
            fs.Close();
            WriteFileOPIM(path + "\\PkgInfo", OPIMType.PkgInfo);
        }

        /// <summary>
        /// Chooses the companion bytes by type and writes them to "._" plus the file name in the
        /// same folder. For example, C:\x\Contents\PkgInfo gives C:\x\Contents\._PkgInfo, and any
        /// existing companion file is overwritten.
        /// </summary>
        public static void WriteFileOPIM(string file, OPIMType type)
        {
            // 1. identify filename
            // example: "s:\Test Messages\Folder\Email.txt", FileName = "Email.txt"
            byte[] OPIM = null;

            if (type == OPIMType.MBox)
            {
                OPIM = Properties.Resources.MBOXOPIM;
            }
            else if (type == OPIMType.VCard)
            {
                OPIM = Properties.Resources.VCARDOPIM;
            }
            else if (type == OPIMType.Text)
            {
                OPIM = Properties.Resources.TEXTOPIM;
            }
            else if (type == OPIMType.PkgInfo)
            {
                OPIM = Properties.Resources.PkgInfoOPIM;
            }
            else if (type == OPIMType.InfoPlis)
            {
                OPIM = Properties.Resources.InfoPlistOPIM;
            }

            // 3. write DLFileInfo to ._[FileName]
            string path = Path.GetDirectoryName(file);
            string fileName = Path.GetFileName(file);
            string opimFile = path + "\\._" + fileName;

            FileStream fs = new FileStream(opimFile, FileMode.Create, FileAccess.Write);
            fs.Write(OPIM, 0, OPIM.Length);
            fs.Close();
        }

        public static void WriteDirectoryOPIM(String path)
        {
            // Trailing backslashes and platform separators are stripped first so that GetFileName
            // returns the folder name instead of an empty string. For example, "C:\a\Contents\"
            // becomes "C:\a\Contents", so the metadata is written to "C:\a\._Contents".
            while (path.EndsWith("\\") || path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path = path.Substring(0, path.Length - 1);
            }
            // 1. identify filename
            // example: s:\Test Messages\Folder\, FileName = "Folder
            string parentPath = Path.GetDirectoryName(path);
            string fileName = Path.GetFileName(path);

            // 3. write DLFileInfo to ._[FileName]
            string opimFile = parentPath + "\\._" + fileName;

            // Every folder gets the same folderOPIM bytes, replacing any existing companion file.
            FileStream fs = new FileStream(opimFile, FileMode.Create, FileAccess.Write);
            fs.Write(Properties.Resources.folderOPIM, 0, Properties.Resources.folderOPIM.Length);
            fs.Close();
        }
    }
}
