/*
 * Shows a float in a TextMeshPro label and rebuilds the string in LateUpdate only when the value
 * from SetValue has changed or a redraw is pending. The number is optionally formatted and then
 * inserted into ExtraString at {0}, while override mode pins the label to fixed text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class OptimizedFloatTMP : MonoBehaviour
{
    public bool UseFormatting;
    public string Formatting;

    [Space]
    public bool UseStringNumberReplacement;

    [Tooltip("Use {0} for where the number should go. Only accepts one number. Ex: I have {0} peepees")]
    public string ExtraString;

    [Space]
    public bool UseOverride;
    public string OverrideText = "";

    /// <summary>
    /// Both this and _currentvalue start at float.MinValue, so the placeholder stays until SetValue
    /// is called, and an initial 0 set before the first LateUpdate is still drawn.
    /// </summary>
    private float _desiredvalue = float.MinValue;
    private TextMeshProUGUI _text;
    private bool _isdirty;
    private float _currentvalue = float.MinValue;

    public TextMeshProUGUI Text
    {
        get
        {
            // Fetched lazily, so the property works even before Start has run.
            if (_text == null)
            {
                _text = GetComponent<TextMeshProUGUI>();
            }
            return _text;
        }
    }


    void Start()
    {
        if (_text == null)
        {
            _text = this.GetComponent<TextMeshProUGUI>();
        }
    }


    #region Update
    void LateUpdate()
    {
        if (UseOverride)
        {
            // Marking the label dirty here makes the number redraw on the first frame after
            // override is switched off, even if the value never changed.
            _isdirty = true;
            if (_text.text != OverrideText)
            {
                _text.text = OverrideText;
            }
            return;
        }
        if (Mathf.Approximately(_desiredvalue, _currentvalue) && _isdirty == false)
            return;


        _isdirty = false;
        _currentvalue = _desiredvalue;
        string str = "";
        if (UseFormatting == true)
        {
            str = _currentvalue.ToString(Formatting);
        }
        else
        {
            str = _currentvalue.ToString();
        }

        if (UseStringNumberReplacement == true)
        {
            // For example, Formatting "0.0" and ExtraString "HP {0}" turn 12 into HP 12.0.
            str = ExtraString.Replace("{0}", str);
        }

        _text.text = str;
    }

    public void SetValue(float value)
    {
        _desiredvalue = value;
    }

    #endregion
}
