/*
 * Wraps a UI Toggle so that its state shows as an on or off sprite and is reported through
 * OnChange. Awake hooks the Toggle's value-change event to onChange. onChange updates the cached
 * state and sprite, may play a click sound, and then notifies subscribers. The event keeps a list
 * of the handlers added through it, so RemoveAllListeners can remove exactly those handlers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Util;

public class XImageToggle : MonoBehaviour
{
    public delegate void ChangeHandler(bool isOn);
    private ChangeHandler _realOnChanged;
    /// <summary>
    /// Adding the same handler twice records it twice; each removal takes away one copy.
    /// </summary>
    public event ChangeHandler OnChange
    {
        add
        {
            _realOnChanged += value;
            _delegates.Add(value);
        }
        remove
        {
            _realOnChanged -= value;
            _delegates.Remove(value);
        }
    }

    [SerializeField]
    private Toggle _toggle;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Sprite _spriteOn;
    [SerializeField]
    private Sprite _spriteOff;

    private bool _isOn;
    private bool _playSound;
    /// <summary>
    /// Mirrors the handlers in _realOnChanged so they can be removed one by one later.
    /// </summary>
    private List<ChangeHandler> _delegates = new List<ChangeHandler>();

    public bool IsOn
    {
        get { return _isOn; }
        // Sets the Toggle. If its value actually changes, its onValueChanged calls onChange;
        // otherwise onChange is called directly, so subscribers are notified once.
        set 
        { 
            bool changed = _toggle.isOn != value;
            _isOn = value; 
            _toggle.isOn = _isOn; 
            if (!changed)
            {
                onChange(_isOn);
            }
        }
    }

    /// <summary>
    /// A false value mutes only the next change. onChange sets this back to true after skipping the
    /// sound once.
    /// </summary>
    public bool PlaySound
    {
        get
        {
            return _playSound;
        }
        set
        {
            _playSound = value;
        }
    }

    public void Awake()
    {
        // Fails at once if the Toggle is not assigned, rather than later on first use.
        if (_toggle == null) { throw new NullReferenceException(); }

        _toggle.onValueChanged.AddListener(onChange);
        // Adopts the Toggle's state as configured in the scene, without raising OnChange.
        _isOn = _toggle.isOn;
        setSprite();
    }

    public void RemoveAllListeners()
    {
        for (int i = 0, len = _delegates.Count; i < len; i++)
        {
            var @delegate = _delegates[i];
            _realOnChanged -= @delegate;
        }
        _delegates.Clear();
    }

    private void setValue(bool isOn)
    {
        _toggle.isOn = isOn;
    }

    private void onChange(bool isOn)
    {
        _isOn = isOn;
        setSprite();

        if (_playSound)
        {
            SoundManager.Instance.PlayOneShot(AudioTag.BUTTON);

        }
        else
        {
            // This is the change that skipped its sound. Re-arming here means the following
            // changes play the sound again.
            _playSound = true;
        }

        if (_realOnChanged != null) { _realOnChanged(_isOn); }
    }

    private void setSprite()
    {
        if (_isOn)
        {
            _icon.sprite = _spriteOn;
        }
        else
        {
            _icon.sprite = _spriteOff;
        }
    }

}
