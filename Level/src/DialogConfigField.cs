/*
 * Makes a map button that opens a dialog set only once its level condition is met. Interactable is
 * recomputed at Start and on each level unlock event, from the active profile's level results. A
 * click on an interactable button passes the dialog config to the scene's DialogsMapUI.
 */
using Level.Dialogs;
using Map;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DialogConfigField : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] DialogConfig dialogConfig;
	private Button button;
	private void Start()
	{
		button = GetComponent<Button>();
		SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
		UnlockButton();
	}

    private void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent)
    {
		UnlockButton();
	}

    private void UnlockButton()
    {
		// Activate values other than the two cases leave interactable unchanged.
		switch (dialogConfig.Activate)
		{
			case Activate.BEFORE_LEVEL:
				// LevelNum 3 gives numPrev 2 and checks level_2, while LevelNum 1 gives 0, which
				// maps to heist_1.
				int numPrev = System.Convert.ToInt32(dialogConfig.LevelNum) - 1;
				string levelPrev = (numPrev == 0) ? "heist_1" : ("level_" + numPrev);
				button.interactable = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(levelPrev).Complete;
				break;
			// After-level dialogs require the level itself to be complete.
			case Activate.AFTER_LEVEL:
				button.interactable = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult("level_" + dialogConfig.LevelNum).Complete;
				break;
		}
	}

    public void OnPointerClick(PointerEventData eventData)
	{
		// This handler runs separately from the Button's own click logic, so the interactable
		// check is repeated here.
		if (button.interactable)
		{
			FindObjectOfType<DialogsMapUI>().InitDialogSet(dialogConfig);
		}
	}

	private void OnDestroy()
	{
		SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
	}
}
