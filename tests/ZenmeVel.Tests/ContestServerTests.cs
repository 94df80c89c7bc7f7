using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;
using ZenmeVel.comm;
using ZenmeVel.comm.structures;
using ZenmeVel.control;
using ZenmeVel.db;
using ZenmeVel.Exceptions;
using ZenmeVel.Stubs;

namespace ZenmeVel.Tests
{
    /// <summary>
    /// The jobs that talk to the contest service, against its stand-in on 127.0.0.1:80
    /// (ServerConnector speaks plain http only on port 80).
    /// </summary>
    public class ContestServerTests : TestDatabase
    {
        /// <summary>
        /// Not readonly, because PrizesGivenLocallyReplaceThoseInTheServer swaps in a fresh server
        /// and Dispose must stop whichever instance is running at the end.
        /// </summary>
        private ContestServer server = new ContestServer(AppContext.BaseDirectory);
        private readonly ControlCenter cc;
        /// <summary>
        /// Last progress report from a Synchronizer. It is written by the handler hooked up in
        /// SynchronizePrizes and read by the test after that call returns.
        /// </summary>
        private SynchronizerProcessInformation information;

        public ContestServerTests()
        {
            // Started before the ControlCenter exists, so every test finds the port already
            // listening. A test that needs a server that does not answer stops it itself.
            server.Start("http://127.0.0.1:80/");
            cc = NewControlCenter();
            cc.systemConfiguration.ServicePoint = "127.0.0.1";
            cc.systemConfiguration.ServicePointPort = 80;
        }

        public override void Dispose()
        {
            // Stopped before the base class deletes the temporary folder, so port 80 is free again
            // for the server the next test starts.
            server.Stop();
            base.Dispose();
        }

        /// <summary>
        /// The import of contest 7 as MainWindow chains it
        /// </summary>
        private void ImportOpenContest()
        {
            cc.login("jury", "secret");
            cc.getAvailableContests();
            // Selecting imports contest 7 locally, as
            // AvailableContestsAreListedAndTheChosenOneImported shows for contest 8. The later
            // downloads need that contest in the database.
            cc.selectAvailableContest(7);
            cc.downloadJuryInformation(7);
            cc.downloadPrizesInformation(7);
            cc.downloadSectionsInformation(new Contest().getSectionsOfContest(7, false));
            // After the sections are stored, this lists works that appear in a section but still
            // have no row of their own, so each of those works is downloaded once.
            foreach (long workId in new Contest().getWorksWithoutInformation(7))
            {
                cc.downloadWorkInformation(workId);
            }
            foreach (Sections s in new Contest().getSectionsOfContest(7, false))
            {
                // Votes and the cut are read section by section, only after the works exist
                // locally.
                cc.downloadVotesInSection(s.SectionId);
                cc.getSectionCuttingScore(s.SectionId);
            }
        }

        /// <summary>
        /// Synchronize.btnSyncPrizes_Click: the prizes are sent in a worker; waits for its end
        /// </summary>
        private RunWorkerCompletedEventArgs SynchronizePrizes(long sectionId)
        {
            RunWorkerCompletedEventArgs result = null;
            // The worker reports from another thread, so the test blocks on this event instead of
            // returning at once. The closure captures the completion arguments for the caller.
            ManualResetEventSlim finished = new ManualResetEventSlim();
            Synchronizer sync = new Synchronizer();
            sync.SynchronizationFinished += (s, e) => { result = e; finished.Set(); };
            sync.SynchronizationProcessInformationAvailable += (s, e) => information = e;
            sync.synchronizePrizesInSection(cc, sectionId);
            // A 30-second limit turns a worker that never finishes into a failed assertion rather
            // than a hung test run.
            Assert.True(finished.Wait(TimeSpan.FromSeconds(30)));
            // Callers inspect Error: it is null on success, otherwise it holds the exception the
            // worker ended with.
            return result;
        }

