/*
 * Shows "Auto" or "Manual" for the player controller's automatedFire flag. The text is set when
 * the controller is assigned and refreshed only when the flag changes, and button presses go to
 * the controller's object.
 */
using UnityEngine;

public class ToggleLabel : MonoBehaviour
{
    public UILabel label;
    private BattleCharacterControllerPlayer _controller;
    private bool prevState;

    //!< コントローラを渡す
    public BattleCharacterControllerPlayer controller
    {
        set
        {
            _controller = value;
            prevState = _controller.automatedFire;
            label.text = prevState ? "Auto" : "Manual";

            UIButtonMessage message = GetComponent<UIButtonMessage>();
            message.target = _controller.gameObject;
        }
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (_controller && prevState != _controller.automatedFire)
        {
            prevState = _controller.automatedFire;
            label.text = _controller.automatedFire ? "Auto" : "Manual";
        }
    }
}
