// Stand-in for the Unity engine's graphics, audio and physics shapes. It is a plain stand-in:
// nothing is drawn or played, but GUI.DrawTexture and Graphics.DrawMeshInstanced are recorded so
// that a caller can read what a frame drew.
using System.Collections.Generic;
using UnityEngine.Rendering;
using N = System.Numerics;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public class Texture : Object
    {
        private byte[] mData;

        public int width { get; protected set; }
        public int height { get; protected set; }

        /// <summary>RGB24 pixels, made on first use.</summary>
        internal byte[] data => mData ??= new byte[width * height * 3];
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        public byte[] GetRawTextureData() => (byte[])data.Clone();
        public void LoadRawTextureData(byte[] bytes) => bytes.CopyTo(data, 0);

        public void Apply()
        {
        }

        /// <summary>Copies the active render texture's pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY) =>
            System.Array.Copy(RenderTexture.active.data, data, System.Math.Min(data.Length, RenderTexture.active.data.Length));
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get; private set; }

        /// <summary>
        /// The bounds are centred at the origin whatever the pivot, whereas in Unity that holds
        /// only for a middle pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, pixelsPerUnit = pixelsPerUnit, bounds = new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit)) };
    }

    public class Material : Object
    {
        public bool enableInstancing;
    }

    public class MaterialPropertyBlock
    {
    }

    public class Mesh : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Light : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public Shader replacementShader;
        public float fieldOfView = 60;
        public float aspect = 16f / 9;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        /// <summary>
        /// The replacement tag is ignored, and Render draws nothing, so targetTexture keeps
        /// whatever bytes it already held.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) => replacementShader = shader;

        public void Render()
        {
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true from then on, even for a clip that does not loop; in Unity it turns
        /// false when such a clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public struct GUIDrawCall
    {
        public Rect position;
        public Texture image;
        public Color color;
        public Matrix4x4 matrix;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        /// <summary>What this frame drew.</summary>
        public static readonly List<GUIDrawCall> drawn = new List<GUIDrawCall>();

        public static void DrawTexture(Rect position, Texture image) =>
            drawn.Add(new GUIDrawCall { position = position, image = image, color = color, matrix = matrix });
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) =>
            AroundPivot(N.Matrix4x4.CreateScale(scale.x, scale.y, 1), pivotPoint);

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) =>
            AroundPivot(N.Matrix4x4.CreateRotationZ(angle * Mathf.Deg2Rad), pivotPoint);

        // translate(pivot) * transform * translate(-pivot) * GUI.matrix
        private static void AroundPivot(N.Matrix4x4 transform, Vector2 pivot) =>
            GUI.matrix = new Matrix4x4(N.Matrix4x4.CreateTranslation(pivot.x, pivot.y, 0)) * new Matrix4x4(transform)
                         * new Matrix4x4(N.Matrix4x4.CreateTranslation(-pivot.x, -pivot.y, 0)) * GUI.matrix;
    }

    public struct InstancedDrawCall
    {
        public Mesh mesh;
        public Material material;
        public int count;
        public int layer;
    }

    public static class Graphics
    {
        /// <summary>What this frame drew.</summary>
        public static readonly List<InstancedDrawCall> drawn = new List<InstancedDrawCall>();

        /// <summary>
        /// Only records the call. There is no check of the 1023-instance limit or of
        /// material.enableInstancing, both of which Unity enforces, and the matrices are not kept.
        /// </summary>
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count,
            MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, int layer) =>
            drawn.Add(new InstancedDrawCall { mesh = mesh, material = material, count = count, layer = layer });
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
