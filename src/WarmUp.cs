/*
 * Keeps the latest awoken instance and a WarmingUp flag for other code to read.
 */
using UnityEngine;

public class WarmUp : MonoBehaviour
{
    public static WarmUp Instance;

    public bool WarmingUp;

    void Awake()
    {
        Instance = this;
    }
}
