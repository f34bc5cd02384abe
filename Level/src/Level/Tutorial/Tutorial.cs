/*
 * Holds one tutorial step's inspector-set data and exposes it as read-only properties: a localized
 * text key, display flags, a position, an image, tags, restricted tasks and the triggers that
 * close the step.
 */
using Belmera.Common.Localization;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Tags;
using System;
using System.Collections.Generic;
using UnityEngine;
using Belmera.Game.Level;
using Belmera.Common.Events;

namespace Level.Tutorial
{
	[Serializable]
	public class Tutorial : LevelCondition
	{
		[SerializeField, LocalizationKey] private string _text;
		[SerializeField] private bool skipClickBackground;
		[SerializeField] private bool noCancelable;
		[SerializeField] private Position _position;
		[SerializeField] private Sprite _image;
		[SerializeField] private TagCollection _tagCollection;
		[SerializeField] private Belmera.Game.TaskManagement.Task[] _restrictedTasks;

		/// <summary>
		/// As the inspector header states, the step ends as soon as any one trigger in this list
		/// fires, not when all have fired.
		/// </summary>
		[Header("Шаг туториала закончится при срабатывании ХОТЯ БЫ ОДНОГО триггера:")]
		[SerializeField]
		private List<BaseTrigger> _closeTriggers;

		public string Text => _text;
		public bool SkipClickBackground => skipClickBackground;
		public bool NoCancelable => noCancelable;
		public TagCollection TagCollection => _tagCollection;
		public Position Position => _position;
		public Sprite Image => _image;
		public Belmera.Game.TaskManagement.Task[] RestrictedTasks => _restrictedTasks;
		public List<BaseTrigger> CloseTriggers => _closeTriggers;
	}
}
