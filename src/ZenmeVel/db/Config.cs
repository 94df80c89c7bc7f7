/*
 * Holds the application's settings as bindable properties backed by a key/value Configuration
 * table, where each key keeps one row with a stringValue or an intValue. The constructor loads
 * every setting at once, each lookup opening its own connection. saveConfiguration writes them all
 * back, then rebuilds the Scores view so a work's score is either the sum or the average of its
 * votes. It can also recompute the stored score of every work from that view. Generic methods at
 * the end read and write arbitrary keys in the same table.
 */
using System;
using System.Linq;
using ZenmeVel.control;
using System.Data.SQLite;


namespace ZenmeVel.db {
    public class Config : DBImporter {

        /// <summary>
        /// These strings are the row keys in Configuration; the first six properties also use them
        /// as notification names, which match those property names.
        /// </summary>
        private const string KEY_SERVICE_POINT = "ServicePoint";
        private const string KEY_SERVICE_POINT_PORT = "ServicePointPort";
        private const string KEY_SKIP_INTEGRITY_TEST = "SkipIntegrityTest";
        private const string KEY_ARE_VOTES_HIDDEN = "AreVotesHidden";
        private const string KEY_LAST_USER_LOGIN = "LastUserLogin";
        private const string KEY_VOTING_STYLE = "VotingStyle";
        private const string KEY_SUM_OR_AVG = "SumOrAvg";
        private const string KEY_LAST_CONTEST_OPENED = "LastContestOpened";
        private const string KEY_RESQUEST_FOR_INTEGRITY_TEST = "RequestIntegrityTest";
        private const string KEY_SHOW_BASELINE_VOTING = "ShowBaselineVoting";
        private const string KEY_SHOW_VOTES_TO_PUBLIC = "ShowVotesToPublic";
        private const string KEY_ONLY_ONE_PRIZE_ASSIGNMENT = "OnlyOnePrizeAssignment";
        private const string KEY_FORCE_TO_BE_A_COLLECTION_CONTEST = "ForceToBeACollectionContest";
        private const string KEY_SHOW_COHERENCE_VOTING = "ShowCoherenceVoting";

        /// <summary>
        /// Voting style is stored and compared as text, not as a number.
        /// </summary>
        public const string VOTING_STYLE_MEDITATIVE = "0";
        public const string VOTING_STYLE_SUPERFAST = "1";

        /// <summary>
        /// When loading, only the exact stored text SUM selects summing; a missing or different
        /// value means averaging.
        /// </summary>
        public const string SUM_OR_AVG_SUM = "SUM";
        public const string SUM_OR_AVG_AVG = "AVG";

        private string servicePoint;
        public string ServicePoint {
            get { return this.servicePoint; }
            set {
                this.servicePoint = value;
                OnPropertyChanged(Config.KEY_SERVICE_POINT);
            }
        }
        private long servicePointPort;
        public long ServicePointPort {
            get { return this.servicePointPort; }
            set {
                this.servicePointPort = value;
                OnPropertyChanged(Config.KEY_SERVICE_POINT_PORT);
            }
        }
        private long skipIntegrityTest;
        public long SkipIntegrityTest {
            get { return this.skipIntegrityTest; }
            set {
                this.skipIntegrityTest = value;
                OnPropertyChanged(Config.KEY_SKIP_INTEGRITY_TEST);
            }
        }
        private long areVotesHidden;
        public long AreVotesHidden {
            get { return this.areVotesHidden; }
            set {
                this.areVotesHidden = value;
                OnPropertyChanged(Config.KEY_ARE_VOTES_HIDDEN);
            }
        }
        private string lastUserLogin;
        public string LastUserLogin {
            get { return this.lastUserLogin; }
            set {
                this.lastUserLogin = value;
                OnPropertyChanged(Config.KEY_LAST_USER_LOGIN);
            }
        }
        private string votingStyle;
        public string VotingStyle {
            get { return this.votingStyle; }
            set {
                this.votingStyle = value;
                OnPropertyChanged(Config.KEY_VOTING_STYLE);
            }
        }

