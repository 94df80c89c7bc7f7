/*
 * Tests collections, the groups of a section's works by author. The constructor imports the
 * contest and adds section 10, with works 100 and 101 by author 500 and works 102 and 103 by
 * author 501, so every test starts with two collections of two works. One test votes whole
 * collections and checks their scores and the sorters. The other links a section of another
 * contest as the coherence section and checks the author's average there.
 */
using System.Linq;
using Xunit;
using ZenmeVel.db;
using ZenmeVel.sorters;

namespace ZenmeVel.Tests
{
    public class CollectionTests : TestDatabase
    {
        private Sections section;

        public CollectionTests()
        {
            ImportContest(CONTEST, "Collections", true);
            section = AddSection(CONTEST, 10, (100, 500), (101, 500), (102, 501), (103, 501));
        }

        // Job 12: un voto a la colección vale para todas sus obras; se ordenan por puntuación o por autor
        [Fact]
        public void CollectionVoteScoresAllItsWorksAndSortersOrderThem()
        {
            JuryMember jm = AddJuryMember(CONTEST, 1);
            Assert.Equal(0, new Collection().ScoreAverage);
            var collections = section.getCollections(10);
            Assert.Equal(new long[] { 500, 501 }, collections.Select(c => c.IdAutor));

            // One juror's vote on a collection lands on each of its works: 4 on works 100 and 101,
            // and 9 on works 102 and 103.
            collections[0].updateScoresForAllWorks(jm, 4);
            collections[1].updateScoresForAllWorks(jm, 9);

            Assert.Equal(4, GetWork(101).getVote(1));
            // Two works at 9 give a sum of 18 and an average of 9.
            Assert.Equal(18, collections[1].ScoreSum);
            Assert.Equal(9, collections[1].ScoreAverage);
            Assert.Equal(9, collections[1].averageScoreForJury(jm));

            // With true, the score sorter puts 501 (9) before 500 (4), while the author sorter
            // with true gives ascending ids.
            Assert.Equal(new long[] { 501, 500 }, new CollectionSorterByScores(section, true).sort().Select(c => c.IdAutor));
            Assert.Equal(new long[] { 500, 501 }, SorterBuilder.create_collection_sorter_by_author_id(section, true).sort().Select(c => c.IdAutor));
            Assert.Equal(new long[] { 501, 500 }, new CollectionSorterByAuthorId(section, false).sort().Select(c => c.IdAutor));
        }

        // Job 13: la sección de coherencia aporta la media de las obras del autor en ella
        [Fact]
        public void CoherenceSectionGivesTheAuthorsAverageThere()
        {
            ImportContest(8, "Earlier contest");
            AddSection(8, 20, (200, 500), (201, 500));
            GetWork(200).insertOrUpdateVote(1, 6);
            GetWork(201).insertOrUpdateVote(1, 8);
            // Before a coherence section is linked, the collection gets 0 points.
            Assert.Equal(0, section.getCollections(10)[0].getCoherencePoints());

            section.coherence_related_section_id = 20;
            section.updateCoherenceRelatedSectionId();

            Sections stored = new Sections();
            stored.getSection(10);
            Assert.Equal(20, stored.coherence_related_section_id);
            Collection collection = stored.getCollections(10)[0];
            // Author 500's works in section 20 score 6 and 8, so (6 + 8) / 2 = 7.
            Assert.Equal(7, collection.getCoherencePoints());

            // Tras cambiar un voto, el recálculo forzado no devuelve el valor guardado
            GetWork(201).insertOrUpdateVote(1, 10);
            // With work 201 at 10, the forced recompute gives (6 + 10) / 2 = 8.
            Assert.Equal(8, collection.getCoherencePoints(true));
        }
    }
}
