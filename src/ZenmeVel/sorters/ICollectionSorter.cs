/*
 * Contract whose parameterless sort returns an ObservableCollection of Collection.
 */
using System.Collections.ObjectModel;
using ZenmeVel.db;

namespace ZenmeVel.sorters
{
    public interface ICollectionSorter
    {
        ObservableCollection<Collection>sort();
    }
}
