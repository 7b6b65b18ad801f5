/*
 * Plays through a list of animator controllers on this object's Animator. On Awake a coroutine
 * swaps in each controller, waits 1.5 s, then fires every parameter as a trigger, 1.5 s apart,
 * resetting position each time. SetAnimator can append every character's controller from the
 * serialized master to that list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;

public class AnimationRecorder : MonoBehaviour
{
    [SerializeField]
    List<string> triggers;
    [SerializeField]
    private List<RuntimeAnimatorController> animationClips = new List<RuntimeAnimatorController>();
    [SerializeField]
    private CHAR.CharaMaster charamaster;


    public void SetAnimator()
    {
        // Appends without clearing, so calling it twice lists every controller twice.
        foreach (var item in charamaster.Charas)
        {
            animationClips.Add(item.ANIMATOR_CONTROLLER);
        }
    }

    private void Awake()
    {
        StartCoroutine(StartAnimation());
    }

    /// <summary>
    /// Timing example: a controller with 4 parameters takes 1.5 + 4 × 1.5 = 7.5 s before the next
    /// one is swapped in.
    /// </summary>
    private System.Collections.IEnumerator StartAnimation()
    {
        for (int i = 0; i < animationClips.Count; i++)
        {
            var clip = animationClips[i];

            gameObject.GetComponent<Animator>().runtimeAnimatorController = clip;
            yield return new WaitForSeconds(1.5f);


            List<string> enabletriggers = new List<string>();
            // Takes the names of all parameters, not only triggers, and passes each to SetTrigger.
            enabletriggers = gameObject.GetComponent<Animator>().parameters.Select(param => param.name).ToList();

            foreach (var trigger in enabletriggers)
            {
                // Pending triggers are reset before each new one, so only the current trigger can
                // fire.
                ResetTriggers(gameObject.GetComponent<Animator>());
                // Returns the object to local origin so each animation starts from the same spot.
                gameObject.transform.localPosition = new Vector3(0, 0);
                gameObject.GetComponent<Animator>().SetTrigger(trigger);
                yield return new WaitForSeconds(1.5f);
            }
        }

    }

    /// <summary>
    /// Resets only parameters of Trigger type; bools, floats and ints keep their values.
    /// </summary>
    public void ResetTriggers(Animator self)
    {
        foreach (AnimatorControllerParameter parameter in self.parameters)
        {
            if (parameter.type == AnimatorControllerParameterType.Trigger)
            {
                self.ResetTrigger(parameter.name);
            }
        }
    }
}
