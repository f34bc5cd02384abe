/*
 * Builds a demo sequence: move up while rotating, then squash on Y. A relative X move covering the
 * whole run starts at time zero, and the sequence plays four times as a yoyo.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class Sequences : MonoBehaviour
{
	public Transform target;

	private void Start()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(target.DOMoveY(2f, 1f));
		sequence.Join(target.DORotate(new Vector3(0f, 135f, 0f), 1f));
		sequence.Append(target.DOScaleY(.2f, 1f));
		// Duration is read before Insert, so the X move lasts the 2 seconds of the two appended
		// steps.
		sequence.Insert(0, target.DOMoveX(4, sequence.Duration()).SetRelative());
		sequence.SetLoops(4, LoopType.Yoyo);
	}
}
