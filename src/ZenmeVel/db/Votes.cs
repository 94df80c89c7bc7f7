/*
 * Stores and reads jury votes in the local SQLite Votes table and pushes them to a remote server.
 * Each write through insertOrUpdate clears isSynchronized, so listVotesNotSynchronized later
 * returns that row as a Votes object. Calling synchronize on that object sends it and then marks
 * its row according to the server's status. Work scores are copied from Scores into Works, either
 * per work after each vote or per section in bulk. Methods that bind parameters open and close
 * their own connection, while the others build SQL text and hand it to query.
 */
using ZenmeVel.comm;
using ZenmeVel.comm.structures;
using ZenmeVel.control;
using ZenmeVel.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Globalization;

namespace ZenmeVel.db
{
    /// <summary>
    /// informations from Votes worksheet
    /// </summary>
    class Votes : DBImporter, INotifyPropertyChanged
    {
        // members
        private Int64 voteId;
        /// <summary>
        /// Row fields mirror the Votes table columns; voteId is filled from the id column when rows
        /// are loaded.
        /// </summary>
        private Int64 contestId;
        private Int64 sectionId;
        private Int64 workId;
        private Int64 juryMemberId;
        private Double vote;
        private Boolean isSynchronized;


        // properties
        public Int64 VoteId
        {
            get{return voteId;}
            // Each setter stores the value and then raises a change notification with the
            // property's name, so the string must match the property name for bound views to
            // refresh.
            set{voteId=value;OnPropertyChanged("VoteId");}
        }
        public Int64 ContestId
        {
            get{return contestId;}
            set{contestId=value;OnPropertyChanged("ContestId");}
        }
        public Int64 SectionId
        {
            get{return sectionId;}
            set{sectionId=value;OnPropertyChanged("SectionId");}
        }
        public Int64 WorkId
        {
            get{return workId;}
            set{workId=value;OnPropertyChanged("WorkId");}
        }
        public Int64 JuryMemberId
        {
            get{return juryMemberId;}
            set{juryMemberId=value;OnPropertyChanged("JuryMemberId");}
        }
        public Double Vote
        {
            get{return vote;}
            set{vote=value;OnPropertyChanged("Vote");}
        }
        public Boolean IsSynchronized
        {
            get{return isSynchronized;}
            set{isSynchronized=value;OnPropertyChanged("IsSynchronized");}
        }


        /// <summary>
        /// Verifica se um vote já foi inserido no banco de dados.
        /// </summary>
        private Boolean isVoted(Int64 _workId, Int64 _juryMemberId)
        {
            // Stays false unless the count query finds at least one row for this work and jury
            // member pair; section and contest are not part of the match.
            Boolean result = false;

            String myQuery = "select count(*) from Votes where WorkId= @workId and juryMemberId=@juryMemberId";

            SQLiteConnection connection = null;
            try
            {
                connection = new SQLiteConnection(ControlCenter.dbConnectionString);
                connection.Open();

                SQLiteCommand command = new SQLiteCommand(myQuery, connection);
                command.Parameters.AddWithValue("@workId", _workId);
                command.Parameters.AddWithValue("@juryMemberId", _juryMemberId);
                // SQLite returns count(*) as a 64-bit integer, so the boxed result is unboxed as
                // Int64; a count of 1 or more means the pair already has a vote.
                if ((Int64)command.ExecuteScalar() > 0L)
                {
                    result = true;
                }
            }
            finally
            {
                // The connection is closed even when opening or the query throws, and the
                // exception then propagates to the caller.
                if (connection!=null)
                    connection.Close();
            }


            return result;
        }


