using System.Data;

using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace ClsService
{
    public class PropertyService
    {
        // One row: the DateFormat and CurrencyFormat the pages format dates and prices with.
        public DataTable getProperty(CDBUtil db, MySqlConnection conn)
        {
            return db.List("SELECT * FROM property", conn);
        }
    }
}
