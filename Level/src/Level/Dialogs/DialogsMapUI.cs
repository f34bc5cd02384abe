/*
 * Runs the story dialogs on the map screen. FilterDialogConfigs picks the first config whose
 * trigger matches and whose level conditions hold. After-level dialogs are checked on Start and on
 * each level unlock, and before-level ones when CheckStartDialog is called. A before-level check
 * that finds nothing, or a before-level dialog that closes, starts the selected level. Opening a
 * set resets the text container, sets up four hero portraits, spawns a background and one text
 * block per line, then shows the first line. Each step forward or back fades texts, recolours and
 * rescales portraits with DOTween sequences and scrolls the container. Closing destroys the blocks
 * and background; an after-level dialog closed through the view is recorded as seen in the
 * profile.
 */
using System.Collections.Generic;
using DG.Tweening;
using Map;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Level.Dialogs
{
    public class DialogsMapUI : MonoBehaviour
    {
        [SerializeField]
        private List<DialogConfig> dialogConfigs;

        [SerializeField]
        private List<Image> _dialogImages;

        [SerializeField]
        private GameObject uiCanvas;

        [SerializeField]
        private Map.Map map;

        [SerializeField]
        private GameObject back1;

        [SerializeField]
        private GameObject back2;

        [SerializeField]
        private Sprite robinSprite;

        [SerializeField]
        private Sprite johnSprite;

        [SerializeField]
        private Sprite willSprite;

        [SerializeField]
        private Sprite tuckSprite;

        [SerializeField]
        private Sprite marySprite;

        [SerializeField]
        private Sprite ivanhoeSprite;

        [SerializeField]
        private Sprite nannySprite;

        [SerializeField]
        private Button prevButton;

        [SerializeField]
        private Button nextButton;

        [SerializeField]
        private Button lastButton;

        [SerializeField]
        private GameObject _window;

        [SerializeField]
        private GameObject textPrefab;

        [SerializeField]
        private Transform parentText;

        [SerializeField]
        private AudioData _sound;

        /// <summary>
        /// Null when a set is opened through the public InitDialogSet; closing then records nothing
        /// and starts no level.
        /// </summary>
        private DialogConfig currentDialogConfig;

        private DialogsSet currentDialogSet;

        [SerializeField]
        private Vector3 inactiveScale = new Vector3(0.5f, 0.5f, 0.5f);

        [SerializeField]
        private Vector3 activeScale = new Vector3(0.6f, 0.6f, 0.6f);

        /// <summary>
        /// Spacing between successive text blocks. The 3D copy places the blocks and the 2D copy
        /// scrolls the container, so the two must stay equal.
        /// </summary>
        private Vector3 stepPosition3 = new Vector3(0f, 300f, 0f);

        private Vector2 stepPosition2 = new Vector2(0f, 300f);

        /// <summary>
        /// Index of the line shown in the current set; -1 when no line is shown.
        /// </summary>
        private int indexDialog;
        /// <summary>
        /// Text blocks of the open set, one per line and in line order; emptied on close.
        /// </summary>
        private List<GameObject> textPrefabs;
        /// <summary>
        /// Anchored position of the text container when the set started; scroll targets are offsets
        /// from it.
        /// </summary>
        private Vector2 parentPosition;
        private List<DialogsSet> showedDialogSet;
        private bool movingForward;
        private GameObject background;
        private Color inactiveColor = new Color(0.7254902f, 0.70980394f, 0.7882353f);
        private Color activeColor = new Color(1f, 1f, 1f, 1f);
        private Canvas canvasLevelUI;
        private Sequence sequenceText;
        private Sequence sequenceScaleHero;
        private Sequence sequenceColorHero;
        private Activate currentActivate;
        /// <summary>
        /// Counts the sets opened since Awake, with 0 for the first; the Hide event carries it.
        /// </summary>
        private int indexDialogSet;

        public Canvas CanvasLevelUI
        {
            get
            {
                return canvasLevelUI;
            }
            set
            {
                canvasLevelUI = value;
            }
        }

        private void Awake()
        {
            textPrefabs = new List<GameObject>();
            showedDialogSet = new List<DialogsSet>();
            indexDialogSet = -1;
            _window.SetActive(value: false);
            indexDialog = -1;
            // Removed again in OnDestroy.
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }

        private void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent)
        {
            FilterDialogConfigs(Activate.AFTER_LEVEL);
        }

        private void Start()
        {
            FilterDialogConfigs(Activate.AFTER_LEVEL);
        }

        public void CheckStartDialog()
        {
            FilterDialogConfigs(Activate.BEFORE_LEVEL);
        }

        private void FilterDialogConfigs(Activate activate)
        {
            currentActivate = activate;
            foreach (DialogConfig dialogConfig in dialogConfigs)
            {
                bool levelComplete = false;
                // A seen dialog has a persistent count above float.Epsilon under "dialog " plus
                // its LevelNum, written by CloseDialogWithView.
                bool dialogSeen = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount("dialog " + dialogConfig.LevelNum) > float.Epsilon;
                switch (activate)
                {
                    case Activate.BEFORE_LEVEL:
                        {
                            // Before-level dialogs need the previous level complete. Level 1
                            // checks "heist_1" instead of "level_0"; for example LevelNum "5"
                            // checks "level_4". Convert.ToInt32 throws on a non-numeric LevelNum;
                            // an empty one is left to the empty check below.
                            if (string.IsNullOrEmpty(dialogConfig.LevelNum))
                            {
                                break;
                            }
                            int previousLevel = System.Convert.ToInt32(dialogConfig.LevelNum) - 1;
                            string key = ((previousLevel != 0) ? ("level_" + previousLevel) : "heist_1");
                            levelComplete = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(key).Complete;
                            break;
                        }
                    case Activate.AFTER_LEVEL:
                        // After-level dialogs need their own level complete; for example, LevelNum
                        // "3" checks "level_3".
                        levelComplete = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult("level_" + dialogConfig.LevelNum).Complete;
                        break;
                }
                // After-level dialogs apply until seen. Before-level ones apply only when the
                // map's selected level is this config's level.
                bool dialogApplies = ((activate != Activate.AFTER_LEVEL) ? (map.SelectedLevel == "level_" + dialogConfig.LevelNum) : (!dialogSeen));
                // Configs are tried in list order, and the first match opens its set and ends the
                // search.
                if (dialogConfig.Activate == activate && !string.IsNullOrEmpty(dialogConfig.LevelNum) && levelComplete && dialogApplies)
                {
                    currentDialogConfig = dialogConfig;
                    InitDialogSet(dialogConfig.DialogSet);
                    return;
                }
            }
            // Only a before-level check that matched nothing starts the level here; a matching one
            // starts it when the dialog closes.
            if (activate == Activate.BEFORE_LEVEL)
            {
                map.PlayLevel();
            }
        }

        /// <summary>
        /// Opens a set directly, outside the level checks.
        /// </summary>
        public void InitDialogSet(DialogConfig dialogConfig)
        {
            currentDialogConfig = null;
            InitDialogSet(dialogConfig.DialogSet);
        }

        private void InitDialogSet(DialogsSet dialogSet)
        {
            // Puts the container back at the start offset that CloseDialog also uses, before
            // StartDialogSet captures it.
            parentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -2700f);
            indexDialogSet++;
            foreach (Image dialogImage in _dialogImages)
            {
                dialogImage.color = inactiveColor;
                dialogImage.gameObject.transform.localScale = inactiveScale;
            }
            // The four portraits map to slots Hero11, Hero12, Hero21 and Hero22 in that order.
            // HeroPos is cast to an index into this list, so the enum order must match.
            InitialSprites(_dialogImages[0], dialogSet.Hero11);
            InitialSprites(_dialogImages[1], dialogSet.Hero12);
            InitialSprites(_dialogImages[2], dialogSet.Hero21);
            InitialSprites(_dialogImages[3], dialogSet.Hero22);
            currentDialogSet = dialogSet;
            InitBackground(dialogSet);
            StartDialogSet();
            showedDialogSet.Add(dialogSet);
        }

        private void InitBackground(DialogsSet dialogSet)
        {
            DialogsSet.Backs backs = dialogSet.Backgrounds;
            // Each set spawns a fresh copy of the chosen background at the world origin, which is
            // destroyed on close. Its sprites are moved to the "UIParticles" sorting layer.
            if (backs == DialogsSet.Backs.BACK_1)
            {
                background = Object.Instantiate(back1);
            }
            else if (backs == DialogsSet.Backs.BACK_2)
            {
                background = Object.Instantiate(back2);
            }
            background.transform.position = Vector3.zero;
            foreach (SpriteRenderer spriteRenderer in background.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.sortingLayerName = "UIParticles";
            }
        }

        private void UpdateButtons()
        {
            // Back is enabled from the second line on, and forward until the last line.
            prevButton.interactable = indexDialog > 0;
            nextButton.interactable = indexDialog < textPrefabs.Count - 1;
        }

        private void InitialSprites(Image image, Hero hero)
        {
            // Activated first so a reused image shows again; NONE then hides it.
            image.gameObject.SetActive(value: true);
            switch (hero)
            {
                case Hero.NONE:
                    image.gameObject.SetActive(value: false);
                    break;
                case Hero.ROBIN:
                    image.sprite = robinSprite;
                    break;
                case Hero.JOHN:
                    image.sprite = johnSprite;
                    break;
                case Hero.WILL:
                    image.sprite = willSprite;
                    break;
                case Hero.TUCK:
                    image.sprite = tuckSprite;
                    break;
                case Hero.MARY:
                    image.sprite = marySprite;
                    break;
                case Hero.IVANHOE:
                    image.sprite = ivanhoeSprite;
                    break;
                case Hero.NANNY:
                    image.sprite = nannySprite;
                    break;
            }
        }

        /// <summary>
        /// Spawns one text block per line of the current set under the text container.
        /// </summary>
        private void StartDialogSet()
        {
            for (int i = 0; i < currentDialogSet.Dialogs.Count; i++)
            {
                GameObject textBlock = Object.Instantiate(textPrefab, parentText);
                // Block i sits i steps below the first; with the 300 step, the third block is at
                // (0, -600).
                textBlock.GetComponent<RectTransform>().anchoredPosition = Vector3.zero - i * stepPosition3;
                textPrefabs.Add(textBlock);
            }
            UpdateButtons();
            // Captured after the reset in InitDialogSet, so every set scrolls from the same start.
            parentPosition = parentText.GetComponent<RectTransform>().anchoredPosition;
            if (indexDialog + 1 < currentDialogSet.Dialogs.Count)
            {
                ShowNextDialog();
            }
        }

        public void ShowNextDialog()
        {
            indexDialog++;
            // movingForward picks which neighbour is dimmed or hidden, and
            // the text is only filled in on forward steps.
            movingForward = true;
            // The first line has no earlier hero to dim.
            if (indexDialog > 0)
            {
                DeactivatePreviousHero();
            }
            ActivateCurrentHero();
            UpdateButtons();
        }

        public void ShowPrevDialog()
        {
            // Needs indexDialog above 0 beforehand; UpdateButtons enables the back button only
            // then.
            indexDialog--;
            movingForward = false;
            DeactivatePreviousHero();
            ActivateCurrentHero();
            UpdateButtons();
        }

        public void ShowLastDialog()
        {
            // Before the last line, this steps forward through every remaining line so each text
            // gets filled in. On the last line, the same call closes the dialog.
            if (indexDialog != textPrefabs.Count - 1)
            {
                while (indexDialog < textPrefabs.Count - 1)
                {
                    ShowNextDialog();
                }
                UpdateButtons();
            }
            else
            {
                CloseDialogWithView();
            }
        }

        private void DestroyBackground()
        {
            Object.Destroy(background);
        }

        /// <summary>
        /// Records nothing as seen, so an after-level dialog closed this way shows again on the
        /// next check.
        /// </summary>
        public void CloseDialogWithoutView()
        {
            CloseDialog();
        }

        public void CloseDialogWithView()
        {
            // Only after-level dialogs are marked as seen, and the Unity object test requires a
            // config to be set.
            if (currentDialogConfig && currentActivate == Activate.AFTER_LEVEL)
            {
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SavePersistentResourceCount("dialog " + currentDialogConfig.LevelNum, 1f);
            }
            CloseDialog();
        }

        private void CloseDialog()
        {
            _window.SetActive(value: false);
            uiCanvas.SetActive(value: true);
            // Resets the line index, container and text blocks so the next set starts fresh.
            indexDialog = -1;
            parentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -2700f);
            foreach (GameObject item in textPrefabs)
            {
                Object.Destroy(item);
            }
            textPrefabs.Clear();
            DestroyBackground();
            SceneSingleton<EventManager>.Instance.DispatchEvent(new DialogEvent(DialogEventType.Hide, indexDialogSet));
            // A before-level dialog starts the selected level once it closes, whichever close
            // method was used.
            if (currentDialogConfig && currentDialogConfig.Activate == Activate.BEFORE_LEVEL)
            {
                map.PlayLevel();
            }
        }

        private void SequenceAppend(GameObject panel, TextMeshProUGUI textName, TextMeshProUGUI textDialog, float alpha)
        {
            // A sequence that has already run or ended takes no more tweens: it is killed, and the
            // fades are then appended to a new sequence. One made in this step collects them all.
            if (!sequenceText.IsActive() || sequenceText.Elapsed() > 0f)
            {
                sequenceText.Kill();
                sequenceText = DOTween.Sequence();
            }
            sequenceText.Append(panel.GetComponent<Image>().DOFade(alpha, 0.2f));
            sequenceText.Append(textName.DOFade(alpha, 0.2f));
            sequenceText.Append(textDialog.DOFade(alpha, 0.2f));
        }

        private void ShowText(DialogMap dialog, GameObject panel, TextMeshProUGUI textName, TextMeshProUGUI textDialog)
        {
            // Going back, the block keeps the text that was filled in when it was first shown.
            if (movingForward)
            {
                textDialog.text = SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(dialog.Text);
                textName.text = SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(dialog.Hero.ToString());
            }
            SequenceAppend(panel, textName, textDialog, 1f);
        }

        private void HideOldText(GameObject panel, TextMeshProUGUI textName, TextMeshProUGUI textDialog)
        {
            SequenceAppend(panel, textName, textDialog, 0f);
        }

        private void LightenOldText(GameObject panel, TextMeshProUGUI textName, TextMeshProUGUI textDialog)
        {
            SequenceAppend(panel, textName, textDialog, 0.7f);
        }

        private void ActivateCurrentText(DialogMap dialog)
        {
            // Hero11 and Hero12 speak in the left panel, Hero21 and Hero22 in the right. The flags
            // record which side later dimming and hiding use.
            DialogText currentText = textPrefabs[indexDialog].GetComponent<DialogText>();
            switch (dialog.HeroPos)
            {
                case HeroPos.hero11:
                case HeroPos.hero12:
                    currentText.leftActive = true;
                    currentText.rightActive = false;
                    ShowText(dialog, currentText.Left, currentText.LeftTextName, currentText.LeftTextDialog);
                    break;
                case HeroPos.hero21:
                case HeroPos.hero22:
                    currentText.leftActive = false;
                    currentText.rightActive = true;
                    ShowText(dialog, currentText.Right, currentText.RightTextName, currentText.RightTextDialog);
                    break;
            }
            // The line before the current one stays visible at alpha 0.7.
            int previousIndex = indexDialog - 1;
            if (previousIndex >= 0)
            {
                DialogText previousText = textPrefabs[previousIndex].GetComponent<DialogText>();
                if (previousText.leftActive)
                {
                    LightenOldText(previousText.Left, previousText.LeftTextName, previousText.LeftTextDialog);
                }
                else
                {
                    LightenOldText(previousText.Right, previousText.RightTextName, previousText.RightTextDialog);
                }
            }
            int hiddenIndex = (movingForward ? (indexDialog - 2) : (indexDialog + 1));
            if (hiddenIndex >= 0)
            {
                DialogText hiddenText = textPrefabs[hiddenIndex].GetComponent<DialogText>();
                if (hiddenText.leftActive)
                {
                    HideOldText(hiddenText.Left, hiddenText.LeftTextName, hiddenText.LeftTextDialog);
                }
                else
                {
                    HideOldText(hiddenText.Right, hiddenText.RightTextName, hiddenText.RightTextDialog);
                }
            }
        }

        private void SequenceAppend(Image image, Color color, Transform transform, Vector3 scale)
        {
            // Colour and scale use separate sequences, so a portrait's recolour and rescale run
            // together, while steps within each sequence run one after another.
            if (!sequenceColorHero.IsActive() || sequenceColorHero.Elapsed() > 0f)
            {
                sequenceColorHero.Kill();
                sequenceColorHero = DOTween.Sequence();
            }
            sequenceColorHero.Append(image.DOColor(color, 0.5f));
            if (!sequenceScaleHero.IsActive() || sequenceScaleHero.Elapsed() > 0f)
            {
                sequenceScaleHero.Kill();
                sequenceScaleHero = DOTween.Sequence();
            }
            sequenceScaleHero.Append(transform.DOScale(scale, 0.5f));
        }

        private void ActivateCurrentHero()
        {
            // The dialog window replaces the map UI canvas while a line is shown.
            _window.SetActive(value: true);
            uiCanvas.SetActive(value: false);
            // New sequences are made for every step; the dimming in DeactivatePreviousHero, which
            // runs first, gets new ones from the checks above.
            sequenceText = DOTween.Sequence();
            sequenceColorHero = DOTween.Sequence();
            sequenceScaleHero = DOTween.Sequence();
            DOTween.Sequence().Append(parentText.GetComponent<RectTransform>().DOAnchorPosY((parentPosition + (indexDialog + 1) * stepPosition2).y, 0.5f).SetEase(Ease.InFlash));
            DialogMap dialogMap = currentDialogSet.Dialogs[indexDialog];
            // The speaker's portrait switches to this line's emotion image.
            _dialogImages[(int)dialogMap.HeroPos].sprite = dialogMap.EmotionImage;
            SequenceAppend(_dialogImages[(int)dialogMap.HeroPos], activeColor, _dialogImages[(int)dialogMap.HeroPos].gameObject.transform, activeScale);
            ActivateCurrentText(dialogMap);
        }

        private void DeactivatePreviousHero()
        {
            // Finds the hero of the line just left: the previous line when moving forward, the
            // next one when moving back.
            int index = (movingForward ? (indexDialog - 1) : (indexDialog + 1));
            DialogMap dialogMap = currentDialogSet.Dialogs[index];
            _dialogImages[(int)dialogMap.HeroPos].sprite = dialogMap.EmotionImage;
            SequenceAppend(_dialogImages[(int)dialogMap.HeroPos], inactiveColor, _dialogImages[(int)dialogMap.HeroPos].gameObject.transform, inactiveScale);
        }

        private void OnDestroy()
        {
            // The null check lets this run when the event manager is already gone.
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelUnlockEvent>(OnLevelUnlock);
        }
    }
}
