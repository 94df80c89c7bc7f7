/*
 * Contest holds one contest's id, name and voting-collections flag, raising change notifications,
 * and also serves as the query helper for contest data in the local SQLite database. The imported
 * and the server-available lists share readContests, which differs only by table name and an
 * optional where clause; get copies the first matching imported row into this instance. Section
 * and work lookups go through readIds, which returns the first column of every row as Int64. Each
 * query opens its own connection from ControlCenter.dbConnectionString, and every Contest built,
 * including one per row read, runs the DBImporter constructor's schema check.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using ZenmeVel.control;

namespace ZenmeVel.db
{
    /// <summary>
    /// Concurso importado (tabla Contests) o disponible en el servidor (tabla AvailableContests).
    /// </summary>
    public class Contest : DBImporter
    {
        private long idConcurso;
        private String name;
        private bool votingCollections;

        public long IdConcurso
        {
            get { return idConcurso; }
            set { idConcurso = value; OnPropertyChanged("IdConcurso"); }
        }

        public String Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public bool VotingCollections
        {
            get { return votingCollections; }
            set { votingCollections = value; OnPropertyChanged("VotingCollections"); }
        }

        /// <summary>
        /// Rellena el concurso con los datos del concurso importado
        /// </summary>
        public void get(long idContest)
        {
            // The where text starts with a space because readContests appends it right after the
            // table name. If no row matches, the properties keep their current values.
            List<Contest> contests = readContests("Contests", " where idConcurso=" + idContest.ToString());
            if (contests.Count > 0)
            {
                IdConcurso = contests[0].IdConcurso;
                Name = contests[0].Name;
                VotingCollections = contests[0].VotingCollections;
            }
        }

        public List<Contest> getContests()
        {
            return readContests("Contests", "");
        }

        public List<Contest> getContestsAvailableInServer()
        {
            return readContests("AvailableContests", "");
        }

        private List<Contest> readContests(String table, String where)
        {
            List<Contest> contests = new List<Contest>();
            // For table "Contests" and where " where idConcurso=5" this builds "Select idConcurso,
            // nombre, votingCollections from Contests where idConcurso=5 order by idConcurso"; an
            // empty where reads every row.
            String sql = "Select idConcurso, nombre, votingCollections from " + table + where + " order by idConcurso";

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                SQLiteDataReader reader = null;
                // Errors while opening or reading are logged and not thrown, so the caller
                // receives whatever rows were read before the failure, possibly an empty list.
                try
                {
                    cn.Open();
                    reader = new SQLiteCommand(sql, cn).ExecuteReader();
                    while (reader.Read())
                    {
                        Contest c = new Contest();
                        c.IdConcurso = (Int64)reader["idConcurso"];
                        c.Name = (String)reader["nombre"];
                        // The flag is stored as an integer (insertAvailableContest writes 1 or 0),
                        // and only 1 maps to true.
                        c.VotingCollections = (Int64)reader["votingCollections"] == 1;
                        contests.Add(c);
                    }
                }
                catch (Exception ex)
                {
                    CLog.error_log("Contest.readContests - Error: " + ex.Message);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            return contests;
        }

        /// <summary>
        /// Secciones del concurso, cada una con su número de obras. Si onlyWithWorks es true, sólo las que tienen obras.
        /// </summary>
        public List<Sections> getSectionsOfContest(long idConcurso, bool onlyWithWorks)
        {
            List<Sections> sections = new List<Sections>();
            // Each section id found triggers two further queries on the Sections object, one for
            // its data and one for its work count.
            foreach (long sectionId in readIds("Select idSection from Sections where idContest=" + idConcurso.ToString() + " order by idSection"))
            {
                Sections s = new Sections();
                s.getSection(sectionId);
                // The count is stored on the section before filtering, so returned sections always
                // carry their number of works.
                s.WorksInSection = s.getCountWorksInSection(sectionId);
                if (!onlyWithWorks || s.WorksInSection > 0)
                {
                    sections.Add(s);
                }
            }
            return sections;
        }

        /// <summary>
        /// Obras del concurso de las que aún no se ha descargado la información
        /// </summary>
        public List<Int64> getWorksWithoutInformation(long idConcurso)
        {
            // Works listed in WorksInSections that have no row in Works yet; a work appearing in
            // several section rows is returned once per row.
            return readIds("Select workId from WorksInSections where contestId=" + idConcurso.ToString() +
                           " and workId not in (select workId from Works) order by workId");
        }

        public long countImagesInContest(long idConcurso)
        {
            // Counts only works that already have a row in Works, once per WorksInSections row,
            // because of the join.
            return listWorks(idConcurso, "").Count;
        }

        public long countImagesToDownload(long idConcurso)
        {
            return listImagesToDownload(idConcurso).Count;
        }

        public List<Int64> listImagesToDownload(long idConcurso)
        {
            // The condition is appended after the contestId filter, so it must begin with " and".
            return listWorks(idConcurso, " and w.imageDownloaded = 0");
        }

        private List<Int64> listWorks(long idConcurso, String condition)
        {
            return readIds("Select w.workId from WorksInSections ws, Works w where ws.workId = w.workId and ws.contestId=" +
                           idConcurso.ToString() + condition + " order by w.workId");
        }

        /// <summary>
        /// Unlike readContests, errors here propagate to the caller, and the first column must hold
        /// an integer for the Int64 cast.
        /// </summary>
        private List<Int64> readIds(String sql)
        {
            List<Int64> ids = new List<Int64>();
            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                cn.Open();
                SQLiteDataReader reader = new SQLiteCommand(sql, cn).ExecuteReader();
                while (reader.Read())
                {
                    ids.Add((Int64)reader[0]);
                }
                reader.Close();
            }
            return ids;
        }
    }
}
