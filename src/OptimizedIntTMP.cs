/*
 * Shows an integer in a TextMeshPro label, rebuilding the string only when the value changes.
 * SetValue and SetColor just record wanted values; LateUpdate applies them once per frame, so
 * several calls in one frame cost one text rebuild. An enabled override text replaces the number
 * every frame until it is switched off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptimizedIntTMP : MonoBehaviour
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

    private TextMeshProUGUI _text;

    /// <summary>
    /// Both this and _currentvalue start at int.MinValue, so the placeholder stays until SetValue is
    /// called, and an initial 0 set before the first LateUpdate is still drawn.
    /// </summary>
    private int _desiredvalue = int.MinValue;
    private Color _desiredcolor = Color.white;

    private bool _isdirty;
    private int _currentvalue = int.MinValue;

    public TextMeshProUGUI Text
    {
        get
        {
            if(_text == null)
            {
                _text = GetComponent<TextMeshProUGUI>();
            }

            return _text;
        }
    }

    /// <summary>
    /// Seeds the wanted color from the label so the default white does not replace it on the first
    /// frame; HandleText uses _text directly and relies on it being set here.
    /// </summary>
    private void Start()
    {
        if(_text == null)
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        _desiredcolor = _text.color;
    }

    private void LateUpdate()
    {
        HandleText();
        HandleColor();
    }

    private void HandleText()
    {
        if (UseOverride)
        {
            // Marking dirty here forces the number to be redrawn once the override is switched
            // off, even if the value never changed.
            _isdirty = true;
            if (_text.text != OverrideText)
            {
                _text.text = OverrideText;
            }
            return;
        }

        if (_desiredvalue == _currentvalue && !_isdirty)
        {
            return;
        }

        _isdirty = false;
        _currentvalue = _desiredvalue;

        string val = "";

        if (UseFormatting)
        {
            // Formatting is a standard .NET numeric format string, so "N0" turns 12345 into 12,345
            // under an English culture.
            val = _currentvalue.ToString(Formatting);
        }
        else
        {
            val = _currentvalue.ToString();
        }

        if (UseStringNumberReplacement)
        {
            // With ExtraString "Gold: {0}" and value 5, the label reads Gold: 5.
            val = ExtraString.Replace("{0}", val);
        }

        _text.text = val;
    }

    private void HandleColor()
    {
        if (_text.color == _desiredcolor)
            return;

        _text.color = _desiredcolor;

    }

    public void SetValue(int value)
    {
        _desiredvalue = value;
    }

    public void SetColor(Color color)
    {
        _desiredcolor = color;
    }
}
