/*
 * Tests voting on one section of three works (100, 101, 102) with two jury members, rebuilt by the
 * constructor for each test. Vote stores both members' votes for a work through
 * insertOrUpdateVote. The tests then read back scores, cuts, filters and orderings from Sections
 * and Works, whose answers follow from these stored votes.
 */
using System.Linq;
using Xunit;
using ZenmeVel.db;

namespace ZenmeVel.Tests
{
    public class VotingTests : TestDatabase
    {
        private Sections section;

        public VotingTests()
        {
            ImportContest(CONTEST, "Open");
            section = AddSection(CONTEST, 10, (100, 500), (101, 501), (102, 502));
            AddJuryMember(CONTEST, 1);
            AddJuryMember(CONTEST, 2);
        }

        private static void Vote(long workId, double vote1, double vote2)
        {
            Works w = GetWork(workId);
            // Jury ids 1 and 2 match the two members added in the constructor.
            w.insertOrUpdateVote(1, vote1);
            w.insertOrUpdateVote(2, vote2);
        }

        // Job 10: el corte se elige entre los grupos de puntuaciones y selecciona las obras que lo alcanzan
        [Fact]
        public void CutSelectsTheWorksWithScoreEqualOrHigher()
        {
            Vote(100, 9, 9);
            Vote(101, 7, 7);
            Vote(102, 6, 8);

            // Each group is a distinct score and the number of works that reach it. Work 100
            // scores 9, while 101 (7, 7) and 102 (6, 8) both average 7. So group 9 holds 1 work
            // and group 7 holds all 3.
            var groups = section.listGroupsOfScores();
            Assert.Equal(new double[] { 9, 7 }, groups.Select(g => g.Score));
            Assert.Equal(new long[] { 1, 3 }, groups.Select(g => g.HowManyWorks));
            // Ten slots for votes 1 to 10, where slot i counts votes equal to i + 1. The six votes
            // 9, 9, 7, 7, 6, 8 put 1 at slot 5, 2 at slot 6, 1 at slot 7 and 2 at slot 8.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 2, 1, 2, 0 }, section.calculateVoteDistribution(10, 1, 10));

            section.CutValue = groups[0].Score;
            // The cut is saved first and only then applied, so the selection uses 9. Only work 100
            // reaches that score.
            section.updateCutValue();
            section.applyCutScoreToWorks();

            Assert.Equal(9, new Contest().getSectionsOfContest(CONTEST, false)[0].CutValue);
            Assert.Equal(new long[] { 100 },
                section.getWorksInSection(10, Works_Filter.FILTER_SELECTED_WORKS, Works_Sort.SORT_ID_ASC).Select(w => w.WorkId));
        }

        // Job 11: votar, corregir y borrar un voto; dar y quitar un premio
        [Fact]
        public void VotesAreStoredCorrectedAndRemoved()
        {
            Works work = GetWork(100);
            work.insertOrUpdateVote(1, 8);
            // A second vote by the same member replaces the first instead of adding one: one vote
            // is submitted, valued 6.
            work.insertOrUpdateVote(1, 6);

            Assert.Equal(6, work.getVote(1));
            Assert.Equal(1, work.countVotesSubmitted());
            Assert.Equal(6, GetWork(100).Score);
            // With only one of the two members voted, the summary reads NOT SET. Once both have
            // voted it lists them as 6-9.
            Assert.Equal("NOT SET", work.toStringVotes(2, true));

            work.insertOrUpdateVote(2, 9);
            Assert.Equal("6-9", work.toStringVotes(2, true));
            // The corrected vote kept id 1, so member 2's vote gets id 2. Both are still
            // unsynchronized.
            Assert.Equal(new long[] { 1, 2 }, new Votes().listVotesNotSynchronized(10).Select(v => v.VoteId));
            // Score is the mean of the votes: (6 + 9) / 2 = 7.5.
            Assert.Equal(7.5, GetWork(100).Score);
            Assert.True(work.isVoted(2));

            work.removeVote(1);
            // A removed vote reads as -1, and the work no longer counts as voted by both members.
            Assert.Equal(-1, work.getVote(1));
            Assert.False(work.isVoted(2));
        }

