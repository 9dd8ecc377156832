/*
 * Spawns one `Baby` prefab under this object and sets it up from a weighted random pick among
 * `babyData`. `Start` chooses an entry with probability in proportion to its weight. `CreateBaby`
 * then gives the instance the `onBabyCreated` event, a backdated creation time and the appearance
 * data. `OnValidate` fills newly added array slots with defaults of weight 1 and keeps
 * `totalWeight` in sync.
 */
using UnityEngine;
using UnityEngine.Events;

public class InstantiateBaby : ExtendedMonoBehaviour
{
    public Baby baby;
    public CompleteBabyData[] babyData;
    public UnityEvent onBabyCreated;

    [SerializeField, HideInInspector]
    int combinationCounter;

    [SerializeField, HideInInspector]
    float totalWeight;
    Baby babyInstance;
    Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        if(babyData.Length == 0)
        {
            return;
        }
        babyInstance = Instantiate(baby.gameObject, transform).GetComponent<Baby>();
        // With weights 1, 1 and 2 the total is 4. A draw of 2.5 subtracts 1 and 1, leaving 0.5,
        // which is below 2, so the third entry is chosen.
        double randomWeight = (r.NextDouble() * totalWeight);
        if (babyData.Length > 1)
        {
            foreach (CompleteBabyData babyData in babyData)
            {
                if(randomWeight >= babyData.weight)
                {
                    randomWeight -= babyData.weight;
                }
                else
                {
                    CreateBaby(babyData);
                    return;
                }
            }
        }
        // Handles the single-entry case, and serves as a fallback if the loop picks no entry.
        CreateBaby(babyData[babyData.Length-1]);
        return;
    }

    void CreateBaby(CompleteBabyData babyData)
    {
        babyInstance.onBabyCreated = onBabyCreated;
        babyInstance.babyStatusData = new BabyStatusData
        {
            creationTime = System.DateTime.Now - new System.TimeSpan(babyData.gameDays * System.TimeSpan.TicksPerHour)
        };
        babyInstance.SetupBaby(babyData.babyData, babyData.dressingData);
    }

    void CalculateTotalWeight()
    {
        totalWeight = 0;
        foreach (CompleteBabyData babyData in babyData)
        {
            totalWeight += babyData.weight;
        }
    }

    void OnValidate()
    {
        for (int i = combinationCounter; i < babyData.Length; i++)
        {
            babyData[i] = new CompleteBabyData();
        }
        combinationCounter = babyData.Length;
        CalculateTotalWeight();
    }
    /// <summary>
    /// One generator is shared by every instance.
    /// </summary>
    static System.Random r = new System.Random();
}

[System.Serializable]
public class CompleteBabyData
{
    public float weight;
    public int gameDays;
    public BabyData babyData;
    public CharacterManageDresses.DressingData dressingData;

    public CompleteBabyData()
    {
        // Default weight 1 makes a new entry as likely as any other default entry.
        weight = 1f;
    }
}
