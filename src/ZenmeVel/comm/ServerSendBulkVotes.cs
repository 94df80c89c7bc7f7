/*
 * Sends one block of a section's votes to importBulkVotes. It slices the section's works, ordered
 * by id, by block number, then pairs each work with every jury member of the section's contest and
 * that member's stored vote. The list is posted as JSON under bulkData. A whole section is covered
 * by calling with block numbers from 0 upward; a block past the last work sends "[]".
 */
using System.Collections.Generic;
using System.Web;
using System.Net.Http;

using System.Runtime.Serialization.Json;
using System.Windows.Threading;

using System.Windows;
using ZenmeVel.db;
using ZenmeVel.control;
using ZenmeVel.comm.structures;

using System.Web.Script.Serialization;

namespace ZenmeVel.comm
{
    /// <summary>
    /// One member's vote; JavaScriptSerializer emits the public properties, giving
    /// {"JuryId":2,"Vote":7.5}.
    /// </summary>
    public class VoteInformationToSync {
        private long juryId;
        private double vote;

        public long JuryId { get => juryId; set => juryId = value; }
        public double Vote { get => vote; set => vote = value; }
    }
    /// <summary>
    /// One work with a vote entry per jury member, serialized as {"WorkId":5,"Votes":[...]}.
    /// </summary>
    public class WorkInformationToSinchronize
    {
        private long workId;
        private List<VoteInformationToSync> votes;

        public long WorkId { get => workId; set => workId = value; }
        public List<VoteInformationToSync> Votes { get => votes; set => votes = value; }
    }
    class ServerSendBulkVotes : ServerConnector
    {
        string m_ws = "/importBulkVotes";

        public ResponseSendBulkVotes sendBulkVotes(string session, Sections section, int blockToSync)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            ResponseSendBulkVotes res = null;

            List<Works> worksInSection;
            List<Works> bulkWorksInSection;

            JavaScriptSerializer js = new JavaScriptSerializer();
            if (session != "")
            {
                parameters.Add("session", session);
                parameters.Add("sectionId", section.SectionId.ToString());

                worksInSection = section.getWorksInSection(section.SectionId, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_ID_ASC);

                bulkWorksInSection = new List<Works>();
                // Block n covers indices n*size up to n*size+size-1, clipped to the list. With a
                // block size of 10 and 25 works, block 2 takes indices 20 to 24 and block 3 takes
                // none.
                for (int i = 0; i < ControlCenter.VOTES_SYNC_BLOCK_SIZE && (blockToSync * ControlCenter.VOTES_SYNC_BLOCK_SIZE + i) < worksInSection.Count; i++)
                {
                    bulkWorksInSection.Add(worksInSection[blockToSync * ControlCenter.VOTES_SYNC_BLOCK_SIZE + i]);
                }


                List<WorkInformationToSinchronize> worksBulkToSync = new List<WorkInformationToSinchronize>();

                ZenmeVel.db.Jury juryInContest = new ZenmeVel.db.Jury();
                // Members come from the section's contest, so each work in the block gets exactly
                // one entry per member.
                List<JuryMember> votingJury = juryInContest.getMembers(section.ContestId);

                ZenmeVel.db.Votes voteInContest = new ZenmeVel.db.Votes();
                foreach (Works work in bulkWorksInSection)
                {
                    WorkInformationToSinchronize workInfo = new WorkInformationToSinchronize();
                    workInfo.WorkId = work.WorkId;
                    workInfo.Votes = new List<VoteInformationToSync>();
                    foreach (JuryMember juryMember in votingJury)
                    {
                        VoteInformationToSync vti = new VoteInformationToSync();
                        vti.JuryId = juryMember.MemberId;
                        vti.Vote = voteInContest.getVote(juryMember.MemberId, work.WorkId);

                        workInfo.Votes.Add(vti);
                    }
                    worksBulkToSync.Add(workInfo);
                }

                // The whole block travels as a single form field, URL-encoded by
                // create_parameter_string.
                parameters.Add("bulkData", js.Serialize(worksBulkToSync));

                res = (ResponseSendBulkVotes)jsonPostQueryToServer(m_ws, parameters, typeof(ResponseSendBulkVotes));

                if (res != null) {
                    CLog.info_log("ServerSendBulkVotes.sendBulkVotes - Respuesta: " + res.status.ToString());
                } else {
                    CLog.info_log("ServerSendBulkVotes.sendBulkVotes - Respuesta: NULL");
                }
            } else {
                CLog.info_log("ServerSendBulkVotes.sendBulkVotes - No se ha sesion");
            }
            return res;
        }
    }
}
