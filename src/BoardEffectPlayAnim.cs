/*
 * Fires a trigger on the next animator in the list at each mouse release, looping back to the
 * first one unless PlayOnce stops it after the last.
 */
using UnityEngine;
using SynoNix;

public class BoardEffectPlayAnim : MonoBehaviour
{
    public Animator[] Animators;
    public bool PlayOnce;
    public string TriggerName = "Play";

    private int animatorIndex;

    //-------------------------

    public void OnMouseUp()
    {
        // With three animators, clicks one to three fire indexes 0, 1 and 2. With PlayOnce the
        // index stays at 3 and later clicks return here. An empty array also returns on the first
        // click.
        if(animatorIndex == Animators.Length)
        {
            return;   
        }

        Animators[animatorIndex].SetTrigger(TriggerName);
        animatorIndex++;

   
        if(animatorIndex == Animators.Length && !PlayOnce)
        {
            animatorIndex = 0;
        }
    }
}