        // Job 3
        [Fact]
        public void LoginGivesASessionOnlyWithTheRightPassword()
        {
            Assert.Throws<ExceptionLoginIncorrect>(() => cc.login("jury", "wrong"));
            // A rejected login leaves Session empty rather than holding a partial or earlier
            // value.
            Assert.Equal("", cc.Session);
            Assert.NotEqual("", cc.login("jury", "secret"));

            // El mismo ControlCenter vuelve a pedir la contraseña al sincronizar: una errónea no deja la sesión anterior
            Assert.Throws<ExceptionLoginIncorrect>(() => cc.login("jury", "wrong"));
            Assert.Equal("", cc.Session);

            // The server's user record is changed directly, to check that a password containing &,
            // =, + and % is still accepted at login.
            server.State["users"][0]["password"] = "a&b=c+d%e";
            Assert.NotEqual("", cc.login("jury", "a&b=c+d%e"));
        }

        // Jobs 4 and 5
        [Fact]
        public void AvailableContestsAreListedAndTheChosenOneImported()
        {
            cc.login("jury", "secret");
            cc.getAvailableContests();
            Assert.Equal(new[] { "Open Photo 2026", "Collections 2026" }, new Contest().getContestsAvailableInServer().Select(c => c.Name));
            // Listing only fills the available-contest table. No contest counts as imported until
            // one is selected.
            Assert.Empty(new Contest().getContests());

            cc.selectAvailableContest(8);

            Assert.Equal(8, cc.ContestId);
            Assert.True(cc.isContestToVoteByCollections());
            Assert.Equal("Collections 2026", Assert.Single(new Contest().getContests()).Name);
            Sections section = Assert.Single(new Contest().getSectionsOfContest(8, false));
            Assert.Equal("Travel collections", section.SectionName);
            // The section keeps the voting scheme the server gives it, here 0-5 rather than the
            // 1-10 the local helpers use.
            Assert.Equal("0-5", section.get_voting_scheme(section.SectionId));
        }

        // Job 6
        [Fact]
        public void ImportStoresJuryPrizesWorksAuthorsVotesAndCut()
        {
            ImportOpenContest();

            Assert.Equal(new long[] { 1, 2, 3 }, new Jury().getMembers(7).Select(j => j.MemberId));
            Assert.Equal(new[] { "Gold medal", "Honourable mention", "Best author" }, new Prize().getPrizes(7).Select(p => p.Name));
            Assert.Empty(new Contest().getWorksWithoutInformation(7));

            Sections nature = new Contest().getSectionsOfContest(7, false)[0];
            var works = nature.getWorksInSection(10, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_ID_ASC);
            Assert.Equal(new long[] { 100, 101, 102 }, works.Select(w => w.WorkId));
            Assert.Equal("Spain", works[0].Author.Country);
            Assert.Contains("/works/1.jpg", works[0].Url);

            // Score is the mean of a work's votes: a sum of 21 over the three jury members gives
            // 7. A work with no votes reports -1 as its Score and 0 as its sum.
            Assert.Equal(7, works[0].Score);
            Assert.Equal(21, works[0].getScore_SumOfVotes());
            Assert.Equal(-1, works[2].Score);
            Assert.Equal(0, works[2].getScore_SumOfVotes());
            Assert.Equal(7.5, nature.CutValue);
            Assert.Equal(4, new Contest().countImagesToDownload(7));
        }

        // Job 14: the section's votes are cleaned in the server and the cut is sent
        [Fact]
        public void SynchronizationCleansServerVotesAndSendsTheCut()
        {
            ImportOpenContest();
            ServerGetVotesInSections votesInServer = new ServerGetVotesInSections { serverName = "127.0.0.1", serverPort = 80 };
            // After the import, the server holds four votes for section 10; the cleaning below
            // must remove them all.
            Assert.Equal(4, votesInServer.getVotesInSections(cc.Session, 10).votes.Length);

            cc.cleanSectionVotesInServer(10);
            Assert.Empty(votesInServer.getVotesInSections(cc.Session, 10).votes);

            Sections section = new Sections();
            section.getSection(10);
            section.CutValue = 8.5;
            // Round trip: the cut is sent, set to 0 locally, then downloaded again. Reading 8.5
            // back shows the value came from the server and not from the local row.
            section.synchronizeCuttingScore(cc.Session, cc.getServicePoint(), cc.getServicePointPort());
            section.CutValue = 0;
            section.updateCutValue();
            cc.getSectionCuttingScore(10);
            section.getSection(10);
            Assert.Equal(8.5, section.CutValue);

            Assert.Equal(1, new Synchronizer().countSynchronizationBlocks(10));
            Assert.Equal(0, new Synchronizer().countSynchronizationBlocks(12));

            // Un voto con decimales se envía con punto aunque el equipo use la coma decimal
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under es-ES, 7.5 is written as 7,5 locally, yet the server must read back 7.5. The
            // previous culture is restored before asserting.
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            new Votes { ContestId = 7, SectionId = 10, WorkId = 101, JuryMemberId = 1, Vote = 7.5 }.synchronize(cc.Session, "127.0.0.1", 80);
            CultureInfo.CurrentCulture = culture;
            // This is the only vote left on the server, because section 10 was cleaned above.
            Assert.Equal(7.5, Assert.Single(votesInServer.getVotesInSections(cc.Session, 10).votes).vote);
        }

