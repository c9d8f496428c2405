// Stand-in for the Unity engine's physics, rendering and audio components (UnityEngine namespace):
// plain holders of the values the scripts set on them. Raycasts hit nothing; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace UnityEngine
{
    public enum Space { World, Self }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        /// <summary>A blank 1x1 picture: the stand-in keeps no pixels.</summary>
        public byte[] EncodeToPNG()
        {
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        }
    }

    public class Shader : Object
    {
        public static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void SetGlobalFloat(string propertyName, float value) { globalFloats[propertyName] = value; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; properties = new Dictionary<string, object>(source.properties); }
        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string property, Color value) { properties[property] = value; }
        public void SetFloat(string property, float value) { properties[property] = value; }
        public void SetTexture(string property, Texture value) { properties[property] = value; }
        public Color GetColor(string property) { object v; return properties.TryGetValue(property, out v) ? (Color)v : new Color(0f, 0f, 0f, 0f); }
        public float GetFloat(string property) { object v; return properties.TryGetValue(property, out v) ? (float)v : 0f; }
        public Texture GetTexture(string property) { object v; return properties.TryGetValue(property, out v) ? (Texture)v : null; }
    }

    public class Renderer : Component
    {
        Material[] instances;
        public bool enabled { get; set; } = true;
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; instances = null; }
        }
        /// <summary>This renderer's own copies, named "&lt;name&gt; (Instance)", made on first use.</summary>
        public Material[] materials
        {
            get
            {
                if (instances == null)
                    instances = sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                return instances;
            }
        }
        public Material material { get { return materials.Length > 0 ? materials[0] : null; } }
        internal override void AfterClone() { instances = null; }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        static Matrix4x4 Identity { get { return Matrix4x4.Scale(Vector3.one); } }
        Matrix4x4? projection;
        public Matrix4x4 projectionMatrix { get { return projection ?? Identity; } set { projection = value; } }
        public void ResetProjectionMatrix() { projection = null; }
        public void ResetWorldToCameraMatrix() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; }
        public bool enableEmission { get; set; } = true;
        public float gravityModifier { get; set; }
        public float startLifetime { get; set; }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        /// <summary>The rect in pixels, placed from the transform's position in viewport units as the engine does.</summary>
        public Rect pixelInset { get; set; }
        public bool HitTest(Vector3 screenPosition)
        {
            Vector3 p = transform.position;
            Rect r = new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
            return enabled && gameObject.activeInHierarchy && r.Contains(screenPosition);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>Only a velocity change acts here: the stand-in does no mass or force integration.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            if (mode == ForceMode.VelocityChange) velocity = velocity + force;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    public class WheelCollider : Collider
    {
        public float brakeTorque { get; set; }
        public float motorTorque { get; set; }
        public float steerAngle { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>What the physics engine would report; a test sets it.</summary>
        public float rpm { get; set; }
        bool grounded;
        /// <summary>Whether the wheel touches the ground, as the physics engine would tell: set on the wheel, or answered for every wheel by <see cref="ground"/>.</summary>
        public bool isGrounded { get { return grounded || ground != null && ground(this); } set { grounded = value; } }
        /// <summary>The host's or a test's answer for wheels that nothing set; null: in the air.</summary>
        public static Func<WheelCollider, bool> ground;
        public bool GetGroundHit(out WheelHit hit) { hit = new WheelHit { point = transform.position }; return isGrounded; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
    }

    /// <summary>What the physics engine hands to OnCollisionEnter; a test or the host builds it.</summary>
    public class Collision
    {
        public Transform transform { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get; set; }
    }

    /// <summary>The answer the physics engine would give to a raycast (origin, direction, layer mask), or null for a miss.</summary>
    public delegate RaycastHit? RaycastAnswer(Vector3 origin, Vector3 direction, int layerMask);

    public static class Physics
    {
        static readonly HashSet<long> ignored = new HashSet<long>();
        static long Key(int a, int b) { return Math.Min(a, b) * 64L + Math.Max(a, b); }
        /// <summary>No scene geometry here: raycasts hit nothing unless a test or the host answers them.</summary>
        public static RaycastAnswer answer;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, float.PositiveInfinity, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            RaycastHit? found = answer == null ? null : answer(origin, direction, layerMask);
            hit = found ?? new RaycastHit();
            return found.HasValue && found.Value.distance <= distance;
        }
        public static void IgnoreLayerCollision(int a, int b, bool ignore) { if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b)); }
        public static bool GetIgnoreLayerCollision(int a, int b) { return ignored.Contains(Key(a, b)); }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        /// <summary>The game's own layers get the user layer numbers from 8 on, in the order first named.</summary>
        public static int NameToLayer(string name)
        {
            int i = layers.IndexOf(name);
            if (i >= 0 && name.Length > 0) return i;
            layers.Add(name);
            return layers.Count - 1;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        public static int level { get; private set; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class GL
    {
        public static bool revertBackfacing { get; private set; }
        public static void SetRevertBackfacing(bool revert) { revertBackfacing = revert; }
    }

    public static class Security
    {
        /// <summary>Web-player socket policy: nothing to fetch here.</summary>
        public static bool PrefetchSocketPolicy(string ip, int port) { return true; }
    }

    public static class Social
    {
        public static readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reportedScores.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null) callback(true);
        }
    }

    /// <summary>
    /// Stand-in for the game's Android activity (ads, billing, store links, analytics): each call is
    /// logged and answers its type's default, so billing answers unpaid. It has a rewarded video
    /// loaded, which ends when the activity calls back (the host's send), and it carries sendServer
    /// to the ad server when one runs, handing the reply to the ADListener.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        /// <summary>The ad server that sendServer reaches; null: the request is only logged.</summary>
        public static IPEndPoint adServer;
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Debug.Log("Android: " + call);
            if (methodName == "isVungleAdVideoAvailable" && typeof(ReturnType) == typeof(int)) return (ReturnType)(object)1;
            if (methodName == "sendServer" && adServer != null) SendServer((string)args[0]);
            return default(ReturnType);
        }

        /// <summary>The request to the ad server and its reply, read until the server closes, to the ADListener.</summary>
        static void SendServer(string request)
        {
            string reply;
            using (TcpClient client = new TcpClient())
            {
                client.Connect(adServer);
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                client.Client.Shutdown(SocketShutdown.Send);
                reply = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
            PlayerLoop.UnitySendMessage("ADListener", "updateCurrentAdConfig", reply);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject() : default(FieldType);
        }
    }
}
