/*
 * Orders one section's collections by author id, ascending or descending as fixed by the flag
 * given to the constructor, which rejects a null section. Each sort call asks the section for its
 * collections again and returns them in a new ObservableCollection.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using ZenmeVel.db;

namespace ZenmeVel.sorters
{
    /// <summary>
    /// This class will order collections in sections sorting by the author id of every collection
    /// </summary>
    public class CollectionSorterByAuthorId : ICollectionSorter
    {
        public Sections section { get; set; }
        public bool order_ascending { get; set; }

        public CollectionSorterByAuthorId(Sections section, bool order_ascending)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }
            this.section = section;
            this.order_ascending = order_ascending;
        }

        public ObservableCollection<Collection> sort()
        {
            var collection_list = section.getCollections(section.SectionId);

            if (order_ascending)
            {
                // OrderBy and OrderByDescending are stable sorts, so collections with the same
                // author id keep the order getCollections gave them.
                return new ObservableCollection<Collection>(collection_list.OrderBy(item => item.IdAutor));
            }
            return new ObservableCollection<Collection>(collection_list.OrderByDescending(item => item.IdAutor));
        }
    }
}
