/*
 * At start, invokes one of two events depending on the baby data's male flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class SexActions : ExtendedMonoBehaviour
{
    public UnityEvent whenMale, whenFemale;

    void Start()
    {
        if (DataType<BabyData>().male) whenMale.Invoke();
        else whenFemale.Invoke();
    }
}
