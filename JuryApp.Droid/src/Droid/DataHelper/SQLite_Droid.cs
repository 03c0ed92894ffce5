/*
 * Opens an async SQLite connection to JuryApp.db3 in the documents folder; each call builds a new
 * connection object.
 */
using System;
using Xamarin.Forms;
using SQLite;
using System.IO;
using JuryApp.Core.Interfaces;

[assembly: Dependency(typeof(JuryApp.Droid.DataHelper.SQLite_Droid))]

namespace JuryApp.Droid.DataHelper
{
    public class SQLite_Droid : ISQLite
    {
        public SQLiteAsyncConnection GetConnection()
        {
            string filename = "JuryApp.db3";
            string documentspath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(documentspath, filename);
            // true makes sqlite-net store DateTime values as ticks.
            var conn = new SQLiteAsyncConnection(path, true);
            return conn;
        }
    }
}
