/*
 * Lets the Escape key act as a click on this object's Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class EscapeButton : MonoBehaviour
{
    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    private void Update()
    {
        // Fires once per key release, and only while no window is open.
        if (Input.GetKeyUp(KeyCode.Escape) && Window.CurrentWindow == null)
        {
            _button.onClick.Invoke();
        }
    }
}
