/*
 * Jury reads and deletes the JuryMembers rows of a single contest, building one JuryMember per row
 * in memberId order.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using ZenmeVel.control;

namespace ZenmeVel.db
{
    /// <summary>
    /// Jurado de un concurso: el conjunto de sus miembros (tabla JuryMembers)
    /// </summary>
    public class Jury : DBImporter
    {
        public List<JuryMember> getMembers(long contestId)
        {
            List<JuryMember> members = new List<JuryMember>();
            String sql = "Select contestId, memberId, name, email from JuryMembers where contestId=" + contestId.ToString() + " order by memberId";

            using (SQLiteConnection cn = new SQLiteConnection(ControlCenter.dbConnectionString))
            {
                cn.Open();
                SQLiteDataReader reader = new SQLiteCommand(sql, cn).ExecuteReader();
                while (reader.Read())
                {
                    JuryMember jm = new JuryMember();
                    // Each column is cast directly, so every row must hold non-null values of
                    // these types.
                    jm.ContestId = (Int64)reader["contestId"];
                    jm.MemberId = (Int64)reader["memberId"];
                    jm.Name = (String)reader["name"];
                    jm.Email = (String)reader["email"];
                    members.Add(jm);
                }
                reader.Close();
            }
            return members;
        }

        public void clean(long contestId)
        {
            // Removes every member of the given contest and leaves other contests untouched.
            query("delete from JuryMembers where contestId=" + contestId.ToString());
        }
    }
}