        /// <summary>
        /// adiciona ou atualiza um vote na tabela
        /// </summary>
        public void insertOrUpdate(Int64 _contestId, Int64 _sectionId, Int64 _workId, Int64 _juryMemberId, Double _vote, bool updateWorkScoreOneByOne)
        {
            String myQuery;

            // A pair is looked up by work and jury member only, so a second call for the same pair
            // updates vote and keeps the contestId and sectionId from the first insert.
            if (isVoted(_workId, _juryMemberId)==false)
            {
                // Vote is formatted with the invariant culture so 7.5 is written as 7.5 rather
                // than 7,5, which would split into two values in the SQL text; the new row starts
                // with isSynchronized 0.
                myQuery = "Insert into Votes(contestId, sectionId, workId, juryMemberId, vote, isSynchronized) values(" + _contestId.ToString() + ", " + _sectionId.ToString() + ", " + _workId.ToString() + ", " + _juryMemberId.ToString() + ", " + _vote.ToString(CultureInfo.InvariantCulture) + ", 0)";
            }
            else
            {
                // Resetting isSynchronized to 0 makes the changed vote reappear in
                // listVotesNotSynchronized so it is sent again.
                myQuery = "Update votes set vote=" + _vote.ToString(CultureInfo.InvariantCulture) + ", isSynchronized=0 where workId=" + _workId.ToString() + " and juryMemberId=" + _juryMemberId.ToString();
            }
            query(myQuery);

            // Callers that record many votes can pass false and refresh scores once per section
            // with updateScoreInWorksForSection instead.
            if (updateWorkScoreOneByOne)
            {
                updateScoreInWorks(_workId);
            }

        }

        private void updateScoreInWorks(Int64 _workId)
        {
                // The correlated subquery takes the work's score from Scores; if Scores has no row
                // for the work, score becomes null.
                String myQuery = "update works set score = (select score from Scores where workId=Works.workId) where workId=" + _workId.ToString();
                CLog.info_log("Votes.updateScoreInWorks: " + myQuery);
                query(myQuery);
        }

        /// <summary>
        /// Atualiza a coluna de pontuações da tabela de trabalhos após as canctüncias recebidas do servor
        /// </summary>
        public void updateScoreInWorksForSection(Int64 _sectionId)
        {
            String myQuery =  " update works " +
                              " set score = (select score from Scores Where WorkId=Works.WorkId) " +
                              " where workId in (select workId from WorksInSections where sectionId=" + _sectionId.ToString() + ")";
            CLog.info_log("Votes.updateScoreInWorksForSection: " + myQuery);
            // Refreshes every work linked to the section through WorksInSections in one statement.
            query(myQuery);


            // quando nao cheguaram votos para um certo trabalho colocar em -1 para nao aparecer na tela
            myQuery = "Update Works set score = -1 where score is null";
            CLog.info_log("Votes.updateScoreInWorksForSection: " + myQuery);
            query(myQuery);
        }

        /// <summary>
        /// retorna o voto de determinado jurado para determinado work
        /// </summary>
        public Double getVote(Int64 _juryMemberId, Int64 _workId)
        {
            String myQuery = "select vote from Votes where WorkId= @workId and juryMemberId=@juryMemberId";
            SQLiteConnection connection = null;
            Double returnValue;

            try
            {
                object result;

                connection = new SQLiteConnection(ControlCenter.dbConnectionString);
                connection.Open();

                SQLiteCommand command = new SQLiteCommand(myQuery, connection);
                command.Parameters.AddWithValue("@workId", _workId);
                command.Parameters.AddWithValue("@juryMemberId", _juryMemberId);
                result = command.ExecuteScalar();
                // ExecuteScalar yields null when no row matches, so a missing vote is reported as
                // -1; a stored vote is unboxed as Double.
                if (result != null)
                    returnValue = ((Double)result);
                else
                    returnValue = -1;

            }
            finally
            {
                if (connection!=null)
                    connection.Close();
            }
            

            return returnValue;
        }

        /// <summary>
        /// remove o voto de determinado worksheet da tabela do votos
        /// </summary>
        public void removeVote(Int64 _juryMemberId, Int64 _workId)
        {
            String myQuery = "delete from Votes where WorkId= @workId and juryMemberId=@juryMemberId";
            SQLiteConnection connection = null;

            try
            {
                connection = new SQLiteConnection(ControlCenter.dbConnectionString);
                connection.Open();

                CLog.info_log("Votes.removeVote: " + myQuery);
                SQLiteCommand command = new SQLiteCommand(myQuery, connection);
                command.Parameters.AddWithValue("@workId", _workId);
                command.Parameters.AddWithValue("@juryMemberId", _juryMemberId);
                // No score refresh follows the delete, so Works.score keeps its old value until
                // updateScoreInWorksForSection runs for the section.
                command.ExecuteReader();

            }
            finally
            {
                if (connection!=null)
                    connection.Close();
            }

        } 

