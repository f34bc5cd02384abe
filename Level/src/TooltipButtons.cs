/*
 * Shows a tooltip with the given text one world unit to the right of a button's position, and
 * hides it by deactivating the tooltip object.
 */
using TMPro;
using UnityEngine;

public class TooltipButtons : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI tooltipText;
    
    public void Show(string text, GameObject button)
    {
        gameObject.SetActive(true);
        tooltipText.text = text;
        transform.position = button.transform.position + Vector3.right;
    }

    public void Hide() => gameObject.SetActive(false);
}
