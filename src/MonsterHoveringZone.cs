using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Keeps a hover zone's size matched to a monster's rect and only accepts raycasts while that
/// monster is active.
/// </summary>
public class MonsterHoveringZone : MonoBehaviour
{
    public RectTransform MonsterTarget;
    protected RectTransform RectTransform;
    protected Image Image;
    private Vector2 _currentsize;

    private void Start()
    {
        // Connect our specific variable of class Transform to
        // the implicit transform object which is part of the default class MonoBehaviour and which was instantiated using our prefab.
        RectTransform = transform as RectTransform;
        Image = GetComponent<Image>();
    }

    private void Update()
    {
        if (!MonsterTarget.gameObject.activeInHierarchy)
        {
            Image.raycastTarget = false;
            return;
        }

        Image.raycastTarget = true;

        // Size is copied only when the target changes, not every frame.
        if (MonsterTarget.sizeDelta == _currentsize)
            return;

        _currentsize = MonsterTarget.sizeDelta;
        RectTransform.sizeDelta = _currentsize;
    }
}
