using System.Collections;
using UnityEngine;

public class IconIndicator : MonoBehaviour
{
    [SerializeField] 
    private SpriteRenderer spriteIcon;
    [SerializeField] 
    private AnimationCurve curve;
    
    private bool _isIndicator;
    
    public bool IsIndicator
    {
        set =>_isIndicator = value;
    }

    private void Start()
    {
        #if !UNITY_EDITOR
        StartCoroutine(StartIndicator());
        #endif
    }

    private IEnumerator StartIndicator()
    {
        yield return new WaitUntil(()=>_isIndicator);

        #if !UNITY_EDITOR
        float time = 0;

        const float goTime = 0.5f;
        var value = 0f;
        
        while (time < goTime)
        {
            time += Time.deltaTime;
            value = time / goTime;
            spriteIcon.transform.localScale = Vector3.one *curve.Evaluate(value);
            yield return null;
        }
        #endif
        
        _isIndicator = false;
        
        StartCoroutine(StartIndicator());
    }
}
