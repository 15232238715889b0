/*
 * Draws groups of mesh instances with one Graphics.DrawMeshInstanced call per group, and skips any
 * group whose bounds fall outside the camera view or beyond a culling distance. OnEnable warns
 * about batches whose material is missing or lacks instancing. LateUpdate culls and draws only
 * when batchMode is on. All instances of the component share the frustum planes, which are rebuilt
 * at most once per frame from Cameraman's camera.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class InstanceBatch : MonoBehaviour
{
    // Ok so this is mostly a nice way to batch instances in one draw call (should be for renderers sharing the same mesh and material)
    // I Also added the distance culling using the camera far plane.
    [System.Serializable]
    public class Batch
    {
        public Mesh mesh;
        public int subMesh;
        public Material material;
        /// <summary>
        /// Each matrix places one instance, and the whole array goes into a single draw call.
        /// </summary>
        public Matrix4x4[] matrices;
        [HideInInspector]
        public Bounds bounds;
        [HideInInspector]
        public int layer;

        [System.NonSerialized]
        public bool isVisible;
    }

    /// <summary>
    /// World distance past the near plane at which the far frustum plane is placed in LateUpdate.
    /// </summary>
    public float cullingDistance = 120;

    const ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
    const bool receivingShadow = true;
    /// <summary>
    /// Graphics.DrawMeshInstanced accepts at most 1023 matrices in one call.
    /// </summary>
    const int maxInstancesPerBatch = 1023;

    [HideInInspector]
    public bool useCommandBuffers;

    [HideInInspector]
    public bool batchMode;

    [HideInInspector]
    public float maxBoxSize = 100;

    [HideInInspector]
    public Batch[] batches = new Batch[0];

    Light mainLight;
    Camera mainCamera;

    /// <summary>
    /// Static, so the first component to update in a frame computes the planes and the rest reuse
    /// them; frustumPlanesFrameCount records which frame that was.
    /// </summary>
    static Plane[] frustumPlanes;
    static int frustumPlanesFrameCount = -1;

    void PreProcess()
    {
        if (batches == null)
            return;

        for (int i = 0; i < batches.Length; ++i)
        {
            Batch batch = batches[i];
            if (batch.material == null)
                continue;
        }
    }

    void OnEnable()
    {
        if (batches != null)
        {
            for (int i = 0; i < batches.Length; ++i)
            {
                var batch = batches[i];
                if (batch.material == null)
                {
                    Debug.LogWarning("---------- InstanceBath: Missing Material for " + name + " index=" + i);
                    continue;
                }

                if (!batch.material.enableInstancing)
                {
                    Debug.LogWarning("---------- InstanceBath: Instancing was not enabled for Material " + name + " index=" + i);
                    // Instancing is turned on at runtime, so the material can still be drawn
                    // instanced.
                    batch.material.enableInstancing = true;
                    continue;
                }
            }
        }
    }

    void OnDisable()
    {
        if (batches == null)
            return;

        for (int i = 0; i < batches.Length; ++i)
        {
            Batch batch = batches[i];
            if (batch.material == null)
            {
                continue;
            }

            batch.isVisible = false;
        }
    }

    void LateUpdate()
    {
        if (batchMode && batches != null)
        {
            // Without Cameraman.Instance the planes keep their last value, or stay null before any
            // camera has supplied them.
            if (frustumPlanesFrameCount != Time.frameCount && Cameraman.Instance != null)
            {
                frustumPlanes = GeometryUtility.CalculateFrustumPlanes(Cameraman.Instance.Camera);
                frustumPlanesFrameCount = Time.frameCount;
                // CalculateFrustumPlanes returns left, right, bottom, top, near, far. Setting the
                // far distance this way puts that plane cullingDistance past the near plane: near
                // 0.3 and cullingDistance 120 place it 120.3 from the camera.
                frustumPlanes[5].distance = cullingDistance - frustumPlanes[4].distance;
            }

            for (int i = 0; i < batches.Length; ++i)
            {
                Batch batch = batches[i];
                if (batch.material == null)
                {
                    continue;
                }

                // One bounds test decides the whole batch, so bounds must enclose every instance
                // in matrices. Nothing is drawn until the camera has given the planes.
                bool isVisible = frustumPlanes != null && GeometryUtility.TestPlanesAABB(frustumPlanes, batch.bounds);
                if (isVisible)
                {
                    // DrawMeshInstanced renders only for the current frame, so each visible batch
                    // is issued again every LateUpdate.
                    Graphics.DrawMeshInstanced(batch.mesh, batch.subMesh, batch.material, batch.matrices, batch.matrices.Length, null, shadowCastingMode, receivingShadow, batch.layer);
                }
            }
        }
    }
}
