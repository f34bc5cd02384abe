/*
 * Initializes DOTween in safe mode with error-only logging. It then starts two endless yoyo
 * tweens, each shifting a cube by (-2, 2, 0) from its start: one uses the DOMove shortcut and one
 * the generic getter/setter form.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
	public Transform cubeA;
	public Transform cubeB;
	private void Start()
	{
		DOTween.Init(recycleAllByDefault: false, useSafeMode: true, logBehaviour: LogBehaviour.ErrorsOnly);
		cubeA.DOMove(new Vector3(-2f, 2f, 0f), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);
		DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2f, 2f, 0f), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);
	}
}
