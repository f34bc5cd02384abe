/*
 * On Awake, writes id (1 to 3 in the Inspector) to the Animator's Animation integer parameter.
 */
using UnityEngine;

public class AnimationSetter : MonoBehaviour
{
    public string key = "Animation";
    [Range(1, 3)]
    public int id;

    private void Awake()
    {
        GetComponent<Animator>().SetInteger("Animation", id);
    }
}
