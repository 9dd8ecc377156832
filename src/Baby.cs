/*
 * Builds a customised baby character from stored data and keeps it updated while it lives.
 * SetupBaby textures the body and eyes, drives the animator's deformation floats, instantiates and
 * skins the chosen hair, and optionally dresses the baby. SetupClothes replaces the worn outfit
 * instances, skins them onto baseSkeleton and hides the body parts they cover. Both skinning steps
 * pass currentBounds, so GenerateCurrentBounds runs before them, and Update refreshes it when the
 * transform changes. GrowthUpdate then repeatedly reveals teeth and eyebrows and feeds elapsed
 * time into the animator, which is fetched once and shared by every method that sets parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class Baby : ExtendedMonoBehaviour
{
    /// <summary>
    /// Maps clothing ids to prefabs; SetupClothes looks each requested id up here and skips ids it
    /// lacks.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected ObjectSavingReferences dressReferences;

    [Header("Reference to other parts in the baby")]
    public SkinnedMeshRenderer baseSkeleton;
    public GameObject[] followingObjects;
    [Space]
    public Transform[] hideList;
    public Renderer[] bodyParts;
    public Renderer[] otherParts;
    public Transform[] ClothesLayers;
    public TeethCouple[] teethCouples;
    public Renderer[] eyes;
    public GameObject eyebrows;
    public Transform[] bottomReferences;

    [Header("Hair")]
    public GameObject defaultMaleHairModel;
    public Transform defaultMaleHairLayer;
    public HairModel[] maleHairModels;
    public Texture[] maleHairTexture;
    [Space]
    public GameObject defaultFemaleHairModel;
    public Transform defaultFemaleHairLayer;
    public HairModel[] femaleHairModels;
    public Texture[] femaleHairTexture;
    /// <summary>
    /// Alternative hair prefab used when its number equals the baby's HairNumber; a null layer
    /// keeps the gender's default parent.
    /// </summary>
    [Serializable]
    public struct HairModel
    {
        public int number;
        public GameObject model;
        public Transform layer;
    }

    /// <summary>
    /// Two teeth shown once elapsed days reach firstDay and secondDay, in an order GrowthUpdate
    /// picks per couple.
    /// </summary>
    [Serializable]
    public struct TeethCouple
    {
        public SkinnedMeshRenderer toothOne;
        public SkinnedMeshRenderer toothTwo;
        public float firstDay;
        public float secondDay;
    }

    [Header("Other textures")]
    public Texture[] bodyTextures;
    public Texture[] eyeColors;

    [Header("Info to personalize baby")]
    public string[] deformations;
    public float eyebrowsDays = 20;
    /// <summary>
    /// Days at which the animator's Scale float reaches 0 and 1; GrowthUpdate maps linearly between
    /// them without clamping.
    /// </summary>
    public float startingScaleDay = 0;
    public float stoppingScaleDay = 60;

    [Header("Events")]
    public UnityEvent onBabyCreated;

    [HideInInspector]
    public BabyStatusData babyStatusData;

    protected Animator animator;

    protected Dictionary<string, Renderer[]> hideDictionary;

    /// <summary>
    /// Largest tickness among the worn Dressable items; SetupClothes resets it to zero before
    /// dressing.
    /// </summary>
    public float DressesTickness { get; protected set; }
    /// <summary>
    /// Lowest world y of bottomReferences, lowered by thickness times their largest vertical world
    /// scale. Example: references at y 0.2 and 0.1 with scales 1 and 2 and thickness 0.05 give 0.1
    /// - 0.05 * 2 = 0. With no references it falls back to the transform's y.
    /// </summary>
    public float VerticalPosition
    {
        get
        {
            float? min = null , max = null;
            foreach(Transform t in bottomReferences)
            {
                max = max == null ? t.lossyScale.y : Mathf.Max(t.lossyScale.y, (float)max);
                min = min == null ? t.position.y : Mathf.Min(t.position.y, (float)min);
            }
            return (min ?? transform.position.y) - DressesTickness * (max ?? 0);
        }
    }
    /// <summary>
    /// Distance from the pivot down to VerticalPosition.
    /// </summary>
    public float VerticalDisplacement { get { return transform.position.y - VerticalPosition; } }

    // Runtime behaviour
    [Header("Runtime behaviour")]
    public float updateGrowthInterval = 3600;
    public bool saveData = true;
    public bool setupClothes = true;
    public bool grow = true;

    #region Communication utilities
    public void SetupTrigger(string trigger)
    {
        animator = animator ?? baseSkeleton.GetComponentInParent<Animator>();
        animator.SetTrigger(trigger);
    }

    public void SetupInt(string trigger, int i)
    {
        animator = animator ?? baseSkeleton.GetComponentInParent<Animator>();
        animator.SetInteger(trigger,i);
    }
    #endregion

    protected List<GameObject> currentClothes = new List<GameObject>();

    void Start()
    {
        // A status object assigned earlier is kept; only a missing one is taken from DataType.
        babyStatusData = babyStatusData ??  this.DataType<BabyStatusData>();
        SetupBaby(
            babyData: this.DataType<BabyData>(),
            dressingData: setupClothes ? this.DataType<CharacterManageDresses.DressingData>() : null);
    }

    public void SetupBaby(BabyData babyData, CharacterManageDresses.DressingData dressingData)
    {
        animator = animator ?? baseSkeleton.GetComponentInParent<Animator>();

        // Clamping keeps an out-of-range colour on the nearest texture, so colour 7 with four
        // textures uses the last one.
        Texture texture = bodyTextures[Mathf.Clamp(babyData.Color, 0, bodyTextures.Length - 1)];
        foreach (Renderer r in bodyParts)
        {
            r.material.SetTexture("_MainTex", texture);
        }

        // Only pairs present in both arrays are applied; extra names or values are ignored.
        for (int i = 0; i < Mathf.Min(babyData.deformations.Length, deformations.Length); i++)
        {
            animator.SetFloat(deformations[i], babyData.deformations[i]);
        }

        texture = eyeColors[Mathf.Clamp(babyData.EyeNumber, 0, eyeColors.Length - 1)];
        // Bounds must exist before CopyBonesTo below receives them for the hair and following
        // objects.
        GenerateCurrentBounds();
        foreach (Renderer r in eyes)
        {
            r.material.SetTexture("_MainTex", texture);
        }

        GameObject model = babyData.Male ? defaultMaleHairModel : defaultFemaleHairModel;
        HairModel[] models = babyData.Male ? maleHairModels : femaleHairModels;
        Transform defaultLayer = babyData.Male ? defaultMaleHairLayer : defaultFemaleHairLayer;
        // Without a default layer the hair is parented to this transform.
        defaultLayer = defaultLayer ?? transform;
        Transform layer = defaultLayer;
        // The first matching entry wins; with no match the default model and layer are used.
        foreach (HairModel m in models) if (babyData.HairNumber == m.number)
            {
                model = m.model;
                if (m.layer)
                {
                    layer = m.layer;
                }
                break;
            }
        GameObject hair = Instantiate(model.gameObject, layer);
        //Hair material
        Texture[] hairTextures = babyData.Male ? maleHairTexture : femaleHairTexture;
        // Texture index is hairNumber minus one, clamped, so 0 and 1 both pick the first texture
        // and 5 with three textures picks the last.
        Texture hairTexture = hairTextures[Mathf.Clamp(babyData.hairNumber - 1, 0, hairTextures.Length - 1)];
        foreach (Renderer r in hair.GetComponentsInChildren<Renderer>())
        {
            r.material.mainTexture = hairTexture;
        }

        ExtendedSkinnedMeshRenderer.CopyBonesTo(baseSkeleton, hair, currentBounds);
        // Growth runs only when status data exists, since GrowthUpdate reads its creationTime.
        if (babyStatusData != null && grow) StartCoroutine(GrowthUpdate());
        System.Array.ForEach(followingObjects, o => { ExtendedSkinnedMeshRenderer.CopyBonesTo(baseSkeleton, o, currentBounds); });
        if (dressingData != null)
        {
            SetupClothes(dressingData.Dresses);
        }

        onBabyCreated.Invoke();
    }

    /// <summary>
    /// Null when bodyParts and otherParts contain no SkinnedMeshRenderer.
    /// </summary>
    MinMaxBounds? currentBounds;
    void Update()
    {
        // Keeps the bounds passed to later CopyBonesTo calls in step with the baby's current
        // placement.
        if (transform.hasChanged)
        {
            GenerateCurrentBounds();
        }
    }

    void GenerateCurrentBounds()
    {
        // Unions the world-space boxes of every SkinnedMeshRenderer among bodyParts and
        // otherParts, starting from null.
        currentBounds = bodyParts.Concat(otherParts).OfType<SkinnedMeshRenderer>().Aggregate((MinMaxBounds?)null,
                    (bounds, next) =>
                    {
                        Vector3 min = next.rootBone.TransformPoint(next.localBounds.min);
                        Vector3 max = next.rootBone.TransformPoint(next.localBounds.max);
                        // Transforming the corners can swap axes under rotation or negative scale,
                        // so each component is re-sorted before merging.
                        Vector3 _min = Vector3.Min(min, max);
                        Vector3 _max = Vector3.Max(min, max);
                        return new MinMaxBounds
                        {
                            min = bounds == null ? _min : Vector3.Min(((MinMaxBounds)bounds).min, _min),
                            max = bounds == null ? _max : Vector3.Max(((MinMaxBounds)bounds).max, _max)
                        };
                    });
    }

    public void SetupClothes(IEnumerable<string> ids)
    {
        animator = animator ?? baseSkeleton.GetComponentInParent<Animator>();
        // Built once on first call; ToDictionary throws if two hideList entries share a name.
        hideDictionary = hideDictionary ?? hideList.ToDictionary(o => o.name, o => o.GetComponentsInChildren<Renderer>());
        // Previous outfit instances are destroyed so repeated calls replace rather than stack
        // clothes.
        foreach (GameObject clothe in currentClothes) Destroy(clothe);
        currentClothes.Clear();

        GenerateCurrentBounds();

        DressesTickness = 0;

        // Everything previously hidden is shown again, then only the new outfit hides parts.
        foreach (var entry in hideDictionary)
        {
            foreach (Renderer r in entry.Value)
            {
                r.enabled = true;
            }
        }
        foreach (string id in ids)
        {
            {
                GameObject dress = null;
                dressReferences.Objects.TryGetValue(id, out dress);
                if (dress == null) continue;
            }
            // Default parent is the first clothes layer, or this transform when none are set.
            Transform parentTransform = ClothesLayers.Length > 0 ? ClothesLayers[0] : transform;
            GameObject clothe = dressReferences.Objects[id];
            Dressable dressable = clothe.GetComponent<Dressable>();
            if (dressable && !string.IsNullOrEmpty(dressable.layer))
            {
                // A layer name with no matching ClothesLayers entry keeps the default parent.
                parentTransform = ClothesLayers.FirstOrDefault(l => l.name == dressable.layer) ?? parentTransform;
            }
            var g = Instantiate(clothe, parentTransform);
            System.Array.ForEach(g.GetComponentsInChildren<SkinnedMeshRenderer>(), o => ExtendedSkinnedMeshRenderer.CopyBonesTo(baseSkeleton, o, currentBounds));
            currentClothes.Add(g);

            // Items without Dressable are worn but add no thickness and hide nothing.
            if (!dressable) continue;

            DressesTickness = Mathf.Max(DressesTickness, dressable.tickness);

            foreach (var entry in hideDictionary)
            {
                // A part stays hidden if any worn item lists it, regardless of order.
                if (dressable.hideNames.Contains(entry.Key)) foreach (Renderer r in entry.Value)
                    {
                        r.enabled = false;
                    }
            }
        }
    }

    protected IEnumerator GrowthUpdate()
    {
        BabyData babyData = this.DataType<BabyData>();

        System.Random r = new System.Random();
        int firstTooth = babyData.FirstTooth;
        // Any stored value other than 0 or 1 is replaced by a random 0 or 1.
        if (firstTooth != 0 && firstTooth != 1) { firstTooth = r.Next(0, 2); }

        List<int> teeth = new List<int>();
        // One entry per couple after the first; FirstTooth supplies the first couple's order.
        for (int i = 0; i < teethCouples.Length - 1; i++)
        {
            int nextCouple = babyData.TeethNextCouples.Length > i ? babyData.TeethNextCouples[i] : -1;
            if (nextCouple != 0 && nextCouple != 1) { nextCouple = r.Next(0, 2); }
            teeth.Add(nextCouple);
        }

        // Chosen orders are written back into the BabyData so the same order can be reused later.
        if (saveData)
        {
            babyData.FirstTooth = firstTooth;
            babyData.TeethNextCouples = teeth.ToArray();
        }

        // After insertion the list has one order per couple, indexed like teethCouples.
        teeth.Insert(0, firstTooth);
        do
        {
            long seconds = DateTime.Now.Subtract(babyStatusData.creationTime).Ticks / TimeSpan.TicksPerSecond;
            // Elapsed seconds are divided by 3600, so 7200 seconds gives a value of 2.
            float days = ((float)seconds) / 3600;
            for (int i = 0; i < teeth.Count; i++)
            {
                // Order 0 shows toothOne at firstDay and toothTwo at secondDay; order 1 swaps the
                // two days.
                teethCouples[i].toothOne.enabled = (teeth[i] == 0 ? teethCouples[i].firstDay : teethCouples[i].secondDay) <= days;
                teethCouples[i].toothTwo.enabled = (teeth[i] == 0 ? teethCouples[i].secondDay : teethCouples[i].firstDay) <= days;
            }

            eyebrows.SetActive(eyebrowsDays <= days);

            animator.SetFloat("Days", days);
            // With start 0 and stop 60, day 30 gives 0.5 and day 90 gives 1.5.
            animator.SetFloat("Scale", (days - startingScaleDay) / (stoppingScaleDay - startingScaleDay));

            // The loop never ends on its own and refreshes every updateGrowthInterval seconds.
            yield return new WaitForSeconds(updateGrowthInterval);
        } while (true);
    }

    void OnValidate()
    {
    }
}
