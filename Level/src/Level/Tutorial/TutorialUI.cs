/*
 * Displays tutorial popups from the level config and places arrows over scene objects or UI. Init
 * reads the level's tutorial conditions, starts each one listening, and subscribes to four event
 * types. A LevelConditionEvent for a tutorial not shown yet calls ShowTutorial. ShowTutorial fills
 * the window, picks arrow targets by the tutorial's tags, records in _arrowsByObjects which arrow
 * marks which object, and dispatches a Show event with the tutorial's index. An arrow is cleared
 * when its object is destroyed, loses a task, or (for Gizborn objects under restricted tasks)
 * reports a change. HideTutorial then runs once no arrows remain, when a close trigger stops, or
 * on a background click.
 */
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Level.Tutorial
{
    public class TutorialUI : SceneSingleton<TutorialUI>
    {
        [SerializeField]
        private RectTransform _window;
        [SerializeField]
        private List<Image> _images;
        [SerializeField]
        private List<TextMeshProUGUI> _texts;
        [SerializeField]
        private RectTransform[] _arrows;
        [SerializeField]
        private GameObject _closeButton;
        [SerializeField]
        private AudioData _sound;

        [SerializeField]
        private GameObject _arrowGoodDeeds1;
        [SerializeField]
        private GameObject _arrowGoodDeeds2;
        [SerializeField]
        private GameObject _arrowAbil1;

        /// <summary>
        /// The tutorial on screen, or null when none is shown. HideTutorial returns early while it
        /// is null.
        /// </summary>
        private Tutorial _currentTutorial;
        private List<Belmera.Game.LevelObject.LevelObject> _levelObjects;
        private Belmera.Game.TaskManagement.Task[] _restrictedTasks;
        /// <summary>
        /// Every tutorial passed to ShowTutorial, including ones the profile check suppressed. A
        /// tutorial listed here is never shown again in this scene.
        /// </summary>
        private List<Tutorial> _showedTutorials;
        /// <summary>
        /// Maps each marked object to the index of its arrow in _arrows. While it is empty, the
        /// task and object event handlers return early.
        /// </summary>
        private Dictionary<Belmera.Game.LevelObject.LevelObject, int> _arrowsByObjects;

        /// <summary>
        /// Handlers started from the current tutorial's CloseTriggers. A Stop event from any one of
        /// them hides the tutorial.
        /// </summary>
        private List<ITriggerHandler> _triggerHandlers;
        private List<Belmera.Game.Level.LevelCondition> _tutorials;
        /// <summary>
        /// Copied from each tutorial as it is shown. Hiding does not reset it, so it keeps the last
        /// shown tutorial's value.
        /// </summary>
        private bool noCancelable = false;

        public bool NoCancelable => noCancelable;

        /// <summary>
        /// Null whenever the content is hidden. Otherwise it holds the current tutorial's
        /// RestrictedTasks.
        /// </summary>
        public Belmera.Game.TaskManagement.Task[] RestrictedTasks => _restrictedTasks;

        /// <summary>
        /// Every entry in the config's Tutorials must be a Tutorial, because the entries are cast
        /// without a check here and in the handlers.
        /// </summary>
        protected override void Init()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);

            _showedTutorials = new List<Tutorial>();
            _levelObjects = new List<Belmera.Game.LevelObject.LevelObject>();
            _arrowsByObjects = new Dictionary<Belmera.Game.LevelObject.LevelObject, int>();
            _triggerHandlers = new List<ITriggerHandler>();
            _tutorials = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Tutorials.ToList();
            if (_tutorials.Count != 0)
            {
                foreach (var tutorial in _tutorials)
                {
                    ((Tutorial)tutorial).StartListen();
                }
            }

            // Starts with the window, the images' container and every arrow turned off.
            HideContent();
        }

        /// <summary>
        /// Only task removals matter. The removed task's Target is looked up as a marked object,
        /// and that object's arrow is turned off. For example, with two marked objects the first
        /// removal leaves one arrow, and the second empties the map and closes the tutorial.
        /// </summary>
        private void OnTaskManagerEvent(TaskInQueueEvent taskInQueueEvent)
        {
            if(taskInQueueEvent.EventSubtype != TaskManagerEventType.Remove || _arrowsByObjects.Count == 0)
            {
                return;
            }

            if (_arrowsByObjects.ContainsKey(taskInQueueEvent.Target.Target) == false)
            {
                return;
            }

            _arrows[_arrowsByObjects[taskInQueueEvent.Target.Target]].gameObject.SetActive(false);
            _arrowsByObjects.Remove(taskInQueueEvent.Target.Target);

            if (_arrowsByObjects.Count == 0)
            {
                HideTutorial();
            }
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // For objects that pass the "Gizborn" tag check, any subtype other than EnterState
            // clears their arrow, but only while the current tutorial has restricted tasks.
            if (levelObjectEvent.Target.TagCollection.Contains("Gizborn".Yield()) && levelObjectEvent.EventSubtype != LevelObjectEventType.EnterState)
            {
                if (_restrictedTasks?.Length >0)
                {
                    if (_arrowsByObjects.ContainsKey(levelObjectEvent.Target) == false)
                    {
                        return;
                    }

                    _arrows[_arrowsByObjects[levelObjectEvent.Target]].gameObject.SetActive(false);
                    _arrowsByObjects.Remove(levelObjectEvent.Target);

                    if (_arrowsByObjects.Count == 0)
                    {
                        HideTutorial();
                    }
                }
            }

            // Once the first block has removed the entry, this second path returns at ContainsKey.
            // Otherwise the destruction of any marked object clears its arrow.
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.Destroy || _arrowsByObjects.Count == 0)
            {
                return;
            }

            if (_arrowsByObjects.ContainsKey(levelObjectEvent.Target) == false)
            {
                return;
            }

            _arrows[_arrowsByObjects[levelObjectEvent.Target]].gameObject.SetActive(false);
            _arrowsByObjects.Remove(levelObjectEvent.Target);

            if (_arrowsByObjects.Count == 0)
            {
                HideTutorial();
            }
        }

        /// <summary>
        /// The event target is matched to a tutorial by reference. The tutorial shows once
        /// CurrentCount reaches NeededCount, or when CurrentCount is zero. For example, with
        /// NeededCount 3, counts 1 and 2 do nothing and 3 shows it. Only the first match is
        /// handled.
        /// </summary>
        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            foreach (var tutorial in _tutorials)
            {
                if (levelConditionEvent.Target == tutorial && _showedTutorials.Contains((Tutorial)tutorial) == false)
                {
                    if (levelConditionEvent.Target.CurrentCount >= ((Tutorial)tutorial).NeededCount || levelConditionEvent.Target.CurrentCount == 0)
                    {
                        ShowTutorial((Tutorial)tutorial);
                        return;
                    }
                }
            }
        }

        public void HideTutorialByClickInBackgound()
        {
            // Positions ordered after Right in the enum ignore background clicks. Right and the
            // positions before it close the tutorial.
            if (_currentTutorial.Position > Position.Right)
            {
                return;
            }

            HideTutorial();
        }

        public void HideTutorial()
        {
            if (_currentTutorial == null)
            {
                return;
            }

            
            HideContent();

            // Close-trigger handlers are stopped and dropped before the current tutorial is
            // cleared.
            if (_triggerHandlers.Count > 0)
            {
                foreach (var handler in _triggerHandlers)
                {
                    handler.Stop();
                }
                _triggerHandlers.Clear();
            }

            var shownTutorial = _currentTutorial;
            // Cleared before the Hide event is dispatched, so a listener that calls back into
            // HideTutorial returns at the null check.
            _currentTutorial = null;

            // The index is the tutorial's position in _tutorials. For example, the third entry
            // gives 2.
            var i = -1;
            foreach (var tutorial in _tutorials)
            {
                i++;
                if(tutorial == shownTutorial)
                {
                    break;
                }
            }

            SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, i));

            // The Level singleton is checked because it can already be gone when this runs.
            if(SceneSingleton<Belmera.Game.Level.Level>.Instance != null)
            {
                SceneSingleton<Belmera.Game.Level.Level>.Instance.IgnoreMouse = false;
            }
        }

        private void HideContent()
        {
            _restrictedTasks = null;

            _window.gameObject.SetActive(false);
            // Arrow rotation is reset because the ability branches in ShowTutorial flip arrow 0 by
            // 180 degrees.
            foreach (var arrow in _arrows)
            {
                arrow.transform.eulerAngles = Vector3.zero;
                arrow.gameObject.SetActive(false);
            }

            _arrowGoodDeeds1.SetActive(false);
            _arrowGoodDeeds2.SetActive(false);

            _arrowAbil1.SetActive(false);
        }

        private void ShowTutorial(Tutorial tutorial)
        {
            // Without a Level nothing is recorded as shown, so the same condition can show the
            // tutorial later.
            if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null)
            {
                return;
            }

            // A tutorial still shown is hidden first, with its close triggers and its Hide event.
            HideTutorial();
            // HideTutorial does nothing when no tutorial is current, so the content is hidden here
            // as well.
            HideContent();

            Tooltip.Instance.Hide();

            // HideContent leaves the map alone, so it is emptied here before new arrows are
            // recorded.
            _arrowsByObjects.Clear();
            _showedTutorials.Add(tutorial);

            // A "tutorial" resource count below float.Epsilon on the active profile suppresses
            // display. The tutorial is still added to _showedTutorials above, so it will not
            // reappear.
            if (ProfileManager.Instance.GetActiveProfile<Profile.CountryHeroesPlayerProfile>().GetPersistentResourceCount("tutorial") < float.Epsilon)
            {
                return;
            }

            _currentTutorial = tutorial;
            _window.gameObject.SetActive(true);

            _restrictedTasks = _currentTutorial.RestrictedTasks;
            // The close button appears only when the tutorial sets SkipClickBackground.
            _closeButton.SetActive(_currentTutorial.SkipClickBackground);

            noCancelable = _currentTutorial.NoCancelable;

            if (tutorial.CloseTriggers != null)
            {
                foreach (var trigger in tutorial.CloseTriggers)
                {
                    var handler = trigger.GetHandler();
                    handler.Start();
                    _triggerHandlers.Add(handler);
                }
            }
            
            // Collects objects whose state is "Fire" and that have at least one task. Arrow i
            // marks object i, so _arrows must have at least as many entries as there are matched
            // objects.
            if (tutorial.TagCollection.Contains("TutorialFire".Yield()))
            {
                _levelObjects.Clear();
                foreach (var lo in SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelObjects)
                {
                    if (lo.CurrentStateName == "Fire")
                    {
                        if (lo.CurrentState.Tasks?.Count > 0)
                        {
                            _levelObjects.Add(lo);
                        }
                    }
                }
                if (_levelObjects.Count > 0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        RectTransform arrow = _arrows[i];
                        try
                        {
                            // The point half a unit above the object's pivot is projected to
                            // screen space with the main camera.
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        catch (Exception ex)
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        arrow.gameObject.SetActive(true);
                        _arrowsByObjects.Add(_levelObjects[i], i);
                    }
                }
            }

            else if (tutorial.TagCollection.Contains("Ability1".Yield()) || tutorial.TagCollection.Contains("Ability2".Yield()))
            {
                // Uses the second BonusButton returned by FindObjectsOfType. Arrow 0 is placed 100
                // units below it and flipped 180 degrees around z. No object is mapped, so only
                // triggers, the close button or a background click close this tutorial.
                Vector3 buttonPos = UnityEngine.Object.FindObjectsOfType<Level.Bonuses.BonusButton>()[1].gameObject.transform.position;
                var arrow = _arrows[0];
                arrow.position = (buttonPos - new Vector3(0, 100));
                arrow.eulerAngles = new Vector3(0, 0, 180);
                arrow.gameObject.SetActive(true);
            }

            else if (tutorial.TagCollection.Contains("Ability3".Yield()))
            {
                // Same placement as the branch above, but on the first BonusButton returned.
                Vector3 buttonPos = UnityEngine.Object.FindObjectsOfType<Level.Bonuses.BonusButton>()[0].gameObject.transform.position;
                var arrow = _arrows[0];
                arrow.position = buttonPos - new Vector3(0,100);
                arrow.eulerAngles = new Vector3(0, 0, 180);
                arrow.gameObject.SetActive(true);
            }
            else if (tutorial.TagCollection.Contains("Goals".Yield()))
            {
                var goals = UnityEngine.Object.FindObjectOfType<LevelGoalsContainer>();
                Vector3 goalsPos = goals.gameObject.transform.position;
                var arrow = _arrows[0];
                // Subtracting (0, -120) puts the arrow 120 units above the goals container.
                arrow.position = goalsPos - new Vector3(0, -120);
                arrow.gameObject.SetActive(true);
            }


            else if (tutorial.TagCollection.Contains("Good1".Yield()))
            {
                // These dedicated arrows have no entry in the map, so no object event turns them
                // off. HideContent does.
                _arrowGoodDeeds1.SetActive(true);
            }

            else if (tutorial.TagCollection.Contains("Good2".Yield()))
            {
                _arrowGoodDeeds2.SetActive(true);
            }

            else if (tutorial.TagCollection.Contains("Fire".Yield()))
            {
                // Points at the first object found in state "Fire". If none is in that state,
                // firePos stays zero and the arrow marks the world origin.
                var levelObjects = UnityEngine.Object.FindObjectsOfType<Belmera.Game.LevelObject.LevelObject>();
                Vector3 firePos = Vector3.zero;
                foreach (var item in levelObjects)
                {
                    if (item.CurrentStateName == "Fire")
                    {
                        firePos = item.gameObject.transform.position;
                        break;
                    }
                }
                RectTransform arrow = _arrows[0];
                try
                {
                    arrow.position = Camera.main.WorldToScreenPoint(firePos + Vector3.up / 2f);
                }
                catch (Exception ex)
                {
                    arrow.position = Camera.main.WorldToScreenPoint(firePos + Vector3.up / 2f);
                }
                arrow.gameObject.SetActive(true);
            }

            else if(tutorial.TagCollection.Contains("Hero".Yield()) && ((CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).LevelNum == "5")
            {
               
                // This branch applies only when LevelNum is "5". On other levels a Hero-tagged
                // tutorial falls through to the later branches. Objects in "Catched" state are
                // skipped, but the arrow index stays equal to the object index. For example, with
                // A (Catched) and B, arrow 1 marks B and arrow 0 stays hidden.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                if (_levelObjects.Count>0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        if (_levelObjects[i].CurrentStateName == "Catched")
                        {Debug.Log($"THIS IS i{i}");
                        continue;}
                        RectTransform arrow = _arrows[i];
                        try
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        catch (Exception ex)
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        arrow.gameObject.SetActive(true);
                        _arrowsByObjects.Add(_levelObjects[i], i);
                    }
                }
            }
            else if(tutorial.TagCollection.Contains("ProductionBuilding".Yield()) && ((CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).LevelNum == "12")
            {

                // Applies only on level "12". Only the leading run of objects in "Fire" is marked,
                // and the loop stops at the first object in any other state. For example, Fire,
                // Fire, Idle, Fire marks objects 0 and 1 only.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                if (_levelObjects.Count > 0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        if (_levelObjects[i].CurrentStateName == "Fire")
                        { Debug.Log($"THIS IS FIRE{i}"); 
                            RectTransform arrow = _arrows[i];
                            try
                            {
                                arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                            }
                            catch (Exception ex)
                            {
                                arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                            }
                            arrow.gameObject.SetActive(true);
                            _arrowsByObjects.Add(_levelObjects[i], i);
                            continue;}
                        else break;
                    }
                    
                }
            }
            else if(tutorial.TagCollection.Contains("Generator".Yield()) && ((CountryHeroesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).LevelNum == "17")
            {

                // Applies only on level "17". Same leading-run rule as above, using the "Smoke"
                // state.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                if (_levelObjects.Count > 0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        if (_levelObjects[i].CurrentStateName == "Smoke")
                        {
                            Debug.Log($"THIS IS SMOKE{i}");
                            RectTransform arrow = _arrows[i];
                            try
                            {
                                arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                            }
                            catch (Exception ex)
                            {
                                arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                            }
                            arrow.gameObject.SetActive(true);
                            _arrowsByObjects.Add(_levelObjects[i], i);
                            continue;
                        }
                        else break;
                    }

                }
            }
            else if (tutorial.TagCollection.Contains("Whithie".Yield()))
            {
                // Marks every matched object, like the default branch, and also starts a timer.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                if (_levelObjects.Count > 0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        RectTransform arrow = _arrows[i];
                        try
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        catch (Exception ex)
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        arrow.gameObject.SetActive(true);
                        _arrowsByObjects.Add(_levelObjects[i], i);
                    }
                }
                // Closes this tutorial after 10 seconds if it is still shown, even if no arrow was
                // cleared.
                StartCoroutine(HideTutorialAfterTime(10, tutorial));
            }
            else if (tutorial.TagCollection.Contains("Kelt_Base_Point".Yield()))
            {
                // The arrow is placed on the GameObject with the Unity tag "Kelt_Base_Point".
                // Nothing is added to the map, so no object event clears this arrow.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                RectTransform arrow = _arrows[0];
                GameObject baseObj = GameObject.FindGameObjectWithTag("Kelt_Base_Point");
                try
                {
                    arrow.position = Camera.main.WorldToScreenPoint(baseObj.transform.position + Vector3.up / 2f);
                }
                catch (Exception ex)
                {
                    arrow.position = Camera.main.WorldToScreenPoint(baseObj.transform.position + Vector3.up / 2f);
                }
                arrow.gameObject.SetActive(true);
           }

            else
            {
                // Every object matched by the tutorial's tags gets an arrow and a map entry. With
                // no matches the map stays empty, and only triggers, the close button or a
                // background click close the tutorial.
                SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
                if (_levelObjects.Count > 0)
                {
                    for (var i = 0; i < _levelObjects.Count; i++)
                    {
                        RectTransform arrow = _arrows[i];
                        try
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        catch (Exception ex)
                        {
                            arrow.position = Camera.main.WorldToScreenPoint(_levelObjects[i].transform.position + Vector3.up / 2f);
                        }
                        arrow.gameObject.SetActive(true);
                        _arrowsByObjects.Add(_levelObjects[i], i);
                    }
                }
            }

            // _images and _texts are parallel lists indexed by the Position enum value. Only the
            // slot at that index is shown and filled with the sprite and the localized text. For
            // example, a Position with value 1 turns on _images[1] and writes _texts[1].
            for (var i = 0; i < _images.Count; i++)
            {
                var image = _images[i];
                if (i == (int)tutorial.Position)
                {
                    image.gameObject.SetActive(true);
                    image.sprite = tutorial.Image;
                    _texts[i].text = SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(tutorial.Text);
                }
                else
                {
                    image.gameObject.SetActive(false);
                }
            }

            // Computes the same index as HideTutorial, so a Show event and its later Hide event
            // carry the same number.
            var j = -1;
            foreach (var iterTutorial in _tutorials)
            {
                j++;
                if (iterTutorial == tutorial)
                {
                    break;
                }
            }
            
            SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, j));
        }

        /// <summary>
        /// Compares by reference so that an older timer cannot close a newer tutorial. For example,
        /// if a tutorial shown at 0 s is hidden at 4 s and another is shown at 6 s, the check at 10
        /// s fails and nothing happens.
        /// </summary>
        IEnumerator HideTutorialAfterTime(float time, Tutorial tutorial)
        {
            yield return new WaitForSeconds(time);
            if (_currentTutorial == tutorial)
            {
                HideTutorial();
            }
        }

        private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            // Three checks must all pass: handlers exist, the event comes from one of them, and
            // its subtype is Stop.
            if (_triggerHandlers.Count <= 0)
            {
                return;
            }

            if (_triggerHandlers.Contains(triggerHandlerEvent.Target) == false)
            {
                return;
            }

            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.Stop)
            {
                return;
            }

            HideTutorial();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);

            // Mirrors Init by stopping every tutorial that Init started listening.
            foreach (var tutorial in _tutorials)
            {
                ((Tutorial)tutorial).StopListen();
            }
        }
    }
}
