/*
 * Links a work to a contest and section through rows of WorksInSections, which Works.get joins to
 * find each work's contest and section. insert adds one link row from the three ids, and
 * cleanSection deletes all links of a section.
 */
using System;
using System.Linq;
using System.Data.SQLite;

namespace ZenmeVel.db
{
    class WorksInSection : DBImporter
    {
        private long idSection, idContest, idWork;
        public long IdSection
        {
            get
            {
                return idSection;
            }
            set
            {
                idSection = value;
            }
        }
        public long IdContest
        {
            get
            {
                return idContest;
            }
            set
            {
                idContest = value;
            }
        }
        public long IdWork
        {
            get
            {
                return idWork;
            }
            set
            {
                idWork = value;
            }
        }
        
        public void insert()
        {
            String q = "Insert into WorksInSections (contestId, sectionId, workId)" +
                    "   values (" + IdContest.ToString() + ", " + IdSection.ToString() + ", " + IdWork.ToString() + ")";
            query(q);
        }

        /// <summary>
        /// Only the link rows are removed; the Works rows and their votes are not touched by this
        /// statement.
        /// </summary>
        public void cleanSection(long sectionId)
        {

            String q = "delete from  WorksInSections where sectionId=" + sectionId.ToString();
            query(q);
        }
    }
}