        /// <summary>
        /// markAllVotesAsNotSynchronized
        /// </summary>
        public void markAllVotesAsNotSynchronized(Int64 _sectionId)
        {
            // Resets every vote of the section, so the next listVotesNotSynchronized call for it
            // returns all of them and they can all be resent.
            String myQuery = "Update votes set isSynchronized=0 where sectionId=" + _sectionId.ToString();
            CLog.info_log("Votes.markAllVotesAsNotSynchronized: " + myQuery);

            query(myQuery);
        }


        /// <summary>
        /// retorna uma lista com os votos que ainda não foram sincronizados
        /// </summary>
        public List<Votes> listVotesNotSynchronized(Int64 _sectionId)
        {
            List<Votes> votes = new List<Votes>();


            // The condition not isSynchronized keeps rows whose flag is 0, and the id column feeds
            // VoteId.
            String myQuery = "Select id, contestId, sectionId, workId, juryMemberId, vote, isSynchronized from Votes where sectionId=@sectionId and not isSynchronized";
            SQLiteConnection connection = null;
            SQLiteDataReader dr = null;

            Votes vote = null;


            try
            {
                connection = new SQLiteConnection(ControlCenter.dbConnectionString);
                connection.Open();

                SQLiteCommand command = new SQLiteCommand(myQuery, connection);
                command.Parameters.AddWithValue("@sectionId", _sectionId);
                dr = command.ExecuteReader();
                while (dr.Read())
                {
                    //críar um voto e preencher com todos os campos
                    vote = new Votes();
                    // Each cast expects the provider to return the matching type: Int64 for the id
                    // columns, Double for vote and Boolean for isSynchronized; a different stored
                    // type makes the cast throw.
                    vote.VoteId = (Int64)dr["id"];
                    vote.ContestId = (Int64)dr["contestId"];
                    vote.SectionId = (Int64)dr["sectionId"];
                    vote.WorkId = (Int64)dr["workId"];
                    vote.JuryMemberId = (Int64)dr["juryMemberId"];
                    vote.Vote = (Double)dr["vote"];
                    vote.IsSynchronized = (Boolean)dr["isSynchronized"];

                    votes.Add(vote);

                }
            }
            finally
            {
                // The reader is closed before its connection, on normal exit and on exceptions
                // alike.
                if (dr!=null)
                    dr.Close();
                if (connection!=null)
                    connection.Close();
            }

            return votes;
        }

        public ResponseSendVotes synchronize(String session, String servicePoint, Int32 servicePort)
        {
            ResponseSendVotes returnValue = null;
            
            // An empty session string throws ExceptionInvalidSession before any network call is
            // made.
            if (session != "")
            {
                // The vote is sent with this instance as payload, so its fields must already be
                // loaded, for example by listVotesNotSynchronized.
                returnValue = new ServerSendVotes { serverName = servicePoint, serverPort = servicePort }.sendVote(session, this);

                if (returnValue!=null)
                {
                    // Any status other than STATUS_OK leaves the row flagged as not synchronized,
                    // but the response is still returned so the caller can inspect the status.
                    if (returnValue.status != ResponseStatus.STATUS_OK)
                    {
                        CLog.info_log("Votes.synchronize - Status : " + returnValue.status.ToString());

                        markAsSynchronized(false);
                    }
                    else
                    {
                        //palpite de que deve dar certo
                        markAsSynchronized(true);
                        
                    }
                }
            }
            else
            {
                throw new ExceptionInvalidSession();
            }

            // A null response from sendVote is reported as ExceptionUnableToConnect, and in that
            // case no synchronization flag is changed.
            if (returnValue==null)
                throw new ExceptionUnableToConnect();

            return returnValue;
        }

        public void markAsSynchronized(Boolean synchronized)
        {
            // The row is found by this instance's WorkId and JuryMemberId, not by VoteId, so every
            // Votes row for that pair is updated; true is written as 1 and false as 0.
            String myQuery = "update Votes set isSynchronized=" + (synchronized==true?1:0).ToString() + " where WorkId= " + WorkId.ToString() + " and juryMemberId=" + JuryMemberId.ToString();

            query(myQuery);
        }

    }
}
