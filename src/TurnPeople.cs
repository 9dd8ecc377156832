/*
 * Fires a random Left or Right trigger on the Animator of a person tagged Uomo or Donna entering
 * the trigger.
 */
using UnityEngine;

public class TurnPeople : MonoBehaviour
{

    readonly string[] direzione = { "Left", "Right" };

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Uomo" || other.tag == "Donna")
        {
            // Integer Random.Range excludes the maximum, so the index is 0 or 1.
            var rndDirezione = direzione[Random.Range(0, direzione.Length)];

            ScalaHuman human =
                            other.gameObject.GetComponent<ScalaHuman>();
            // hit is set on the first turn, so later entries are ignored while it stays set.
            if (!human.hit)
            {
                human.hit = true;
                Animator animator =
                            other.gameObject.GetComponent<Animator>();
                animator.SetTrigger(rndDirezione);
            }
        }
    }
}
