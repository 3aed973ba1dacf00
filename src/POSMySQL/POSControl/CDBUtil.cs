/*
 * Opens MySQL connections from the POSMySQL connection string, then runs SQL on a connection the
 * caller passes in, either filling a DataTable from a query or running a statement that returns no
 * rows.
 */
using System;
using System.Configuration;
using System.Data;

using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSMySQL"].ConnectionString);
            // The connection comes back already open, so the caller must close or dispose it.
            conn.Open();
            return conn;
        }

        public DataTable List(String sql, MySqlConnection conn)
        {
            DataTable rs = new DataTable();
            new MySqlDataAdapter(sql, conn).Fill(rs);
            return rs;
        }

        public void sqlExecute(String sql, MySqlConnection conn)
        {
            new MySqlCommand(sql, conn).ExecuteNonQuery();
        }
    }
}
