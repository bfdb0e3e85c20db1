/*
 * Keeps a running damage total and shows it, with thousands separators, in two text fields while
 * replaying an animation. StartDisplay activates the object and zeroes the total, AddDamage
 * accumulates, and StopDisplay hides it; Awake hides it at startup.
 */
using UnityEngine;
using TMPro;

public class TotalDamageTitle : Singleton<TotalDamageTitle> {
    public TextMeshProUGUI damageText;
    public TextMeshProUGUI damageEffectText;

    public Animator animator;

    private long _currentdamage;

    protected override void Awake() {
        base.Awake();
        StopDisplay();
    }

    public void AddDamage(long damageAmount) {
        try {
            _currentdamage += damageAmount;

        } catch (System.Exception) {
            _currentdamage = long.MaxValue;
        }

        // Any negative total, including a sum that wrapped past long.MaxValue, is pinned to
        // long.MaxValue.
        if (_currentdamage < 0) {
            _currentdamage = long.MaxValue;
        }

        if (IsShowing()) {
            DisplayDamage();
        }
    }

    void DisplayDamage() {
        damageText.text = _currentdamage.ToString("N0");
        damageEffectText.text = damageText.text;
        animator.Play("animate", 0, 0.0f);
    }

    public void StartDisplay() {
        gameObject.SetActive(true);
        _currentdamage = 0;
        DisplayDamage();
        animator.Play("initialize", 0, 0.0f);
    }

    public void StopDisplay() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A zero total counts as not showing.
    /// </summary>
    public bool IsShowing() {
        return gameObject.activeInHierarchy && _currentdamage > 0;
    }
}