        /// <summary>
        /// Not saved with the other settings: saveConfiguration writes SUM or AVG only inside the
        /// branch that rebuilds the Scores view.
        /// </summary>
        private bool _scores_are_sum;
        public bool scores_are_sum {
            get { return this._scores_are_sum; }
            set {
                this._scores_are_sum = value;
                OnPropertyChanged("scores_are_sum");
            }
        }

        private int _last_contest_selected;
        public int last_contest_selected {
            get { return this._last_contest_selected; }
            set {
                this._last_contest_selected = value;
                OnPropertyChanged("last_contest_selected");
            }
        }
        private int _request_integrity_test;
        public int request_integrity_test {
            get { return this._request_integrity_test; }
            set {
                this._request_integrity_test = value;
                OnPropertyChanged("request_integrity_test");
            }
        }

        private int _show_baseline_voting;
        public int show_baseline_voting {
            get { return this._show_baseline_voting; }
            set {
                this._show_baseline_voting = value;
                OnPropertyChanged("show_baseline_voting");
            }
        }

        private int _show_votes_to_public;
        public int show_votes_to_public {
            get { return this._show_votes_to_public; }
            set {
                this._show_votes_to_public = value;
                OnPropertyChanged("show_votes_to_public");
            }
        }

        private int _only_one_prize_assignment;
        public int only_one_prize_assignment {
            get { return this._only_one_prize_assignment; }
            set {
                this._only_one_prize_assignment = value;
                OnPropertyChanged("only_one_prize_assignment");
            }
        }

        private int _force_to_be_collection_contest;
        public int force_to_be_collection_contest {
            get { return this._force_to_be_collection_contest; }
            set {
                this._force_to_be_collection_contest = value;
                OnPropertyChanged("force_to_be_collection_contest");
            }
        }

        private int _show_coherence_voting;
        public int show_coherence_voting {
            get { return this._show_coherence_voting; }
            set {
                this._show_coherence_voting = value;
                OnPropertyChanged("show_coherence_voting");
            }
        }

        public Config() {
            //try to load configuration from database.
            this.loadConfiguration();
        }

