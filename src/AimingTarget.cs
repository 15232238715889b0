/*
 * An empty MonoBehaviour with no fields or messages; only its type can mark an object.
 */
using UnityEngine;

public class AimingTarget : MonoBehaviour
{
}
