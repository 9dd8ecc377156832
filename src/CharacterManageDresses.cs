using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Dresses the baby; the clothes worn are saved in DressingData.
/// </summary>
public class CharacterManageDresses : MonoBehaviour
{
    /// <summary>
    /// The clothes the baby wears, by their ids among the dress references; a new game resets them.
    /// </summary>
    [Serializable]
    public class DressingData : BaseData
    {
        public List<string> dresses = new List<string>();

        public List<string> Dresses { get { return dresses; } }

        protected override void dataStream()
        {
            dataStringList(ref dresses, "dresses");
        }
    }
}
