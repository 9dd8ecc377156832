using System;
using UnityEngine;

/// <summary>
/// Dresses the baby; the clothes worn are saved in DressingData.
/// </summary>
public class CharacterManageDresses : MonoBehaviour
{
    /// <summary>
    /// The clothes the baby wears; a new game resets them.
    /// </summary>
    [Serializable]
    public class DressingData : BaseData
    {
        protected override void dataStream()
        {
        }
    }
}
