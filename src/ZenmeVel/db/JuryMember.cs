/*
 * Represents a jury member of a contest and reads that member's votes from the SQLite store.
 * insertOrUpdate registers the member in JuryMembers when no row with the same name, email and
 * contest exists. CalculateVoteDistributionSerie counts, score by score, how many of the member's
 * votes in a section equal each score. Every query opens its own connection from
 * ControlCenter.dbConnectionString and closes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

namespace ZenmeVel.db
{
    public class JuryMember : DBImporter
    {
        private long memberId;
        private long contestId;
        private String name;
        private String email;

        public long MemberId
        {
            get
            {
                return memberId;
            }
            set
            {
                memberId = value;
                OnPropertyChanged("MemberId");
            }
        }
        public long ContestId
        {
            get
            {
                return contestId;
            }
            set
            {
                contestId = value;
                OnPropertyChanged("ContestId");
            }
        }
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public String Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                OnPropertyChanged("Email");
            }
        }
        /// <summary>
        /// Only ever inserts: if a row with the same name, email and contest is found, nothing is
        /// changed, including its memberId; MemberId plays no part in the match and is taken from
        /// the caller when inserting.
        /// </summary>
        public void insertOrUpdate()
        {
            SQLiteConnection connection = null;
            bool found = false;
            String selectionQuery = "";
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();

                selectionQuery = "Select memberId from JuryMembers where name=@Name"
                + " and email=@Email and contestId=" + ContestId.ToString();
                SQLiteCommand selectionCommand = new SQLiteCommand(selectionQuery, connection);
                // A null name or email is bound as an empty string, both when searching and when
                // inserting, so a member with a null email matches a stored empty one.
                selectionCommand.Parameters.AddWithValue("@Name", Name ?? "");
                selectionCommand.Parameters.AddWithValue("@Email", Email ?? "");
                // Read() alone tells whether any matching row exists; the row's value is not used.
                found = selectionCommand.ExecuteReader().Read();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            
            if (!found)
            {            
                selectionQuery = "Insert into JuryMembers (contestId, memberId, name, email)" +
                                    "   values (" + ContestId.ToString() 
                                    + ", " + MemberId.ToString() + ", @Name, @Email)"
                                    ;
                // The lookup connection is already closed here, so the insert runs on a connection
                // of its own that the using block disposes.
                using (SQLiteConnection insertConnection = new SQLiteConnection(control.ControlCenter.dbConnectionString))
                {
                    insertConnection.Open();
                    SQLiteCommand insertCommand = new SQLiteCommand(selectionQuery, insertConnection);
                    insertCommand.Parameters.AddWithValue("@Name", Name ?? "");
                    insertCommand.Parameters.AddWithValue("@Email", Email ?? "");
                    insertCommand.ExecuteNonQuery();
                }
            }

        }
        /// <summary>
        /// Counts this member's vote rows in the section whose vote equals score exactly; SQLite
        /// returns count(*) as a long, and a null result leaves 0.
        /// </summary>
        private long howManyVotesIHaveSubmittedWithScoreInSection(int score, long _sectionId)
        {
            long cuantos = 0;

            SQLiteConnection connection = null;
            try
            {
                connection = new SQLiteConnection(control.ControlCenter.dbConnectionString);
                connection.Open();

                String selectionQuery =
                    "select count(*) from Votes where juryMemberId = " + MemberId.ToString()
                                            + " and sectionId = " + _sectionId.ToString()
                                            + " and vote = " + score.ToString();
                SQLiteCommand command = new SQLiteCommand(selectionQuery, connection);

                Object o = command.ExecuteScalar();
                if (o != null)
                {
                    cuantos = (long)o;
                }
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return cuantos;
        }

        /// <summary>
        /// Returns one count per integer score from voto_minimo_emitible to voto_maximo_emitible
        /// inclusive, with index 0 for the minimum; for example, a range of 1..5 with votes 3, 3
        /// and 5 gives [0, 0, 2, 0, 1]. A minimum above the maximum yields an empty list, and a
        /// vote that is not a whole number falls into no slot. Each score runs its own query.
        /// </summary>
        public List<int> CalculateVoteDistributionSerie(long _sectionId, int voto_minimo_emitible, int voto_maximo_emitible)
        {
            List<int> sv = new List<int>();

            for (int score = voto_minimo_emitible; score <= voto_maximo_emitible; score++)
            {
                sv.Add((int)howManyVotesIHaveSubmittedWithScoreInSection(score, _sectionId));
            }
            return sv;
        }
    }
    
}
