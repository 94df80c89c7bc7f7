/*
 * Checks the local contest tables without any server. DBImporter first stores a contest as
 * available, and transferAvailableToImportedContest copies it into the imported contests that
 * getContests reads. Sections and works are added through the TestDatabase helpers.
 */
using System.Linq;
using Xunit;
using ZenmeVel.db;

namespace ZenmeVel.Tests
{
    public class ContestTests : TestDatabase
    {
        // Job 1: la ventana de entrada muestra los concursos importados y el último usuario
        [Fact]
        public void LoginWindowShowsImportedContestsAndLastUser()
        {
            // Contest 8 is only inserted as available, so getContests must skip it and return just
            // the transferred contest.
            new DBImporter().insertAvailableContest(8, 1, "Only in server", false, false, "", "", "", "1-10");
            ImportContest(CONTEST, "Open 2026", true);

            Config c = new Config();
            c.LastUserLogin = "jury1";
            // Saving, then reading back through a new Config, shows that the last user is
            // persisted.
            c.saveConfiguration(false);

            Contest imported = Assert.Single(new Contest().getContests());
            Assert.Equal(CONTEST, imported.IdConcurso);
            Assert.Equal("Open 2026", imported.Name);
            Assert.True(imported.VotingCollections);
            Assert.Equal("jury1", new Config().LastUserLogin);
        }

        [Fact]
        public void ImportingAgainReplacesTheOlderCopy()
        {
            ImportContest(CONTEST, "Old name");
            DBImporter dbi = new DBImporter();
            // Clearing the available table first leaves exactly one available row after the new
            // insert, as the last assertion confirms.
            dbi.cleanAvailableInformation();
            dbi.insertAvailableContest(CONTEST, 1, "New name", false, false, "", "", "", "1-10");
            dbi.transferAvailableToImportedContest(CONTEST, false);

            Assert.Equal("New name", Assert.Single(new Contest().getContests()).Name);
            Assert.Single(new Contest().getContestsAvailableInServer());
        }

        [Fact]
        public void SectionsOfContestCountTheirWorksAndCanSkipEmptyOnes()
        {
            ImportContest(CONTEST, "Open");
            AddSection(CONTEST, 10, (100, 500), (101, 501));
            AddSection(CONTEST, 11);

            var all = new Contest().getSectionsOfContest(CONTEST, false);
            Assert.Equal(new long[] { 10, 11 }, all.Select(s => s.SectionId));
            Assert.Equal(new long[] { 2, 0 }, all.Select(s => s.WorksInSection));
            // With true, section 11, which has no works, is left out.
            Assert.Equal(new long[] { 10 }, new Contest().getSectionsOfContest(CONTEST, true).Select(s => s.SectionId));
        }

        [Fact]
        public void WorksWithoutInformationAreThoseOnlyListedInTheirSection()
        {
            ImportContest(CONTEST, "Open");
            AddSection(CONTEST, 10, (100, 500));
            // Work 101 is listed in section 10 but gets no Works row, unlike 100, which AddSection
            // stores in full.
            new WorksInSection { IdContest = CONTEST, IdSection = 10, IdWork = 101 }.insert();

            Assert.Equal(new long[] { 101 }, new Contest().getWorksWithoutInformation(CONTEST));
        }
    }
}
