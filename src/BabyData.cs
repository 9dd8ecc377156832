/*
 * Holds one baby's editable profile: names, sex, skin color, hair and eye ids, weight, face
 * deformation values, growth counters and teeth. Each property setter writes its field and calls
 * change() from BaseData, and dataStream lists the fields that BaseData persists under string
 * keys. generateChildren sets sex, skin, eyes and a random hair style of the requested color
 * group, then GenerateChildren resets growth state and rolls a random birth weight and deformation
 * set. The per-sex hair tables map each style id to a color group in both directions.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class BabyData : BaseData
{
    public enum Entry
    {
        Name,
        LastName,
        ParentName,
        Weight
    }
    public string name = "NAME";
    public string lastName = "LAST";
    public string parentName = "PARENT";

    public bool male = true;
    /// <summary>
    /// The getter counts any nonzero color as black. Setting true stores 2 and false stores 0, and
    /// the field is left alone when the value already matches.
    /// </summary>
    public bool black { get { return color != 0; } set { if (value != black) color = value ? 2 : 0; change(); } }
    public int color = 0;
    public int hairNumber = 5;
    public int eyeNumber = 1;
    public float[] deformations = new float[0];
    [NonSerialized]
    public float standardDeviation = 0.1f;
    [NonSerialized]
    public int deformationsTotalLenght = 19;
    [NonSerialized]
    public int deformationsLenght = 18;
    public float weight = 3f;


    public bool cap;

    [NonSerialized]
    public int deltaSeconds;
    public int daysForWeight;
    public int talkingAbility;

    public int firstTooth = -1; //0 - нижний центральный резец, 1 - верхний центральный резец, 2 - нижний боковой резец, 3 - верхний боковой резец, 4 - нижний клык, 5 - верхний клык, 6 - 6 - нижний малый коренной, 7 - верзний малый коренной, 8 - нижний большой коренной, 9 - верхний большой коренной
    public int[] teethNextCouples = new int[0];
    /// <summary>
    /// Hair style ids per sex and color group. Male ids 1-33 and female ids 1-28 each appear in
    /// exactly one list for their sex, counting the Extra lists, so HairColor finds a group for any
    /// id in those ranges.
    /// </summary>
    [NonSerialized]
    public int[] blackHairMale = new int[] { 1, 3, 4, 6, 7, 8, 9, 18, 27 };
    [NonSerialized]
    public int[] blackHairFemale = new int[] { 1, 2, 9, 13, 17 };
    [NonSerialized]
    public int[] brownHairMale = new int[] { 15, 17, 21, 22, 26 };
    [NonSerialized]
    public int[] brownHairFemale = new int[] { 4, 7, 12, 16, 20 };
    [NonSerialized]
    public int[] blondHairMale = new int[] { 5, 10, 11, 13, 19, 24, 28 };
    [NonSerialized]
    public int[] blondHairFemale = new int[] { 3, 6, 10, 14, 18 };
    [NonSerialized]
    public int[] redHairMale = new int[] { 2, 12, 14, 20, 23, 25 };
    [NonSerialized]
    public int[] redHairFemale = new int[] { 5, 8, 11, 15, 19 };

    /// <summary>
    /// The HairColor getter recognizes Extra styles, but its setter never picks them, since it
    /// draws only from the main lists.
    /// </summary>
    [NonSerialized]
    public int[] blackHairMaleExtra = new int[] { 33 };
    [NonSerialized]
    public int[] blackHairFemaleExtra = new int[] { 23, 28 };
    [NonSerialized]
    public int[] brownHairMaleExtra = new int[] { 29, 32 };
    [NonSerialized]
    public int[] brownHairFemaleExtra = new int[] { 24, 27 };
    [NonSerialized]
    public int[] blondHairMaleExtra = new int[] { 30 };
    [NonSerialized]
    public int[] blondHairFemaleExtra = new int[] { 21, 25 };
    [NonSerialized]
    public int[] redHairMaleExtra = new int[] { 16, 31 };
    [NonSerialized]
    public int[] redHairFemaleExtra = new int[] { 22, 26 };

    [NonSerialized]
    public float weightMin = 2.8f;

    [NonSerialized]
    public float weightMax = 3.2f;

    protected System.Random rand = new System.Random();

    public string Name { get { return name; } set { name = value; change(); } }
    public string LastName { get { return lastName; } set { lastName = value; change(); } }
    public string ParentName { get { return parentName; } set { parentName = value; change(); } }
    public bool Male { get { return male; } set { male = value; change(); } }
    public int Color { get { return color; } set { color = value; change(); } }
    public int HairNumber { get { return hairNumber; } set { hairNumber = value; change(); } }
    public int EyeNumber { get { return eyeNumber; } set { eyeNumber = value; change(); } }
    public bool Cap { get { return cap; } set { cap = value; change(); } }
    public float[] Deformations { get { return deformations; } set { deformations = value; change(); } }
    public int DeltaSeconds { get { return deltaSeconds; } set { deltaSeconds = value; change(); } }
    public int DaysForWeight { get { return daysForWeight; } set { daysForWeight = value; change(); } }
    public float Weight { get { return weight; } set { weight = value; change(); } }
    public int FirstTooth { get { return firstTooth; } set { firstTooth = value; change(); } }
    public int[] TeethNextCouples { get { return teethNextCouples; } set { teethNextCouples = value; change(); } }

    public int TalkingAbility { get { return talkingAbility; } set { talkingAbility = value; change(); } }


    /// <summary>
    /// Color group of the current style: 0 black, 1 blond, 2 red, 3 brown, or -1 if the id is in no
    /// list for the current sex. The result depends on male, so the same id can mean different
    /// groups; the default hairNumber 5 gives 1 for a boy and 2 for a girl.
    /// </summary>
    public int HairColor
    {
        get
        {
            if (male)
            {
                if (blackHairMale.Contains(hairNumber) || blackHairMaleExtra.Contains(hairNumber))
                    return 0;

                if (blondHairMale.Contains(hairNumber) || blondHairMaleExtra.Contains(hairNumber))
                    return 1;

                if (redHairMale.Contains(hairNumber) || redHairMaleExtra.Contains(hairNumber))
                    return 2;

                if (brownHairMale.Contains(hairNumber) || brownHairMaleExtra.Contains(hairNumber))
                    return 3;
            }
            else
            {
                if (blackHairFemale.Contains(hairNumber) || blackHairFemaleExtra.Contains(hairNumber))
                    return 0;

                if (blondHairFemale.Contains(hairNumber) || blondHairFemaleExtra.Contains(hairNumber))
                    return 1;

                if (redHairFemale.Contains(hairNumber) || redHairFemaleExtra.Contains(hairNumber))
                    return 2;

                if (brownHairFemale.Contains(hairNumber) || brownHairFemaleExtra.Contains(hairNumber))
                    return 3;
            }

            return -1;
        }
        set
        {
            // Values other than 0-3 leave variants null, and the indexing below throws. The new id
            // is drawn from the current sex's table, so male must be set first.
            int[] variants = null;
            switch (value)
            {
                case 0:
                    variants = male ? blackHairMale : blackHairFemale;
                    break;

                case 1:
                    variants = male ? blondHairMale : blondHairFemale;
                    break;

                case 2:
                    variants = male ? redHairMale : redHairFemale;
                    break;

                case 3:
                    variants = male ? brownHairMale : brownHairFemale;
                    break;
            }
            hairNumber = variants[rand.Next(variants.Length)];
        }
    }

    /// <summary>
    /// Text for one editable entry. Weight shows one decimal in the current culture, so 3.04
    /// becomes 3.0.
    /// </summary>
    public string ToString(BabyData.Entry entry, SwapScene scene)
    {
        switch(entry)
        {
            case Entry.Name:
                return name;
            case Entry.LastName:
                return lastName;
            case Entry.ParentName:
                return parentName;
            case Entry.Weight:
                return string.Format("{0:F1}", Weight);
        }

        return string.Empty;
    }

    public override string ToString()
    {
        return name;
    }

    /// <summary>
    /// Registers every persisted field with its key. deltaSeconds is included here even though
    /// [NonSerialized] keeps it out of Unity serialization, while the hair tables and generation
    /// settings are not included.
    /// </summary>
    protected override void dataStream()
    {
        dataString(ref name, "name");
        dataString(ref lastName, "lastName");
        dataString(ref parentName, "parentName");
        dataBool(ref male, "male");
        dataInt(ref color, "color");
        dataInt(ref hairNumber, "hairNumber");
        dataInt(ref eyeNumber, "eyeNumber");
        dataFloat(ref weight, "weight");
        dataFloatArray(ref deformations, "deformations");
        dataInt(ref deltaSeconds, "deltaSeconds");
        dataInt(ref daysForWeight, "daysForWeight");
        dataInt(ref firstTooth, "firstTooth");
        dataIntArray(ref teethNextCouples, "teethNextCouples");
        dataInt(ref talkingAbility, "talkingAbility");
        dataBool(ref cap, "cap");
    }

    /// <summary>
    /// Resets growth state for a newborn and rolls weight and deformations. Name, sex, color, hair
    /// and eyes are kept as they are.
    /// </summary>
    public void GenerateChildren()
    {
        deltaSeconds = 0;
        // Uniform pick in [weightMin, weightMax): a NextDouble of 0.5 gives 0.5 * 0.4 + 2.8 = 3.0.
        weight = Mathf.Clamp((float)rand.NextDouble() * (weightMax - weightMin) + weightMin, weightMin, weightMax);
        daysForWeight = 0;
        firstTooth = -1;
        teethNextCouples = new int[0];
        deformations = new float[deformationsTotalLenght];

        for (int i = 0; i < deformationsTotalLenght; i++)
        {
            if (i < deformationsLenght)
            {
                var u1 = (float)rand.NextDouble();
                var u2 = (float)rand.NextDouble(); // u2 - случайное в [0; 1)

                var standart = Mathf.Sqrt(-2 * Mathf.Log(u1)) * Mathf.Sin(2 * Mathf.PI * u2); // преобразование Бокса-Мюллера; мат. ожидание = 0, дисперсия равна квадрату стандартного отклонения

                // Centers each value on 0.5, so a standard sample of 1.0 gives 0.6. With deviation
                // 0.1, the clamp to [-1, 1] only changes samples above 5 or below -15.
                var value = 0.5f + standardDeviation * standart;

                deformations[i] = Mathf.Clamp(value, -1, 1);
            }
            else
                deformations[i] = -1;
        }

        talkingAbility = 0;
    }

    /// <summary>
    /// Sex is set first because the HairColor setter picks from the table for the current sex. A
    /// null isMale gives a 50/50 random sex, and hair outside 0-3 makes the HairColor assignment
    /// throw.
    /// </summary>
    public void generateChildren(int _color, int eyes, int hair, bool? isMale = null)
    {
        if (isMale.HasValue)
            male = isMale.Value;
        else
            male = rand.Next(2) == 0;

        color = _color;
        eyeNumber = eyes;
        HairColor = hair;
        GenerateChildren();
    }
}
