/*
 * Keeps a row of tab buttons in step with a horizontal scroll-snap pager. Clicking a tab moves the
 * pager and highlights that tab, and a page change reported by the pager highlights the tab and
 * raises OnTabSelected. Init must run before any other member, because it builds the item and
 * logic-button lists and hooks the pager event. Tutorial mode leaves only tab 3 usable and shows a
 * pulsing arrow, which is hidden once the pager reaches page 3.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

using UI.Logic;

namespace NewScenes.UI
{
    public class MenuTabGroupController : MonoBehaviour
    {
        public Action<int> OnTabSelected;

        [SerializeField]
        private HorizontalScrollSnap _horizontalScrollSnap;

        [SerializeField]
        private List<global::UI.Presenters.XButton> ListTabButtons;

        [SerializeField]
        private RectTransform _gachaTutorialArrow;// Mũi tên tutorial hướng đến button gacha 

        private List<global::UI.Logic.XButton> _listTabButtons;
        private List<MenuTabItemController> _listMenuItem;

        private int _currentTabIndex = -1;
        private bool _enableScrolling = true;

        public int CurrentTabActive
        {
            get { return _currentTabIndex; }
            set
            {
                // The index starts at -1, so the first assignment of any valid index always moves
                // the pager and highlights a tab. Assigning the current index again does nothing.
                if (_currentTabIndex != value)
                {
                    _horizontalScrollSnap.GoToScreen(value);
                    setActiveTab(value);
                }
            }
        }

        public void Init()
        {
            _currentTabIndex = -1;

            _listMenuItem = new List<MenuTabItemController>();
            _listTabButtons = new List<global::UI.Logic.XButton>();

            // Position i in _listMenuItem, ListTabButtons and the pager's pages is treated as the
            // same tab, so the lists must stay in the same order.
            for (int i = 0; i < ListTabButtons.Count; i++)
                _listMenuItem.Add(ListTabButtons[i].GetComponent<MenuTabItemController>());

            _listTabButtons = new List<global::UI.Logic.XButton>(ListTabButtons.Count);
            for (int i = 0; i < ListTabButtons.Count; i++)
            {
                var tabButton = new global::UI.Logic.XButton();
                // Each handler captures its own copy of the index, so each tab's click goes to
                // that tab's page rather than to the loop's final count.
                int index = i;
                tabButton.OnClick += delegate (global::UI.Logic.XButton target)
                {
                    // While EnableScroll(false) is in force, tab clicks are ignored as well as
                    // dragging.
                    if (!_enableScrolling) return;
                    _horizontalScrollSnap.GoToScreen(index);
                    setActiveTab(index);
                };
                ListTabButtons[i].AcceptLogic(tabButton);
                _listTabButtons.Add(tabButton);
            }

            _horizontalScrollSnap.OnSelectionPageChangedEvent.AddListener(pageChanged);
            _enableScrolling = true;
        }

        private void pageChanged(int nextPageIndex)
        {
            setActiveTab(nextPageIndex);
            callEvent(nextPageIndex);

            if (nextPageIndex == 3)
            {// Chuyển sang tab gacha thì tắt mũi tên tut gacha nếu đang bật 
                setTargetGacha(false);
            }
        }

        private void setActiveTab(int index)
        {
            _currentTabIndex = index;
            for (int i = 0, count = _listMenuItem.Count; i < count; i++)
            {
                MenuTabItemController item = _listMenuItem[i];
                // One item is lit when the index is in range. An index of -1 or past the end turns
                // every item off.
                item.setActive(i == index);
            }
        }

        private void callEvent(int pageIndex)
        {
            if (OnTabSelected != null)
                OnTabSelected(pageIndex);
        }

        public void EnableScroll(bool enable)
        {
            _enableScrolling = enable;
            _horizontalScrollSnap._scroll_rect.enabled = enable;
        }

        public void EnableTutorialUI()
        {
            for (int i = 0, count = _listMenuItem.Count; i < count; i++)
            {
                // For example, with five tabs, items 0, 1, 2 and 4 stop receiving raycasts and go
                // non-interactable, and only item 3 stays usable.
                _listMenuItem[i].GetComponent<Graphic>().raycastTarget = i == 3;
                _listMenuItem[i].GetComponent<Button>().interactable = i == 3;
            }

            setTargetGacha(true);
        }

        public void DisableTutorialUI()
        {
            // Only input is restored here. The arrow stays visible until the pager reaches page 3.
            for (int i = 0, count = _listMenuItem.Count; i < count; i++)
            {
                _listMenuItem[i].GetComponent<Graphic>().raycastTarget = true;
                _listMenuItem[i].GetComponent<Button>().interactable = true;
            }
        }

        //Bật tắt mũi tên hướng đến button gacha tut
        private void setTargetGacha(bool isTarget)
        {
            // Killing any running tween first keeps repeated calls from stacking loops. The
            // endless yoyo scales the arrow to (0.8, 0.9, 1) and back, taking 0.5 s each way.
            DOTween.Kill(_gachaTutorialArrow);
            _gachaTutorialArrow.gameObject.SetActive(isTarget);
            if (isTarget)
            {
                _gachaTutorialArrow.DOScale(new Vector3(0.8f, 0.9f, 1.0f), 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }
}