        // Job 15
        [Fact]
        public void PrizesGivenLocallyReplaceThoseInTheServer()
        {
            ImportOpenContest();
            // Prize 1 on work 100 is the only local award, so the upload should leave exactly one
            // entry on the server.
            new Works { WorkId = 100 }.assignPrize(new Prize(1));

            Assert.Null(SynchronizePrizes(10).Error);
            // The progress report counts the prizes that were sent.
            Assert.Equal(1, information.howManyPrizes);
            JsonNode assigned = Assert.Single(server.State["assignedPrizes"].AsArray());
            Assert.Equal(100, (long)assigned["workId"]);
            Assert.Equal(1, (long)assigned["prizeId"]);
            Assert.Equal(7, (long)assigned["contestId"]);

            // Un servidor reiniciado ya no conoce la sesión y rechaza el borrado de los premios: es un error
            server.Stop();
            // The new instance starts without the session created by the earlier login, so the
            // upload that follows is refused.
            server = new ContestServer(AppContext.BaseDirectory);
            server.Start("http://127.0.0.1:80/");
            new Works { WorkId = 100 }.assignPrize(null);
            Assert.IsType<ExceptionErrorSynchronizingPrizes>(SynchronizePrizes(10).Error);
        }

        /// <summary>
        /// Without a login the session is empty and the contest list is refused. A made-up token
        /// gets STATUS_KO with no sections, and the cut upload throws instead.
        /// </summary>
        [Fact]
        public void CallsWithoutAValidSessionAreRefused()
        {
            Assert.Throws<ExceptionInvalidSession>(() => cc.getAvailableContests());

            ResponseContestSections sections = new ServerGetContestSections { serverName = "127.0.0.1", serverPort = 80 }.getContestSections("forged", 7);
            Assert.Equal(ResponseStatus.STATUS_KO, sections.status);
            Assert.Null(sections.sections);

            Sections section = new Sections { SectionId = 10, CutValue = 8 };
            Assert.Throws<ExceptionInvalidCuttingValue>(() => section.synchronizeCuttingScore("forged", "127.0.0.1", 80));
        }

        [Fact]
        public void AServerThatDoesNotAnswerIsReported()
        {
            cc.login("jury", "secret");
            // The login happens first, so the failures below come from the missing answer and not
            // from a missing session.
            server.Stop();

            Assert.Throws<ExceptionUnableToConnect>(() => cc.downloadWorkInformation(100));

            // Sin premios locales que enviar, el borrado de los del servidor es lo único que se hace: sin respuesta, es un error
            Assert.IsType<ExceptionUnableToConnect>(SynchronizePrizes(10).Error);
            // Login reports the silent server as ExceptionInternetAccess, while the other calls
            // use ExceptionUnableToConnect.
            Assert.Throws<ExceptionInternetAccess>(() => cc.login("jury", "secret"));

            ServerLogin login = new ServerLogin { serverName = "127.0.0.1", serverPort = 80 };
            // The lower-level ServerLogin does not throw: it returns null and records the failure
            // in networkStatus.
            Assert.Null(login.login("jury", "secret"));
            Assert.Equal(NetworkStatus.ERROR_CONTACTING_SERVER, login.networkStatus);
        }
    }
}
