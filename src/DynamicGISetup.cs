/*
 * Switches to the quality level named "Room" on wake, applying expensive changes too.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DynamicGISetup : MonoBehaviour
{
    void Awake()
    {
        QualitySettings.SetQualityLevel(Array.IndexOf(QualitySettings.names, "Room"), true);
    }
}
