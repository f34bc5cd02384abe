/*
 * Shows a progress bar under the level object the pointer hovers, or under the target of a
 * replaced task, and fills it from that object's work or producer progress. The GameObject's
 * active state serves as the shown flag, and _currentLevelObject limits work and producer events
 * to the object on display. Start registers four event listeners and then deactivates the bar.
 * Hover exit, task failure, an in-progress event or a short work time hide it again.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Producer.ObjectProducer;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
	public class WorkProgressDrawer : MonoBehaviour
	{
		[SerializeField] private GameObject _workProgress;
		[SerializeField] private Image _bar;
		private LevelObject _currentLevelObject;

		private void Start()
		{
			SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<WorkComponentEvent>(OnWorkComponentEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
			SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
			gameObject.SetActive(false);
		}

		private void OnTaskEvent(TaskInQueueEvent taskInQueueEvent)
		{
			if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskReplace)
			{
				// Start deactivates the drawer, and Unity cannot start a coroutine on an inactive
				// GameObject, so the coroutine runs on the Level singleton instead.
				SceneSingleton<Belmera.Game.Level.Level>.Instance.StartCoroutine(DelayedTaskShow(taskInQueueEvent.Target));
			}
			else if (taskInQueueEvent.EventSubtype == TaskManagerEventType.TaskFail)
			{
				Hide();
			}
		}

		IEnumerator DelayedTaskShow(TaskInQueue taskInQueue)
		{
			yield return new WaitForEndOfFrame();
			var workComponent = taskInQueue.Target.GetComponent<WorkComponent>();
			if (workComponent != null)
			{
				// Work under one second gets no bar, matching UpdateWorkComponent, which hides the
				// bar in that case.
				if (workComponent.WorkTime >= 1)
				{
					Show(taskInQueue.Target);
				}
			}
		}

		private void OnDestroy()
		{
			// Instance is null-checked because the event manager may already be gone when this
			// object is destroyed.
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
			SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
			SceneSingleton<EventManager>.Instance
				?.RemoveEventListener<WorkComponentEvent>(OnWorkComponentEvent);
			SceneSingleton<EventManager>.Instance
				?.RemoveEventListener<ObjectProducerEvent>(OnProducerComponentEvent);
		}

		private void OnProducerComponentEvent(ObjectProducerEvent objectProducerEvent)
		{
			if (objectProducerEvent.Target.LevelObject != _currentLevelObject)
				return;

			// An in-progress event hides the bar, and every other subtype for the shown object
			// refreshes the fill.
			if (objectProducerEvent.EventSubtype == ObjectProducerEventType.ProductInProgress)
			{
				Hide();
				return;
			}

			UpdateProducerComponent(objectProducerEvent.Target);
		}

		private void OnWorkComponentEvent(WorkComponentEvent workComponentEvent)
		{
			if (workComponentEvent.Target.LevelObject != _currentLevelObject)
				return;

			if (workComponentEvent.EventSubtype == WorkComponentEventType.WorkInProgress)
			{
				Hide();
				return;
			}

			UpdateWorkComponent(workComponentEvent.Target);
		}

		private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
		{
			// Hover enter is handled only while hidden and hover exit only while shown, so
			// hovering another object while the bar is up does not move it.
			if (!isActiveAndEnabled && (levelMouseEvent.EventSubtype == LevelMouseEventType.HoverEnterLevelObject))
			{
				LevelObject levelObject = levelMouseEvent.Target as LevelObject;
				if (levelObject == null)
					return;

				WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();
				ObjectProducerComponent producerComponent = levelObject.GetComponent<ObjectProducerComponent>();

				// An object with neither an active work component nor an active producer gets no
				// bar.
				if ((workComponent == null || !workComponent.Active) &&
				    (producerComponent == null || !producerComponent.Active))
				{
					return;
				}

				Show(levelObject);
				// Both updates return early on a missing or inactive component. When both are
				// active, the producer's progress is written last and wins.
				UpdateWorkComponent(workComponent);
				UpdateProducerComponent(producerComponent);
			}
			else if (isActiveAndEnabled && (levelMouseEvent.EventSubtype == LevelMouseEventType.HoverExitLevelObject))
			{
				Hide();
			}
		}

		private void Show(LevelObject levelObject)
		{
			// The fill is reset before activation so the previous object's progress does not
			// appear.
			_bar.fillAmount = 0;
			gameObject.SetActive(true);
			_currentLevelObject = levelObject;
			// Placement uses the WorkComponent work point; an object with only a producer
			// component has none, and the bar goes under the object itself.
			WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();
			Vector3 point = workComponent != null ? workComponent.GetWorkpoint().Position : levelObject.transform.position;
			Debug.Log(point);
			transform.position =
				Camera.main.WorldToScreenPoint(point + Vector3.down * 0.4f);
			RectTransform rt = this.transform as RectTransform;
			RectTransform pRt = this.transform.parent.transform as RectTransform;
			Vector3 pos = rt.localPosition;
			Vector3 minPosition = pRt.rect.min - rt.rect.min;
			Vector3 maxPosition = pRt.rect.max - rt.rect.max;

			// Only y is clamped, keeping the bar inside the parent rect with 150 units spare at
			// the top. With a parent rect from -540 to 540 and a bar rect from -20 to 20, y is
			// held between -520 and 370.
			pos.y = Mathf.Clamp(rt.localPosition.y, minPosition.y, maxPosition.y - 150);
			rt.localPosition = pos;
		}

		private void UpdateWorkComponent(WorkComponent workComponent)
		{
			if (workComponent == null || !workComponent.Active)
				return;

			if (workComponent.WorkTime < 1)
			{
				Hide();
				return;
			}

			_bar.fillAmount = workComponent.WorkProgress;
		}

		private void UpdateProducerComponent(ObjectProducerComponent producerComponent)
		{
			if (producerComponent == null || !producerComponent.Active)
				return;

			_bar.fillAmount = producerComponent.Progress;
		}

		private void Hide()
		{
			// Clearing the object makes later work and producer events for it fail the match in
			// the handlers.
			_currentLevelObject = null;
			gameObject.SetActive(false);
		}
	}
}
