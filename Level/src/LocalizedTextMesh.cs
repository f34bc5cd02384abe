/*
 * Fills the sibling TextMeshProUGUI with a localized string each time the object is enabled. It
 * uses the runtime manager in play mode and the editor lookup otherwise, and turns literal
 * backslash-n sequences into line breaks. An empty key or an empty lookup result clears the text.
 */
using System;
using TMPro;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizedTextMesh : MonoBehaviour
{
	[SerializeField, LocalizationKey]
	private string _localizationKey;

	private void UpdateText()
	{
		var textMeshField = gameObject.GetComponent<TextMeshProUGUI>();
		if (string.IsNullOrEmpty(_localizationKey))
		{
			textMeshField.text = "";
			return;
		}

        var text = Application.isPlaying ? SceneSingleton<LocalizationManager>.Instance.GetString(_localizationKey) : LocalizationManager.GetStringInEditor(_localizationKey);
		
		if (text != "") 
		{
			textMeshField.text = text;

			if (textMeshField.text != null)
			{
				textMeshField.text = textMeshField.text.Replace("\\n", "\n");
			}
		}
		else
		{
			textMeshField.text = "";
		}
	}

	private void OnEnable()
	{
		UpdateText();
	}

	/// <summary>
	/// Public entry that runs the same refresh on demand.
	/// </summary>
	public void UpdateTextInEditor()
	{
		UpdateText();
	}
}
