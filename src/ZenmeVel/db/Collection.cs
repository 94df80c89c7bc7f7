/*
 * Groups the works of one author, optionally tied to a section, and exposes totals over them for
 * data binding. Sum and average are recomputed from the in-memory works on every read. The
 * coherence value is an average read from the Works and WorksInSections tables and cached until a
 * forced recalculation. updateScoresForAllWorks writes one jury member's vote to every work and
 * has each work refresh its score. It then raises notifications so bound views re-read the
 * computed totals.
 */
namespace ZenmeVel.db {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Data.SQLite;


    using ZenmeVel.control;

    public class Collection : System.ComponentModel.INotifyPropertyChanged {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name) {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        private List<Works> obras = new List<Works>();
        public List<Works> Obras {
            get { return obras; }
        }
        private long idAutor;
        public long IdAutor {
            get { return idAutor; }
            set { idAutor = value; OnPropertyChanged("IdAutor"); }
        }
        private long idSection;
        public long IdSection {
            get { return idSection; }
            set { idSection = value; OnPropertyChanged("IdSection"); }
        }
        /// <summary>
        /// -1 marks the coherence value as not yet computed; any other value, including 0.0 from a
        /// failed or empty query, is returned as is until a forced recalculation.
        /// </summary>
        private double _coherence_last_calculated_value = -1;
        /// <summary>
        /// Score and ScoreSum both return the sum; the setters of these three properties ignore the
        /// assigned value and only raise the notification.
        /// </summary>
        public double Score {
            get { return this.calculateScoreSum(); }
            set { OnPropertyChanged("Score"); }
        }
        public double ScoreAverage {
            get { return this.calculateScoreAverage(); }
            set { OnPropertyChanged("ScoreAverage"); }
        }
        public double ScoreSum {
            get { return this.calculateScoreSum(); }
            set { OnPropertyChanged("ScoreSum"); }
        }

        public double Coherence_points {
            get {
                return this.getCoherencePoints();
            }
        }

        public double coherence_last_calculated_value {
            get { return this._coherence_last_calculated_value; }
            set { this._coherence_last_calculated_value = value; }
        }

        private long _coherence_section_id;
        public long coherence_section_id {
            get { return _coherence_section_id; }
            set { this._coherence_section_id = value; }
        }

        public Collection() {
            // -1 means no section, so getCoherencePoints returns 0.0 without touching the
            // database.
            this.coherence_section_id = -1;
        }
        public Collection(long param_coherence_section_id) {
            this.coherence_section_id = param_coherence_section_id;
        }

        public void AddWork(Works obra) {
            if (this.obras == null) {
                this.obras = new List<Works>();
            }
            this.obras.Add(obra);
        }

        /// <summary>
        /// E.g. works scoring 3, 4 and 5 give 12 / 3 = 4.0; an empty list returns 0.0 instead of
        /// dividing by zero.
        /// </summary>
        public double calculateScoreAverage() {
            double score_average = 0.0;
            for (int i = 0; i < this.obras.Count; i++) {
                score_average = score_average + this.obras[i].Score;
            }
            if (this.obras.Count <= 0) {
                return 0.0;
            } else {
                return score_average / this.obras.Count;
            }
        }

        public double calculateScoreSum() {
            double this_score = 0.0;
            for (int i = 0; i < this.obras.Count; i++) {
                this_score = this_score + this.obras[i].Score;
            }
            if (this.obras.Count <= 0) {
                return 0.0;
            } else {
                return this_score;
            }
        }

        /// <summary>
        /// The result is the average stored score of this author's works listed in the coherence
        /// section, e.g. two works at 6 and 8 give 7.0.
        /// </summary>
        public double getCoherencePoints(bool force_recalculate = false) {
            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            SQLiteCommand cmd = null;
            if (this.coherence_section_id == -1) {
                //section not defined, no need to calculate
                return 0.0;
            }
            if (force_recalculate || this.coherence_last_calculated_value == -1) {
                try {
                    string sql;
                    conn = new SQLiteConnection(ControlCenter.dbConnectionString);
                    conn.Open();
                    sql = string.Format("Select avg(score) as score from Works w, WorksInSections ws where ws.sectionId = {0}  and w.idAutor = {1} and ws.workId = w.workId", this.coherence_section_id, this.IdAutor);
                    cmd = new SQLiteCommand(sql, conn);
                    reader = cmd.ExecuteReader();
                    // Resetting to 0.0 before reading means an error after this point leaves 0.0
                    // cached. If no work matches, avg yields NULL, the cast throws and 0.0 stays.
                    // An error while opening or executing leaves -1, so the next call tries again.
                    this.coherence_last_calculated_value = 0.0;
                    if (reader.Read()) {
                        this.coherence_last_calculated_value = (double)reader["score"];
                    }
                } catch (Exception ex) {
                    CLog.error_log("Sections.getCoherencePoints - Error: " + ex.Message);
                } finally {
                    if (reader != null) {
                        reader.Close();
                    }
                    if (cmd != null) {
                        cmd.Dispose();
                    }
                    if (conn != null) {
                        conn.Close();
                    }
                }
            }
            return this.coherence_last_calculated_value;
        }

        /// <summary>
        /// Averages the given member's vote over every work, e.g. votes 6 and 9 give 7.5; with no
        /// works the result is 0.
        /// </summary>
        public double averageScoreForJury(JuryMember jm) {
            double averageScore = 0.0;
            foreach (Works work in this.Obras) {
                averageScore = averageScore + work.getVote(jm.MemberId);
            }
            if (this.Obras.Count > 0) {
                averageScore = averageScore / this.Obras.Count;
            } else {
                averageScore = 0;
            }
            return averageScore;
        }

        public void updateScoresForAllWorks(JuryMember jm, double vote) {
            foreach (Works work in this.Obras) {
                work.insertOrUpdateVote(jm.MemberId, vote);
                work.updateScore();
            }
            // Assigning Score stores nothing and only raises its notification; the calls below
            // make bindings re-read the work scores updated above.
            this.Score = vote;
            OnPropertyChanged("ScoreAverage");
            OnPropertyChanged("ScoreSum");
            OnPropertyChanged("Score");
        }
    } //end clss Collection

}
