/*
 * Keeps one author's name and postal details as bindable properties and caches them in a local
 * SQLite Authors table. downloadAndSaveAuthorInformation first tries to fill the fields from that
 * table. Only when no row matches does it ask the ControlCenter for the author, copy the result
 * into this object and insert it as a new row. testIfTableExist probes the table with a lookup and
 * can create it, so on a fresh database it should run before the other calls.
 */
using System.Data.SQLite;
using ZenmeVel.control;
using ZenmeVel.Exceptions;
using System;

namespace ZenmeVel.db {

    public class Author : DBImporter {

        private long authorId;
        private string name;
        private string surname;
        private string address;
        private string loc;
        private string zipCode;
        private string state;
        private string country;

        public Author() {
        }

        /// <summary>
        /// Each setter stores the value and raises a notification named after the property, so
        /// filling fields from the database or a download updates bound views one field at a time.
        /// </summary>
        public long AuthorId {
            get { return this.authorId; }
            set { this.authorId = value; OnPropertyChanged("AuthorId"); }
        }
        public string Name {
            get { return this.name; }
            set { this.name = value; OnPropertyChanged("Name"); }
        }
        public string Surname {
            get { return this.surname; }
            set { this.surname = value; OnPropertyChanged("Surname"); }
        }
        public string Address {
            get { return this.address; }
            set { this.address = value; OnPropertyChanged("Address"); }
        }
        public string Loc {
            get { return this.loc; }
            set { this.loc = value; OnPropertyChanged("Loc"); }
        }
        public string ZipCode {
            get { return this.zipCode; }
            set { this.zipCode = value; OnPropertyChanged("ZipCode"); }
        }
        public string State {
            get { return this.state; }
            set { this.state = value; OnPropertyChanged("State"); }
        }
        public string Country {
            get { return this.country; }
            set { this.country = value; OnPropertyChanged("Country"); }
        }

        //==========================> Local saved data methods

        public bool testIfTableExist(bool createIfNotExist) {
            // Any exception from the probe counts as a missing table. True means the select ran,
            // even without a match, or the table was just created; false means it is missing and
            // creation was not asked for.
            bool ret = false;
            try {
                // Looking up id 0 doubles as the existence test; if a row with id 0 exists, its
                // values are loaded into this object as a side effect.
                this.getAuthorInformation(0);
                ret = true;
            } catch (Exception ex) {
                CLog.info_log("Table Authors does not exist. (Error: " + ex.GetType()?.ToString() + " - " + ex.Message + ")");
                //table does not exists
                if (createIfNotExist) {
                    CLog.info_log("Creating table Authors");
                    this.createTable();
                    ret = true;
                }
            }
            return ret;
        }

        private void createTable() {
            SQLiteConnection conn = null;
            string query = "Create table if not exists Authors ( " +
                              "id integer primary key, " +
                              " name text, " +
                              " surname text, " +
                              " address text, " +
                              " loc text, " +
                              " zipcode text, " +
                              " state text, " +
                              " country text " +
                              ");";
            // This runs inside testIfTableExist's catch block, so an exception here propagates to
            // its caller after both using blocks dispose command and connection.
            using (conn = new SQLiteConnection(ControlCenter.dbConnectionString))
            using (SQLiteCommand cmd = new SQLiteCommand(query, conn)) {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        //==========================< Local saved data operations

        public void downloadAndSaveAuthorInformation(ControlCenter cc, long id) {
            //0. exists author id?
            if (!this.getAuthorInformation(id)) {
                //not exists
                CLog.info_log("Author (" + id.ToString() + ") information not in db. Have to download.");

                // Reached only when no local row matched; a successful lookup leaves the loaded
                // fields in place and skips both download and insert. The row is inserted under
                // the downloaded AuthorId.
                if (this.downloadAuthorInformation(cc, id)) {
                    CLog.info_log("Save author: [" + this.AuthorId.ToString() + "] " + this.Name + " " + this.Surname);
                    insertAuthorInformation();
                } else {
                    //Error: Unable to download
                    throw new Exceptions.ExceptionUnableToDownloadAuthorInformation();
                }
            }
        }

        private bool downloadAuthorInformation(ControlCenter cc, long id) {
            bool ret = false;
            // A null result leaves the fields untouched and returns false, which makes the caller
            // throw.
            Author a = cc.downloadAuthorInformation(id);
            if (a != null) {
                this.AuthorId = a.AuthorId;
                this.Name = a.Name;
                this.Surname = a.Surname;
                this.Address = a.Address;
                this.Loc = a.Loc;
                this.ZipCode = a.ZipCode;
                this.State = a.State;
                this.Country = a.Country;
                ret = true;
            }
            return ret;
        }

        public bool getAuthorInformation(long id) {
            string query = "Select id, name, surname, address, loc, zipcode, state, country from Authors where id=" + id.ToString();
            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            bool ret = false;
            try {
                conn = new SQLiteConnection(ControlCenter.dbConnectionString);
                conn.Open();
                reader = new SQLiteCommand(query, conn).ExecuteReader();
                // Only the first matching row is read; with none, fields keep their previous
                // values. The casts need every column non-NULL, which rows from
                // insertAuthorInformation meet because null fields are stored as empty text.
                if (reader.Read()) {
                    this.AuthorId = (long)reader["id"];
                    this.Name = (string)reader["name"];
                    this.Surname = (string)reader["surname"];
                    this.Address = (string)reader["address"];
                    this.Loc = (string)reader["loc"];
                    this.ZipCode = (string)reader["zipcode"];
                    this.State = (string)reader["state"];
                    this.Country = (string)reader["country"];
                    ret = true;
                }
            } finally {
                if (reader != null) {
                    reader.Close();
                }
                if (conn != null) {
                    conn.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Doubles each single quote so the value stays one SQL literal, e.g. it's becomes it''s;
        /// null becomes an empty string.
        /// </summary>
        private static string escapeSqlText(string text) {
            return text == null ? "" : text.Replace("'", "''");
        }

        private void insertAuthorInformation() {
            // The id goes in as a bare number and each text field is quoted after escaping; a
            // duplicate id fails on the primary key.
            string query = "Insert into Authors (id, name, surname, address, loc, zipcode, state, country) " +
                            "values (" + this.AuthorId.ToString() + ", '" + escapeSqlText(this.Name) + "', '" + escapeSqlText(this.Surname) + "', '" + escapeSqlText(this.Address) + "', '" + escapeSqlText(this.Loc) + "', '" + escapeSqlText(this.ZipCode) + "', '" + escapeSqlText(this.State) + "', '" + escapeSqlText(this.Country) + "');";
            this.query(query);
        }

    } //end class author
}
