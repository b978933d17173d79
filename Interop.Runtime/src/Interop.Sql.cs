/*
 * Runs SQL against Access database files in the application's Data folder through OLE DB.
 * SqlConnection hands out one shared DataBaseAttributes, and each property getter rewrites its
 * file name. Each Execute call opens its own connection, runs the command held in cmd and disposes
 * the connection before returning.
 */
using System;
using System.Data.OleDb;
using System.Data;

namespace Interop.Runtime
{
    public class SqlConnection
    {
        /// <summary>
        /// All the properties below share this object. After a = Resource and then b = Customer, a
        /// and b are the same object and both use Customer.mdb.
        /// </summary>
        private DataBaseAttributes mDataBase;

        public SqlConnection()
        {
        }
        public DataBaseAttributes Resource
        {
            get
            {
                // The object is created on first use, but the name is set on every get, not only
                // the first.
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "Resource.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes Customer
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "Customer.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes Print
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "Print.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes Product
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "Product.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes Fitment
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "Fitment.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes Service
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "Service.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes ProductNS
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "ProductNS.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes Production
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "Production.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes ResourceTc
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "ResourceTc.mdb";
                return mDataBase;
            }
        }
        public DataBaseAttributes HouseMaterial
        {
            get
            {
                if (mDataBase == null)
                    mDataBase = new DataBaseAttributes();
                mDataBase.DataBaseName = "HouseMaterial.mdb";
                return mDataBase;
            }
        }
    }

    public class DataBaseAttributes
    {
        private string m_DataBaseName = string.Empty;
        /// <summary>
        /// {0} is filled with the full path from DataBaseName, in quotes so that spaces in the path
        /// are kept.
        /// </summary>
        private string strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=\"{0}\";Jet OLEDB:Database Password=DB_PASSWORD";
        private OleDbCommand cmd;

        public DataBaseAttributes()
        {
        }
        public string DataBaseName
        {
            get
            {
                return m_DataBaseName;
            }
            set
            {
                // The stored name is the full path: "Print.mdb" becomes BaseDirectory followed by
                // \Data\Print.mdb, and the getter returns that path.
                m_DataBaseName = AppDomain.CurrentDomain.BaseDirectory + @"\Data\" + value;
            }
        }

        /// <summary>
        /// Parameters added here belong to the same cmd that the Execute methods run, so add them
        /// before the call they are meant for.
        /// </summary>
        public OleDbParameterCollection Parameters
        {
            get
            {
                if (cmd == null)
                    cmd = new OleDbCommand();
                return cmd.Parameters;
            }

        }

        /// <summary>
        /// Returns the number of affected rows. A statement that fails closes the connection and
        /// reaches the caller through ThrowError, as a failed Open does.
        /// </summary>
        public int ExecuteSql(string Sql)
        {
            OleDbConnection conn = new OleDbConnection(string.Format(strConnection, DataBaseName));
            // Open runs before the try, so its exception reaches the caller as thrown, without the
            // SQL text.
            conn.Open();
            if (cmd == null) cmd = new OleDbCommand();
            cmd.CommandText = Sql;
            cmd.Connection = conn;
            int i = 0;
            try
            {
                i = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                cmd.Dispose();
                conn.Dispose();
                ThrowError(e, Sql);
            }
            // ThrowError always throws, so these lines never run after a failure. On success cmd
            // is disposed but stays in the field for the next call.
            cmd.Dispose();
            conn.Dispose();
            return i;
        }

        private void ThrowError(Exception e, string sql)
        {
            // The original exception becomes the InnerException, and the SQL text is added to the
            // message: "Syntax error" for "SELEC 1" becomes "Syntax error (SELEC 1)".
            throw new DataException(e.Message + " (" + sql + ")", e);
        }

        /// <summary>
        /// Returns the filled DataTable. A query that fails reaches the caller in the same way as
        /// in ExecuteSql, so no empty or partly filled table is returned for it.
        /// </summary>
        public DataTable ExecuteReDataTableSql(string Sql)
        {
            DataTable dt = new DataTable();
            OleDbConnection conn = new OleDbConnection(string.Format(strConnection, DataBaseName));

            // As in ExecuteSql, a failed Open is not wrapped.
            conn.Open();
            if (cmd == null) cmd = new OleDbCommand();
            cmd.CommandText = Sql;
            cmd.Connection = conn;
            try
            {
                OleDbDataAdapter dda = new OleDbDataAdapter(cmd);
                // Fill uses the already open connection and leaves it open; the Dispose calls
                // below close it.
                dda.Fill(dt);
                dda.Dispose();
            }
            catch (Exception e)
            {
                cmd.Dispose();
                conn.Dispose();
                ThrowError(e, Sql);
            }
            cmd.Dispose();
            conn.Dispose();
            // Holds every row of the result. A query with no rows gives a table that has its
            // columns and zero rows.
            return dt;
        }
    }
}
