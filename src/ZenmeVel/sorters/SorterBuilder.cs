using ZenmeVel.db;

namespace ZenmeVel.sorters
{
    /// <summary>
    /// This class is to create the proper (depends of the aim) sorter object.
    /// </summary>
    public static class SorterBuilder
    {
        /// <summary>
        /// Callers only see ICollectionSorter, so either sort mode can be used in the same place. A
        /// null section throws ArgumentNullException.
        /// </summary>
        public static ICollectionSorter create_collection_sorter_by_scores(Sections section, bool sort_by_sum_of_scores)
        {
            return new CollectionSorterByScores(section, sort_by_sum_of_scores);
        }

        public static ICollectionSorter create_collection_sorter_by_author_id(Sections section, bool order_ascending)
        {
            return new CollectionSorterByAuthorId(section, order_ascending);
        }
    }
}
