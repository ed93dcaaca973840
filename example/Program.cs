// Example of the library for a caller to copy: connects to the database, stores and reads a record through DX and
// runs one named query (a qry_ text of Queries).
using System;
using System.Data;
using Utility;
using ZALDENO;

namespace Example
{
    public static class Program
    {
        /// <summary>Argument: the connection string, e.g. "Data Source=127.0.0.1,14330;User ID=sa;Password=sa".</summary>
        public static void Main(string[] args)
        {
            // Without this the library reads the connection string from OCT.dll beside ZALDENO.dll.
            DBHelper.ConnString = args[0];

            int clientId = new Client { ClientName = "Example Traders", MobileNo = "9876543210", eStatus = 1 }.Insert();
            Client client = new Client { ClientId = clientId }.SelectList<Client>()[0];
            Console.WriteLine("Client " + client.ClientId + ": " + client.ClientName + ", " + client.MobileNo);

            new SMSSubscription { ClientId = clientId, StartDate = IndianDateTime.Today, EndDate = IndianDateTime.Today.AddYears(1), MaxSMS = 1000, UsedSMS = 0, eStatus = 1 }.Insert();
            DataTable running = DX.Select(new Query { TodayTime = IndianDateTime.Now }, eSP.qry_SMSSubscription_Running);
            foreach (DataRow row in running.Rows)
                Console.WriteLine("Running subscription " + row["SMSSubscriptionId"] + " of client " + row["ClientId"] + ": "
                    + (Convert.ToInt32(row["MaxSMS"]) - Convert.ToInt32(row["UsedSMS"])) + " SMS left until " + Convert.ToDateTime(row["EndDate"]).ToString("dd/MM/yyyy"));
        }
    }
}
