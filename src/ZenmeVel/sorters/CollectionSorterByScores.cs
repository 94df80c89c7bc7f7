/*
 * Orders a section's collections for ranking, reading them again from section.getCollections on
 * each sort call. A flag chooses the key: descending ScoreSum or descending ScoreAverage. Ties go
 * to the lower IdAutor first. The result is a new ObservableCollection, so the caller's earlier
 * lists stay unchanged.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using ZenmeVel.db;

namespace ZenmeVel.sorters
{
    /// <summary>
    /// This class will order collections in sections sorting by scores in every collection
    /// </summary>
    public class CollectionSorterByScores : ICollectionSorter
    {
        public Sections section { get; set; }
        public bool score_of_collection_is_sum_of_scores { get; set; }


        /// <summary>
        /// Throws ArgumentNullException for a null section, so sort can use it without a check.
        /// </summary>
        public CollectionSorterByScores(Sections section, bool score_of_collection_is_sum_of_scores)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            this.section = section;
            this.score_of_collection_is_sum_of_scores = score_of_collection_is_sum_of_scores;
        }


        public System.Collections.ObjectModel.ObservableCollection<Collection> sort()
        {
            System.Collections.ObjectModel.ObservableCollection<Collection> sorted_collection = null;
            var enum_collection = section.getCollections(section.SectionId);
            ObservableCollection<Collection> collection_list = new ObservableCollection<Collection>(enum_collection);


            if (score_of_collection_is_sum_of_scores)
            {
                // For example, sums of 30, 30 and 25 for authors 9, 4 and 2 come out as author 4,
                // author 9, then author 2.
                sorted_collection = new ObservableCollection<Collection>(collection_list.
                                      OrderByDescending(item => item.ScoreSum).
                                      ThenBy(item => item.IdAutor));
            }
            else
            {
                // Same ordering as above, keyed on ScoreAverage instead of ScoreSum.
                sorted_collection = new ObservableCollection<Collection>(collection_list.
                                      OrderByDescending(item => item.ScoreAverage).
                                      ThenBy(item => item.IdAutor));
            }

            return sorted_collection;
        }


    }
}
