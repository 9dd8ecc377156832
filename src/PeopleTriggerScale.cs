using UnityEngine;

public class PeopleTriggerScale : MonoBehaviour
{

    private Animator animMan;

    // Use this for initialization
    void Start()
    {
        this.animMan = this.GetComponent<Animator>();
    }

    //OnTriggerEnter is called whenever an GameObject (A) with a rigidbody collides with another GameObject (B) with a collider attached, the OnTriggerEnter function is called BY physics engine on GameObject A. 
    private void OnTriggerEnter(Collider other)
    {
        // Sets "Scale" on entering a trigger tagged Scale, and "Walk" on leaving it.
        if (other.gameObject.CompareTag("Scale"))
        {
            this.animMan.SetTrigger("Scale");
        }

    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Scale"))
        {
            this.animMan.SetTrigger("Walk");

        }
    }



}
