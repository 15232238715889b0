/*
 * Unity component that only stores a key chosen in the Inspector.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.Characters.ThirdPerson;

public class DebugTeleport : MonoBehaviour {
    /// <summary>
    /// Defaults to KeyCode.None until assigned.
    /// </summary>
    public KeyCode TriggeringKey;
}
