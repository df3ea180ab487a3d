/*
 * Lists achievement rows by creating an AchievementItem presenter for each item logic. The
 * drag-handler methods are empty.
 */
using UnityEngine.EventSystems;

namespace UI.Presenters.Achievement
{
    using Logic.Achievement;

    public class ListAchievementItems : XDynamicList<Logic.Achievement.AchievementItem, AchievementItem>, IAcceptLogic<Logic.Achievement.ListAchievementItems>, IEndDragHandler, IDragHandler
    {

        public void AcceptLogic(Logic.Achievement.ListAchievementItems logic)
        {
            // Clears old rows and installs the adder and remover before PresenterReady is called
            // on the logic.
            acceptListLogic(logic);
            logic.PresenterReady();
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
