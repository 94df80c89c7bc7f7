/*
 * Tests the stored settings. A saved ControlConfiguration is read back by a new instance, and its
 * sum or average switch rewrites work scores. The control center's cleanAll empties contests,
 * sections, works, jury and votes but keeps Config values. The per-contest reviewed flag starts at
 * 0.
 */
using Xunit;
using ZenmeVel.control;
using ZenmeVel.db;

namespace ZenmeVel.Tests
{
    public class ConfigurationTests : TestDatabase
    {
        // Job 2: la configuración se guarda y se lee; pasar de media a suma reescribe las puntuaciones
        [Fact]
        public void SavedConfigurationIsLoadedAndSumSwitchRewritesScores()
        {
            ImportContest(CONTEST, "Open");
            AddSection(CONTEST, 10, (100, 500));
            Works work = GetWork(100);
            work.insertOrUpdateVote(1, 6);
            work.insertOrUpdateVote(2, 8);
            // Two votes, 6 and 8, average to 7.
            Assert.Equal(7, GetWork(100).Score);

            ControlConfiguration cfg = new ControlConfiguration();
            cfg.ServicePoint = "127.0.0.1";
            cfg.ServicePointPort = 80;
            cfg.HideVotes = true;
            cfg.scores_are_sum = true;
            cfg.save(true);

            // A fresh instance reads back what save wrote.
            ControlConfiguration loaded = new ControlConfiguration();
            Assert.Equal("127.0.0.1", loaded.ServicePoint);
            Assert.Equal(80, loaded.ServicePointPort);
            Assert.True(loaded.areVotesHidden());
            Assert.True(loaded.scores_are_sum);
            // With sum switched on, save(true) rewrites the score to 6 + 8 = 14; switching back
            // gives 7 again.
            Assert.Equal(14, GetWork(100).Score);

            loaded.scores_are_sum = false;
            loaded.save(true);
            Assert.Equal(7, GetWork(100).Score);
        }

        [Fact]
        public void CleanAllEmptiesTheContestsButKeepsTheConfiguration()
        {
            ImportContest(CONTEST, "Open");
            Sections section = AddSection(CONTEST, 10, (100, 500));
            AddJuryMember(CONTEST, 1);
            GetWork(100).insertOrUpdateVote(1, 6);
            Config c = new Config();
            c.LastUserLogin = "jury1";
            c.saveConfiguration(false);

            NewControlCenter().cleanAll();

            Assert.Empty(new Contest().getContests());
            Assert.Empty(new Contest().getSectionsOfContest(CONTEST, false));
            Assert.Empty(section.getWorksInSection(10, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_ID_ASC));
            Assert.Empty(new Jury().getMembers(CONTEST));
            // -1 is what getVote returns once the vote is gone.
            Assert.Equal(-1, new Votes().getVote(1, 100));
            // The login saved through Config survives the clean.
            Assert.Equal("jury1", new Config().LastUserLogin);
        }

        // Job 9: la primera vez se revisa el concurso; después se va directo a la votación
        [Fact]
        public void ReviewedFlagDefaultsToNotReviewed()
        {
            Config c = new Config();
            string flag = string.Format(Constants.FLAG_IS_REVIEWED, CONTEST);
            // An unset flag returns the default passed in, here 0.
            Assert.Equal(0, c.get_flagint(flag, 0));
            c.save_flagint(flag, 1);
            // The formatted key equals "FLG_REVIEWED_" plus the contest id, so a fresh Config
            // reads the saved value back.
            Assert.Equal(1, new Config().get_flagint("FLG_REVIEWED_" + CONTEST, 0));
        }
    }
}
