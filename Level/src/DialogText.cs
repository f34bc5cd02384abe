/*
 * Holds references for a two-sided dialog panel, with a left and a right speaker object that each
 * have a name field and a dialog text field. The references are exposed through read-write
 * properties, and two public flags record whether each side is active.
 */
using TMPro;
using UnityEngine;


public class DialogText : MonoBehaviour
{
	[SerializeField] GameObject left;
	[SerializeField] GameObject right;
	[SerializeField] TextMeshProUGUI leftTextName;
    [SerializeField] TextMeshProUGUI leftTextDialog;
    [SerializeField] TextMeshProUGUI rightTextName;
    [SerializeField] TextMeshProUGUI rightTextDialog;

	public bool leftActive;
	public bool rightActive;

    /// <summary>
    /// Each property reads and writes its serialized field directly, so setting one replaces the
    /// reference assigned in the inspector.
    /// </summary>
    public GameObject Left { get => left; set => left = value; }
    public GameObject Right { get => right; set => right = value; }
    public TextMeshProUGUI LeftTextName { get => leftTextName; set => leftTextName = value; }
    public TextMeshProUGUI LeftTextDialog { get => leftTextDialog; set => leftTextDialog = value; }
    public TextMeshProUGUI RightTextName { get => rightTextName; set => rightTextName = value; }
    public TextMeshProUGUI RightTextDialog { get => rightTextDialog; set => rightTextDialog = value; }
}
