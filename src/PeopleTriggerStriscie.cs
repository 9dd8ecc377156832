using UnityEngine;

public class PeopleTriggerStriscie : MonoBehaviour
{

    /// <summary>
    /// One flag covers every collider not tagged "Auto". Any one of them leaving clears it, even if
    /// others are still inside.
    /// </summary>
    public bool peopleSuStriscie;


    //OnTriggerEnter is called whenever an GameObject (A) with a rigidbody collides with another GameObject (B) with a collider attached, the OnTriggerEnter function is called BY physics engine on GameObject A. 
    private void OnTriggerEnter(Collider other)
    {
        // An entering "Auto" stops (Speed 0) only while the flag is set.
        if (other.transform.CompareTag("Auto") && peopleSuStriscie == true)
        {
            other.transform.GetComponentInParent<Animator>().SetFloat("Speed", 0);
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.transform.CompareTag("Auto") == false)
        {
            peopleSuStriscie = true;
        }
        // A staying "Auto" gets Speed 1 in each physics step while the flag is clear.
        if (other.transform.CompareTag("Auto") == true && peopleSuStriscie == false)
        {
            other.transform.GetComponentInParent<Animator>().SetFloat("Speed", 1);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.transform.CompareTag("Auto") == false)
        {
            peopleSuStriscie = false;
        }

    }
}
