/*
 * Holds version strings and Android and iOS build identifiers for a standard and a gold variant.
 * It has no behaviour of its own.
 */
using UnityEngine;

public class PrecompileSettings : MonoBehaviour
{
    public string standardVerion;
    public int androidStandardBundle;
    public string iOSStandardBuild;
    public string goldVerion;
    public int androidGoldBundle;
    public string iOSGoldBuild;
}
