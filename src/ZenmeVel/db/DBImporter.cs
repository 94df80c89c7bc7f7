/*
 * DBImporter is the base of the table classes: it raises PropertyChanged for their properties,
 * runs single SQL statements through query, and manages the AvailableContests table. Its
 * constructor creates any missing schema once per connection string value, remembered in the
 * static schemaCheckedFor, so changing ControlCenter.dbConnectionString triggers a new check on
 * the next construction. createSchema ensures the database file's directory exists, runs each
 * idempotent create statement, then hands the Authors table to Author. Server contests are written
 * with insertAvailableContest and later copied to Contests by transferAvailableToImportedContest.
 */
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using ZenmeVel.control;

namespace ZenmeVel.db
{
    /// <summary>
    /// Clase base de las tablas de la base de datos local. Crea el esquema que falte la primera vez
    /// que se usa una base de datos y ofrece las operaciones comunes de importación.
    /// </summary>
    public class DBImporter : INotifyPropertyChanged
    {
        // Columnas comunes a los concursos disponibles en el servidor y a los importados
        private const string CONTEST_COLUMNS = "(idConcurso INTEGER PRIMARY KEY, idUser INTEGER, nombre TEXT, esHD INTEGER, votingCollections INTEGER, " +
            "titulo_campo_adicional_1 TEXT, titulo_campo_adicional_2 TEXT, titulo_campo_adicional_3 TEXT, esquema_de_voto TEXT)";

        /// <summary>
        /// Every statement uses "if not exists", so running the list against an existing database
        /// leaves present tables and views as they are. AvailableContests and Contests share
        /// CONTEST_COLUMNS, giving both the same column order that the "select *" copy in
        /// transferAvailableToImportedContest relies on.
        /// </summary>
        private static readonly string[] SCHEMA =
        {
            "create table if not exists Configuration (key TEXT, stringValue TEXT, intValue INTEGER)",
            "create table if not exists AvailableContests " + CONTEST_COLUMNS,
            "create table if not exists Contests " + CONTEST_COLUMNS,
            "create table if not exists Sections (idSection INTEGER PRIMARY KEY, idContest INTEGER, sectionName TEXT, description TEXT, " +
                "imagesPerAutor INTEGER, averageType INTEGER, cutValue REAL, coherence_related_section_id INTEGER DEFAULT -1)",
            "create table if not exists WorksInSections (contestId INTEGER, sectionId INTEGER, workId INTEGER)",
            "create table if not exists Works (workId INTEGER PRIMARY KEY, idAutor INTEGER, title TEXT, media INTEGER, selected INTEGER, hd INTEGER, " +
                "url TEXT, imageDownloaded INTEGER DEFAULT 0, score REAL DEFAULT -1, prizeId INTEGER DEFAULT -1, insertionTime INTEGER, " +
                "campo_adicional_1 TEXT, campo_adicional_2 TEXT, campo_adicional_3 TEXT)",
            "create table if not exists Votes (id INTEGER PRIMARY KEY AUTOINCREMENT, contestId INTEGER, sectionId INTEGER, workId INTEGER, " +
                "juryMemberId INTEGER, vote REAL, isSynchronized BOOLEAN)",
            "create table if not exists JuryMembers (contestId INTEGER, memberId INTEGER, name TEXT, email TEXT)",
            "create table if not exists Prizes (prizeId INTEGER PRIMARY KEY, contestId INTEGER, name TEXT, howMany INTEGER, type INTEGER, prizeOrder INTEGER)",
            // Por defecto la puntuación de una obra es la media de sus votos (ver Config.saveConfiguration)
            "create view if not exists Scores as select sectionId, workId, avg(vote) as score from Votes group by workId"
        };

        // Base de datos para la que ya se ha comprobado el esquema
        private static string schemaCheckedFor = null;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local keeps the null check and the call on the same value
            // even if a subscriber is removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public DBImporter()
        {
            // Compared by string value: the first construction with a given connection string runs
            // createSchema, and later ones skip it until the string changes.
            if (schemaCheckedFor != ControlCenter.dbConnectionString)
            {
                // The flag is set before createSchema, so a DBImporter constructed during it does
                // not start the check again; if createSchema throws, the flag stays set and the
                // check is not retried for that string.
                schemaCheckedFor = ControlCenter.dbConnectionString;
                createSchema();
            }
        }

        private void createSchema()
        {
            // For a data source "data\zv.db" the directory is "data"; a bare file name gives an
            // empty directory and nothing is created.
            string directory = Path.GetDirectoryName(new SQLiteConnectionStringBuilder(ControlCenter.dbConnectionString).DataSource.Trim());
            if (!String.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            foreach (string sql in SCHEMA)
            {
                query(sql);
            }
            // The Authors table is not in SCHEMA; Author's own check runs after all other
            // statements.
            new Author().testIfTableExist(true);
        }

        /// <summary>
        /// Ejecuta una sentencia SQL sin resultado. Los errores se propagan al llamante.
        /// </summary>
        protected void query(string sql)
        {
            // Each call opens and disposes its own connection.
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                cn.Open();
                new SQLiteCommand(sql, cn).ExecuteNonQuery();
            }
        }

        public void cleanAvailableInformation()
        {
            query("delete from AvailableContests");
        }

        public void insertAvailableContest(long idContest, long idUser, string name, bool esHD, bool votingCollections,
                                           string titulo1, string titulo2, string titulo3, string votingScheme)
        {
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                cn.Open();
                SQLiteCommand cmd = new SQLiteCommand("Insert into AvailableContests (idConcurso, idUser, nombre, esHD, votingCollections, " +
                    "titulo_campo_adicional_1, titulo_campo_adicional_2, titulo_campo_adicional_3, esquema_de_voto) " +
                    "values (@idConcurso, @idUser, @nombre, @esHD, @votingCollections, @titulo1, @titulo2, @titulo3, @esquema)", cn);
                cmd.Parameters.AddWithValue("@idConcurso", idContest);
                cmd.Parameters.AddWithValue("@idUser", idUser);
                // Null strings are stored as empty text.
                cmd.Parameters.AddWithValue("@nombre", name ?? "");
                // Booleans are stored as 1 or 0, which readContests maps back by comparing with 1.
                cmd.Parameters.AddWithValue("@esHD", esHD ? 1 : 0);
                cmd.Parameters.AddWithValue("@votingCollections", votingCollections ? 1 : 0);
                cmd.Parameters.AddWithValue("@titulo1", titulo1 ?? "");
                cmd.Parameters.AddWithValue("@titulo2", titulo2 ?? "");
                cmd.Parameters.AddWithValue("@titulo3", titulo3 ?? "");
                cmd.Parameters.AddWithValue("@esquema", votingScheme ?? "");
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Copia un concurso disponible en el servidor a la tabla de concursos importados, sustituyendo una copia anterior.
        /// </summary>
        public void transferAvailableToImportedContest(long idContest, bool removeFromAvailable)
        {
            // idConcurso is the primary key of Contests, so "insert or replace" overwrites an
            // earlier import of the same contest; if no available row matches, nothing is
            // inserted.
            query("Insert or replace into Contests select * from AvailableContests where idConcurso=" + idContest.ToString());
            if (removeFromAvailable)
            {
                query("delete from AvailableContests where idConcurso=" + idContest.ToString());
            }
        }
    }
}
