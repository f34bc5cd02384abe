/*
 * Serializable skin choices numbered 0 to 2, with STANDART as the default.
 */
using System;
namespace Profile {
	[Serializable]
	public enum SkinType {
		STANDART,
		THIEF,
		RICH
	}
}