        /// <summary>
        /// Missing integer keys load as -1 and missing string keys as null, so on a fresh database
        /// the int flags are -1 and scores_are_sum is false.
        /// </summary>
        private void loadConfiguration() {
            this.ServicePoint = this.loadStringFromConfig(Config.KEY_SERVICE_POINT);
            this.ServicePointPort = this.loadIntFromConfig(Config.KEY_SERVICE_POINT_PORT);
            this.SkipIntegrityTest = this.loadIntFromConfig(Config.KEY_SKIP_INTEGRITY_TEST);
            this.AreVotesHidden = this.loadIntFromConfig(Config.KEY_ARE_VOTES_HIDDEN);
            this.LastUserLogin = this.loadStringFromConfig(Config.KEY_LAST_USER_LOGIN);
            this.VotingStyle = this.loadStringFromConfig(Config.KEY_VOTING_STYLE);
            // String == compares by value, and a null from a missing key yields false.
            this.scores_are_sum = this.loadStringFromConfig(Config.KEY_SUM_OR_AVG) == Config.SUM_OR_AVG_SUM;
            this.last_contest_selected = (int)this.loadIntFromConfig(Config.KEY_LAST_CONTEST_OPENED);
            this.request_integrity_test = (int)this.loadIntFromConfig(Config.KEY_RESQUEST_FOR_INTEGRITY_TEST);
            this.show_baseline_voting = (int)this.loadIntFromConfig(Config.KEY_SHOW_BASELINE_VOTING);
            this.show_votes_to_public = (int)this.loadIntFromConfig(Config.KEY_SHOW_VOTES_TO_PUBLIC);
            this.only_one_prize_assignment = (int)this.loadIntFromConfig(Config.KEY_ONLY_ONE_PRIZE_ASSIGNMENT);
            this.force_to_be_collection_contest = (int)this.loadIntFromConfig(Config.KEY_FORCE_TO_BE_A_COLLECTION_CONTEST);
            this.show_coherence_voting = (int)this.loadIntFromConfig(Config.KEY_SHOW_COHERENCE_VOTING);
        }
        /// <summary>
        /// Each save deletes and reinserts its key, so one row per key remains. The Scores view is
        /// dropped and recreated on every call, whether or not the mode changed.
        /// </summary>
        public void saveConfiguration(bool apply_cascade_operations_to_data) {
            this.saveStringFromConfig(Config.KEY_SERVICE_POINT, this.ServicePoint);
            this.saveIntFromConfig(Config.KEY_SERVICE_POINT_PORT, this.ServicePointPort);
            this.saveIntFromConfig(Config.KEY_SKIP_INTEGRITY_TEST, this.SkipIntegrityTest);
            this.saveIntFromConfig(Config.KEY_ARE_VOTES_HIDDEN, this.AreVotesHidden);
            this.saveStringFromConfig(Config.KEY_LAST_USER_LOGIN, this.LastUserLogin);
            this.saveStringFromConfig(Config.KEY_VOTING_STYLE, this.VotingStyle);
            this.saveIntFromConfig(Config.KEY_LAST_CONTEST_OPENED, this.last_contest_selected);
            this.saveIntFromConfig(Config.KEY_RESQUEST_FOR_INTEGRITY_TEST, this.request_integrity_test);
            this.saveIntFromConfig(Config.KEY_SHOW_BASELINE_VOTING, this.show_baseline_voting);
            this.saveIntFromConfig(Config.KEY_SHOW_VOTES_TO_PUBLIC, this.show_votes_to_public);
            this.saveIntFromConfig(Config.KEY_ONLY_ONE_PRIZE_ASSIGNMENT, this.only_one_prize_assignment);
            this.saveIntFromConfig(Config.KEY_FORCE_TO_BE_A_COLLECTION_CONTEST, this.force_to_be_collection_contest);
            this.saveIntFromConfig(Config.KEY_SHOW_COHERENCE_VOTING, this.show_coherence_voting);

            string query;
            // The view is dropped first because create view fails when the name already exists.
            query = "drop view if exists Scores";
            this.query(query);
            if (this.scores_are_sum) {
                //sum votes
                this.saveStringFromConfig(Config.KEY_SUM_OR_AVG, Config.SUM_OR_AVG_SUM);
                // Groups all Votes rows by workId, e.g. votes 6 and 8 for one work give 14 here
                // and 7 in the averaging branch.
                query = " create view Scores as " +
                        " select sectionId, workId, sum(vote) as score " +
                        " from Votes " +
                        " group by workId ";
                this.query(query);
            } else {
                //avg votes
                this.saveStringFromConfig(Config.KEY_SUM_OR_AVG, Config.SUM_OR_AVG_AVG);
                query = " create view Scores as " +
                        " select sectionId, workId, avg(vote) as score " +
                        " from Votes " +
                        " group by workId ";
                this.query(query);
            }

            // Works.Score is a stored column, so without this pass it keeps values computed under
            // the previous mode.
            if (apply_cascade_operations_to_data) {
                update_scores_of_works();
            }
        }

