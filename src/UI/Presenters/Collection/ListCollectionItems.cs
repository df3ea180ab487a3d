/*
 * A plain class whose AcceptLogic method accepts collection list logic and does nothing.
 */
using Data.Collection;

namespace UI.Presenters.Collection
{
    using Logic.Collection;

    public class ListCollectionItems
    {
        public void AcceptLogic(Logic.Collection.ListCollectionItems logic)
        {
        }
    }
}
