/*
 * Tracks which ball-type section of a vertical collection list sits at a reference anchor and
 * snaps the scroll to section headers. On each scroll change, when IsActiveAutoSnap is set,
 * processRect works out the section at the anchor and raises OnCollectionTypeVisible when it
 * changes. The drag callbacks set flags so that, after a drag is released, the next scroll change
 * snaps to a nearby header. Index 0 means the top of the list and index n means header n-1 in
 * _listBallTypeTitle. SnapToIndex animates the move, while SetSnapIndex and SetSnapToItem jump at
 * once.
 */
using Data.Collection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CollectionScrollViewController : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public System.Action<BallType> OnCollectionTypeVisible;

    [SerializeField]
    private Transform _anchoredPos;

    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private Transform _contentParent;

    [SerializeField]
    private Transform[] _listBallTypeTitle;

    [SerializeField]
    private NewScenes.Collection.GridCollectionItems _gridCollectionItems;

    /// <summary>
    /// Holds the section index now at the anchor, cast to BallType. It starts at COMMON.
    /// </summary>
    private BallType _type;
    private bool _isDrag;
    /// <summary>
    /// OnEndDrag sets this and SnapToIndex clears it, so each release triggers at most one snap.
    /// </summary>
    private bool _isNeedToCheckScrollSnapHeader;

    public bool IsActiveAutoSnap;

    void Start()
    {
        _type = BallType.COMMON;
        _scrollRect.onValueChanged.AddListener((changed) =>
        {
            if (IsActiveAutoSnap)
            {
                processRect();
            }
        });
    }

    public void OnNextCollectionType()
    {
        // Index 3 wraps to 0, and any other index moves up by one; for example 1 becomes 2. With
        // no headers the result is always 0.
        int next = (int)_type;
        if (next == 3 || _listBallTypeTitle.Length == 0)
        {
            next = 0;
        }
        else
        {
            next += 1;
        }

        SnapToIndex(next);
    }

    public void SnapToIndex(int idx)
    {
        // Killing running tweens on both targets stops an earlier snap from fighting this one.
        DOTween.Kill(_scrollRect);
        DOTween.Kill(_contentParent);

        _isNeedToCheckScrollSnapHeader = false;
        // Clears the remaining scroll inertia so it doesn't carry the content past the target.
        _scrollRect.StopMovement();

        if (idx == 0)
        {
            _scrollRect.DOVerticalNormalizedPos(1, 0.35f);
        }
        else if (_listBallTypeTitle.Length > 0)
        {
            // This is the world-space gap between the header and the anchor; moving the content by
            // it puts the header on the anchor. For example, anchor y 5 and header y 2 move the
            // content up by 3.
            float differenceDelta = (_anchoredPos.position.y - _listBallTypeTitle[idx - 1].position.y);
            float targetPos = _contentParent.position.y;
            _contentParent.DOMoveY(targetPos + differenceDelta, 0.35f);
        }
    }

    public void SetSnapIndex(int index, System.Action callBack = null)
    {
        if (index == 0)
        {
            _scrollRect.verticalNormalizedPosition = 1f;
        }
        else if (_listBallTypeTitle.Length > 0)
        {
            float differenceDelta = (_anchoredPos.position.y - _listBallTypeTitle[index - 1].position.y);
            float targetPos = _contentParent.position.y + differenceDelta;
            _contentParent.position = new Vector3(_contentParent.position.x, targetPos, _contentParent.position.z);
        }

        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Resets to the top, then raises the content so the item lands on the anchor if it lies below
    /// it. The callback runs whether or not the item is found.
    /// </summary>
    public void SetSnapToItem(BallData ball, System.Action callBack = null)
    {
        NewScenes.Collection.CollectionItem item = _gridCollectionItems.Items.Find(a => a.BallId == ball.Id);
        _scrollRect.verticalNormalizedPosition = 1f;

        if (item != null)
        {
            if (_anchoredPos.position.y > item.transform.position.y)
            {
                float differenceDelta = (_anchoredPos.position.y - item.transform.position.y);
                float targetPos = _contentParent.position.y + differenceDelta;

                _contentParent.position = new Vector3(_contentParent.position.x, targetPos, _contentParent.position.z);
            }

            // Raising the content can pass the bottom and give a negative normalized position, so
            // it is clamped to 0.
            if (_scrollRect.verticalNormalizedPosition < 0)
            {
                _scrollRect.verticalNormalizedPosition = 0f;
            }
        }

        if (callBack != null)
        {
            callBack();
        }
    }

    void processRect()
    {
        // type ends as one past the last array index whose header is at or above the anchor,
        // within a 0.1 tolerance. It stays 0 when no header has reached the anchor.
        int type = 0;
        for (int i = 0; i < _listBallTypeTitle.Length; i++)
        {
            if (_listBallTypeTitle[i].position.y >= _anchoredPos.position.y - 0.1f)
            {
                type = i + 1;
            }
        }

        // Snapping is only tried after a drag has been released, not while the finger is still
        // down.
        if (!_isDrag && _isNeedToCheckScrollSnapHeader)
        {
            checkBallTypeHeader();
        }

        // The event fires only on a change. _type is only updated while a listener is attached.
        if (OnCollectionTypeVisible != null && (int)_type != type)
        {
            _type = (BallType)type;
            OnCollectionTypeVisible(_type);
        }
    }


    /// <summary>
    /// Finds the header nearest the anchor and snaps to it if it is within 3 world units.
    /// Otherwise, if header 2 is above the anchor, it snaps to index 3; that branch expects at
    /// least three headers when any exist.
    /// </summary>
    private void checkBallTypeHeader()
    {
        // A position at or past the top snaps back to index 0.
        if (_scrollRect.verticalNormalizedPosition >= 1)
        {
            SnapToIndex(0);
            return;
        }

        if (_listBallTypeTitle.Length > 0)
        {
            int indexRectTransform = 0;
            float minDistance = Mathf.Abs(_listBallTypeTitle[indexRectTransform].position.y - _anchoredPos.position.y);

            for (int i = 1; i < _listBallTypeTitle.Length; i++)
            {
                float distance = Mathf.Abs(_listBallTypeTitle[i].position.y - _anchoredPos.position.y);

                if (distance < minDistance)
                {
                    minDistance = distance;
                    indexRectTransform = i;
                }
            }

            if (minDistance < 3)
            {
                SnapToIndex(indexRectTransform + 1);
            }
            else if (_listBallTypeTitle[2].position.y > _anchoredPos.position.y - 0.1f)
            {
                SnapToIndex(3);
            }
        }
        else
        {
            // With no headers, only overscroll past the bottom is eased back to 0.
            if (_scrollRect.verticalNormalizedPosition <= 0)
            {
                _scrollRect.DOVerticalNormalizedPos(0, 0.35f);
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _isDrag = false;
        _isNeedToCheckScrollSnapHeader = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _isDrag = true;
        // Starting a drag cancels any snap animation so the user's finger controls the list.
        DOTween.Kill(_scrollRect);
        DOTween.Kill(_contentParent);
    }
}