        // Las ventanas de voto leen el esquema de voto antes del primer voto: esa lectura no deja la base bloqueada
        [Fact]
        public void VoteIsStoredAfterReadingTheVotingScheme()
        {
            Assert.Equal("1-10", section.get_voting_scheme(10));

            GetWork(100).insertOrUpdateVote(1, 9);
            Assert.Equal(9, GetWork(100).getVote(1));
        }

        [Fact]
        public void PrizesAreAssignedAndRemoved()
        {
            Prize prize = new Prize { PrizeId = 3, ContestId = CONTEST, Name = "Gold", HowMany = 1, Type = 2, Order = 1 };
            prize.insert();
            new Prize { PrizeId = 4, ContestId = CONTEST, Name = "Honor", HowMany = 5, Type = 1, Order = 0 }.insert();
            // Prizes come back by Order, so Honor (0) precedes Gold (1) even though it was
            // inserted second.
            Assert.Equal(new[] { "Honor", "Gold" }, new Prize().getPrizes(CONTEST).Select(p => p.Name));

            GetWork(100).assignPrize(prize);
            Works work = GetWork(100);
            Assert.Equal("Gold", Assert.Single(work.get_list_of_prizes()).Name);
            // With argument 1 the list is empty for this work, whose only prize has Type 2.
            Assert.Empty(work.get_list_of_prizes(1));
            Assert.Equal(new long[] { 100 }, Works.getWorksWithPrizesInSection(10).Select(w => w.WorkId));

            work.removePrize(prize);
            Assert.Empty(GetWork(100).get_list_of_prizes());
            // Building a Prize from an unknown id leaves PrizeId at -1.
            Assert.Equal(-1, new Prize(99).PrizeId);
        }

        [Fact]
        public void NextWorkToVoteIsTheFirstNotFullyVoted()
        {
            // The next work is one still missing a vote from one of the 2 members. Once every work
            // has both votes, the result is -1.
            Assert.Equal(100, section.getWorkIdOfNextWorkToVote(2));

            Vote(100, 5, 5);
            GetWork(101).insertOrUpdateVote(1, 5);
            Assert.Equal(101, section.getWorkIdOfNextWorkToVote(2));

            GetWork(101).insertOrUpdateVote(2, 5);
            Assert.Equal(102, section.getWorkIdOfNextWorkToVote(2));

            Vote(102, 5, 5);
            Assert.Equal(-1, section.getWorkIdOfNextWorkToVote(2));
            Assert.Equal(3, section.countVotedWorksInSection());
        }

        [Fact]
        public void WorksAreFilteredSearchedAndSorted()
        {
            Vote(100, 4, 4);
            Vote(101, 9, 9);
            // Work 102 gets a single vote, so it is the only work not fully voted. Its score of 6
            // places it between 101 (9) and 100 (4) when sorted by score.
            GetWork(102).insertOrUpdateVote(1, 6);

            Assert.Equal(new long[] { 102 },
                section.getWorksInSection(10, Works_Filter.FILTER_NOT_VOTED, Works_Sort.SORT_ID_ASC).Select(w => w.WorkId));
            Assert.Equal(new long[] { 101, 102, 100 },
                section.getWorksInSection(10, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_SCORE_DESC).Select(w => w.WorkId));
            // The search text matches the country of work 101's author, Country501, despite the
            // different case.
            Assert.Equal(new long[] { 101 },
                section.getWorksInSection(10, Works_Filter.FILTER_NO_FILTER, Works_Sort.SORT_ID_DESC, "country501").Select(w => w.WorkId));
        }
    }
}