        /// <summary>
        /// Walks every work and copies its score from the Scores view into Works.Score. One
        /// connection serves the outer reader, the per-work lookup and the update.
        /// </summary>
        private void update_scores_of_works() {
            string query;
            query = "Select workId from Works";

            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            SQLiteDataReader reader2 = null;
            long workId = -1;
            try {
                conn = new SQLiteConnection(ControlCenter.dbConnectionString);
                conn.Open();
                reader = new SQLiteCommand(query, conn).ExecuteReader();
                while (reader.Read()) {
                    workId = (long)reader["workId"];

                    // A work with no votes has no row in Scores, so its stored score is left as it
                    // was.
                    query = string.Format("Select score from Scores where WorkId={0}", workId);

                    // The inner try lets a failure on one work be logged while the loop goes on
                    // with the next.
                    try {
                        reader2 = new SQLiteCommand(query, conn).ExecuteReader();
                        if (reader2.Read()) {
                            double scoreSum = (double)reader2["score"];
                            // The invariant culture keeps a dot as decimal separator whatever the
                            // system locale, e.g. 7.5 is written as 7.5000, which SQL reads as a
                            // number.
                            query = string.Format("Update Works set Score = {0} where workId={1}", scoreSum.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture), workId);
                            new SQLiteCommand(query, conn).ExecuteScalar();
                        }
                    } catch (Exception ex) {
                        CLog.error_log("Config.update_scores_of_works - Error: " + ex.Message);
                    } finally {
                        if (reader2 != null) {
                            reader2.Close();
                        }
                    }
                } //end while reader
            } catch (Exception ex) {
                CLog.error_log("Config.update_scores_of_works - Error: " + ex.Message);
            } finally {
                if (reader != null) {
                    reader.Close();
                }
                if (conn != null) {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays one SQL literal; null is stored as empty text, so
        /// a null string setting reads back as empty rather than null.
        /// </summary>
        private static string escapeSqlText(string text) {
            return text == null ? "" : text.Replace("'", "''");
        }

        /// <summary>
        /// Only key and stringValue are inserted, so a key saved here holds no integer written by
        /// this class.
        /// </summary>
        private void saveStringFromConfig(string key, string value) {

            string query;
            //delete
            query = "delete from Configuration where key='" + escapeSqlText(key) + "'";
            this.query(query);

            //insert
            query = "Insert into Configuration (key, stringValue) values ('" + escapeSqlText(key) + "', '" + escapeSqlText(value) + "')";
            this.query(query);
        }

        /// <summary>
        /// The long is written as plain digits, so negative values such as -1 store and load
        /// unchanged.
        /// </summary>
        private void saveIntFromConfig(string key, long value) {

            string query;
            //delete
            query = "delete from Configuration where key='" + escapeSqlText(key) + "'";
            this.query(query);

            //insert
            query = "Insert into Configuration (key, intValue) values ('" + escapeSqlText(key) + "', " + value.ToString() + ")";
            this.query(query);

        }

        /// <summary>
        /// If several rows share the key, the loop keeps the last. With none, or on any error, null
        /// is returned, or whatever was read before the error. A row without text in stringValue
        /// makes the cast throw, and that error is logged.
        /// </summary>
        private string loadStringFromConfig(string _key) {
            string query = "Select stringValue, intValue from Configuration where key=@key";
            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            string ret = null;
            try {
                conn = new SQLiteConnection(ControlCenter.dbConnectionString);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(query, conn);
                cmd.Parameters.AddWithValue("@key", _key ?? "");
                reader = cmd.ExecuteReader();
                while (reader.Read()) {
                    ret = (string)reader["stringValue"];
                }
            } catch (Exception ex) {
                CLog.error_log("Config.loadStringFromConfig - Error: " + ex.Message);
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
        /// Returns defaultValue when the key is missing or the read fails. When intValue does not
        /// hold an integer, the cast throws and the default comes back.
        /// </summary>
        private long loadIntFromConfig(string _key, long defaultValue = -1) {
            string query = "Select stringValue, intValue from Configuration where key=@key";
            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            long ret = defaultValue;
            try {
                conn = new SQLiteConnection(ControlCenter.dbConnectionString);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(query, conn);
                cmd.Parameters.AddWithValue("@key", _key ?? "");
                reader = cmd.ExecuteReader();
                while (reader.Read()) {
                    ret = (long)reader["intValue"];
                }
            } catch (Exception ex) {
                // Reset because an earlier row may already have set ret before the failure.
                ret = defaultValue;
                CLog.error_log("Config.loadIntFromConfig - Error: " + ex.Message);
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

        //generic save and load. 

        public void save_flagint(string flag_name, long status) {
            // Flag names share the Configuration table with the fixed keys above, so reusing one
            // of those names overwrites that setting.
            this.saveIntFromConfig(flag_name, status);
        }

        /// <summary>
        /// default_value comes back when the flag was never saved or cannot be read as an integer.
        /// </summary>
        public long get_flagint(string flagname, long default_value) {
            return this.loadIntFromConfig(flagname, default_value);
        }

        /// <summary>
        /// Goes through the same delete-then-insert as the fixed string settings, so a null value
        /// is stored as empty text.
        /// </summary>
        public void save_parameter(string key, string value) {
            this.saveStringFromConfig(key, value);
        }

        /// <summary>
        /// Returns null when the key was never saved or the read fails.
        /// </summary>
        public string get_parameter_saved(string key) {
            return this.loadStringFromConfig(key);
        }
    }
}
