/*
 * Holds inspector settings that choose how meshes are optimized: unchanged, merged and split, or
 * GPU-instanced.
 */
using UnityEngine;

public class MeshOptimizer : MonoBehaviour
{
    public enum Mode
    {
        Original,
        MergeAndSplit,
        GpuInstancing,
    }

    public Mode mode;
    public bool previewMode;
    public int numBatches;
    public float boxSize = 1000;
    public int numTriangles = 65535;
    public bool addCollider;
    public bool isReadable;
}
