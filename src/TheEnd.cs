/*
 * Only a static flag shared by all code, false until something sets it.
 */
using UnityEngine;

public class TheEnd : MonoBehaviour
{
    public static bool GameCompletlyFinished;
}
