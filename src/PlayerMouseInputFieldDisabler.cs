using UnityEngine;
using Rewired;

[RequireComponent(typeof(Rewired.PlayerMouse))]
public class PlayerMouseInputFieldDisabler : MonoBehaviour {

    private Player _player;
    private bool _previousstate;

    private void Start() {

        _player = ReInput.players.GetPlayer(0);

        // Forcing the first update sets the key maps even when the starting state equals the
        // cached default of false.
        UpdateState(true);
    }

    private void Update() {

        UpdateState(false);
    }

    private void UpdateState(bool force) {

        bool shouldEnable = ShouldEnablePlayerMouse();

        // Maps are only changed when the result flips, not every frame.
        if (!force && shouldEnable == _previousstate)
            return;

        // Save to cache
        _previousstate = shouldEnable;

        // Make sure the keyboard is not moving the cursor while an input field is focused
        foreach(ControllerMap map in _player.controllers.maps.GetAllMaps(ControllerType.Keyboard)) {

            // Only the keyboard cursor axes are switched; other keyboard actions and mouse maps
            // are left as they are.
            foreach (ActionElementMap xElementMap in map.ElementMapsWithAction("CursorHorizontal")) {

                xElementMap.enabled = shouldEnable;
            }

            foreach (ActionElementMap yElementMap in map.ElementMapsWithAction("CursorVertical")) {

                yElementMap.enabled = shouldEnable;
            }
        }
    }

    private bool ShouldEnablePlayerMouse() {

        //Do not allow mouse to move the cursor while current input source is keyboard and input field is active.
        if (_player.IsUsingKeyboard()) {

            // Find out if any standalone input is focused.
            if (Singleton<MenuManager>.Instance.IsAnInputFieldFocused()) {

                return false;
            }
        }

        return true;
    }
}
