/*
 * Clears an input's placeholder text when it is selected and restores that text when it is
 * deselected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class XInput : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public Text Placeholder;

    /// <summary>
    /// Saved on each select, so the placeholder can be changed while the field is not selected.
    /// </summary>
    private string _originalText;


    public void OnSelect(BaseEventData data)
    {
        _originalText = Placeholder.text;
        Placeholder.text = string.Empty;
    }

    public void OnDeselect(BaseEventData data)
    {
        Placeholder.text = _originalText;
    }
}
