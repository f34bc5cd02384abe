/*
 * Runs a stack of modal windows shared by all Window instances. Showing a window hides the current
 * one and remembers it. Closing a window shrinks it away and then reopens the last remembered one,
 * so with A open, showing B and then closing B brings A back.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Window : MonoBehaviour
{
    private static Stack<Window> _windowsStack;
    public static Window CurrentWindow;

    [SerializeField] protected GameObject _window;

    private bool _animationComplete;

    public virtual void Show()
    {
        if (CurrentWindow != null)
        {
            _windowsStack ??= new Stack<Window>();
            _windowsStack.Push(CurrentWindow);
            // Hiding with false leaves CurrentWindow and the stack untouched, since the new window
            // takes over right after.
            CurrentWindow.AnimatedHide(false);
        }

        CurrentWindow = this;

        AnimatedShow();
    }

    protected virtual void OnDestroy()
    {
        // Destroying any window empties the shared stack and clears CurrentWindow, whichever
        // window was current.
        _windowsStack?.Clear();
        CurrentWindow = null;
    }

    public virtual void Close()
    {
        AnimatedHide(true);
    }

    private void AnimatedShow()
    {
        _animationComplete = false;
        _window.SetActive(true);
        var sequence = DOTween.Sequence();
        _window.transform.localScale = Vector3.zero;
        sequence.Append(_window.transform.DOScale(1f, 0.1f));
        // Escape is ignored until this callback runs, at the end of the 0.1 second scale-up.
        sequence.AppendCallback(() => { _animationComplete = true; });
        sequence.Play();
    }

    private void AnimatedHide(bool nextFromStack)
    {
        var sequence = DOTween.Sequence();
        sequence.Append(_window.transform.DOScale(0f, 0.1f));
        sequence.AppendCallback(() =>
        {
            _window.SetActive(false);
            if (!nextFromStack)
                return;
            // Cleared first so that when the stack is empty, no window counts as current.
            CurrentWindow = null;
            if (_windowsStack != null && _windowsStack.Count > 0)
            {
                CurrentWindow = _windowsStack.Pop();
                CurrentWindow.AnimatedShow();
            }
        });
        sequence.Play();
    }

    protected void Update()
    {
        // Each window checks its own panel, so only a visible window reacts to Escape.
        if (_window.activeInHierarchy && _animationComplete && Input.GetKeyUp(KeyCode.Escape))
        {
            Close();
        }
    }
}
