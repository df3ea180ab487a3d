/*
 * An empty class that has only a parameterless constructor.
 */
using Data.Collection;

namespace UI.Logic.Collection {
    public class ListCollectionItems {

        public ListCollectionItems() {

        }
    }
}
