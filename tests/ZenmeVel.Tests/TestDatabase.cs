/*
 * Gives each test a new SQLite database and images folder inside a GUID-named temporary folder.
 * The constructor points ControlCenter's static connection string and images directory at that
 * folder. Because those settings are static and shared, the assembly attribute turns off parallel
 * tests, so two tests never overwrite them at once. The helpers write rows the way an import
 * leaves them, and Dispose removes the whole folder.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;
using ZenmeVel.control;
using ZenmeVel.db;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenmeVel.Tests
{
    /// <summary>
    /// Cada prueba trabaja sobre una base de datos y una carpeta de imágenes nuevas.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        protected const long CONTEST = 7;
        protected readonly string folder;

        protected TestDatabase()
        {
            folder = Path.Combine(Path.GetTempPath(), "zenmevel-tests", Guid.NewGuid().ToString("N"));
            ControlCenter.dbConnectionString = "Data Source=" + Path.Combine(folder, "db", "localDC.db") + "; Version = 3";
            ControlCenter.imagesDirectory = Path.Combine(folder, "images");
        }

        /// <summary>
        /// El ControlCenter real, sin la ventana principal que su constructor recibe: se inicializa
        /// como lo harían su constructor y sus campos (la sesión empieza vacía).
        /// </summary>
        protected static ControlCenter NewControlCenter()
        {
            // GetUninitializedObject skips the constructor, which needs the main window, so every
            // field starts at its default. The private session field is set to "" because the
            // tests compare Session with "", and a null would not match.
            ControlCenter cc = (ControlCenter)RuntimeHelpers.GetUninitializedObject(typeof(ControlCenter));
            typeof(ControlCenter).GetField("session", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cc, "");
            // Without this the configuration would be null, and the tests could not set
            // ServicePoint on it.
            cc.systemConfiguration = new ControlConfiguration();
            return cc;
        }

        protected static void ImportContest(long contestId, string name, bool votingCollections = false)
        {
            DBImporter dbi = new DBImporter();
            // The contest becomes imported only after the transfer. Until then it is only listed
            // as available.
            dbi.insertAvailableContest(contestId, 1, name, false, votingCollections, "", "", "", "1-10");
            dbi.transferAvailableToImportedContest(contestId, false);
        }

        /// <summary>
        /// Guarda una sección con sus obras, dadas como pares (obra, autor), como lo deja la importación.
        /// </summary>
        protected static Sections AddSection(long contestId, long sectionId, params (long work, long author)[] works)
        {
            Sections s = new Sections { SectionId = sectionId, ContestId = contestId, SectionName = "Section " + sectionId };
            s.insert();
            foreach (var (work, author) in works)
            {
                new WorksInSection { IdContest = contestId, IdSection = sectionId, IdWork = work }.insert();
                new Works { WorkId = work, AutorId = author, Title = "Work " + work, Url = "http://127.0.0.1/works/" + work + ".jpg",
                            Campo_adicional_1 = "", Campo_adicional_2 = "", Campo_adicional_3 = "" }.insert();
                // "insert or ignore" lets several works share one author. The author's country is
                // Country plus the author id, which the search test relies on.
                Sql("insert or ignore into Authors (id, name, surname, address, loc, zipcode, state, country) " +
                    $"values ({author}, 'Name{author}', 'Surname{author}', '', '', '', 'State{author}', 'Country{author}')");
            }
            // Reloads the stored section, then sets WorksInSection from the number of pairs, for
            // example 2 for (100, 500), (101, 501).
            s.getSection(sectionId);
            s.WorksInSection = works.Length;
            return s;
        }

        protected static JuryMember AddJuryMember(long contestId, long memberId)
        {
            JuryMember jm = new JuryMember { ContestId = contestId, MemberId = memberId, Name = "Jury " + memberId, Email = memberId + "@jury" };
            jm.insertOrUpdate();
            return jm;
        }

        protected static Works GetWork(long workId)
        {
            Works w = new Works();
            w.get(workId);
            return w;
        }

        protected static void Sql(string sql)
        {
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                cn.Open();
                // Each call opens and closes its own connection to the current test database.
                new SQLiteCommand(sql, cn).ExecuteNonQuery();
            }
        }

        public virtual void Dispose()
        {
            // Only IOException is ignored, so a folder still in use is left behind instead of
            // failing the test. Other errors still surface.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
