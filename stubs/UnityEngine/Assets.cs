// Stand-in for the game engine (Unity 5): rendering, physics, assets from Resources/, audio, web and UI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }

		// Row by row from the bottom.
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		/// <summary>
		/// Coordinates outside the texture read a wrong pixel or throw here, unlike Unity, which
		/// clamps or repeats them by the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) => pixels[y * width + x];

		// PNG and JPEG bytes are decoded. Bytes that do not decode, such as the blank placeholder art (a PNG header
		// only), give the header's size with blank pixels.
		internal static Texture2D from_bytes(byte[] data)
		{
			try {
				ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
				Texture2D texture = new Texture2D(image.Width, image.Height);
				for (int i = 0; i < texture.pixels.Length; i++) {
					int p = ((image.Height - 1 - i / image.Width) * image.Width + i % image.Width) * 4;
					texture.pixels[i] = new Color(image.Data[p] / 255f, image.Data[p + 1] / 255f, image.Data[p + 2] / 255f, image.Data[p + 3] / 255f);
				}
				return texture;
			} catch (Exception) {
				bool png = data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
				return png ? new Texture2D(big_endian(data, 16), big_endian(data, 20)) : new Texture2D(8, 8);
			}
		}

		static int big_endian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
	}

	public class Material : Object
	{
		internal bool instance;
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { name = "Default-Material"; }
		public Material(Material source) { name = source.name + " (Instance)"; mainTexture = source.mainTexture; color = source.color; instance = true; }
	}

	public class Renderer : Behaviour
	{
		Material current = new Material();

		// Reading the material gives this renderer its own copy of a shared one.
		public Material material
		{
			get => current == null || current.instance ? current : current = new Material(current);
			set => current = value;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>
		/// Any enabled camera on an active object qualifies, the first in GameObject.live order,
		/// while Unity's Camera.main takes only a camera tagged MainCamera.
		/// </summary>
		public static Camera main => GameObject.live.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Ray ViewportPointToRay(Vector3 p)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 direction = new Vector3((p.x * 2 - 1) * tan * Screen.width / Screen.height, (p.y * 2 - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}

	public abstract class Collider : Behaviour
	{
		internal abstract float hit(Ray ray);
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float hit(Ray ray)
		{
			Vector3 s = transform.lossyScale, oc = ray.origin - transform.position;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0) return -1;
			float root = Mathf.Sqrt(disc);
			// A ray that starts inside the sphere gets the distance to where it leaves, so it
			// counts as a hit; Unity's raycasts skip colliders that contain the ray's origin.
			return -b - root >= 0 ? -b - root : -b + root;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		// Slab test in the box's own axes, with the half sizes scaled to the world.
		internal override float hit(Ray ray)
		{
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 o = inverse * (ray.origin - transform.position), d = inverse * ray.direction;
			Vector3 h = Vector3.Scale(size, transform.lossyScale) / 2;
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z) };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ds[i]) < 1e-9) {
					if (Math.Abs(os[i]) > hs[i] + 1e-4f) return -1;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return far < Math.Max(near, 0) ? -1 : near >= 0 ? near : far;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray) => GameObject.live.Where(g => g.activeInHierarchy).ToList()
			.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled)
			.Select(c => new RaycastHit { collider = c, distance = c.hit(ray) }).Where(h => h.distance >= 0).ToArray();
	}

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public string text;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop even when loop is false, whereas Unity clears it when a
		/// clip that does not loop ends.
		/// </summary>
		public void Play() => isPlaying = clip != null;
		public void Stop() => isPlaying = false;
	}

	// Loads from Resources/ beside the program: pictures as textures, .mat as materials, sounds as clips, and
	// .prefab files (lines of "child/path: Component, Component", "." for the root) as objects.
	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object cached)) return cached;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
			if (file == null) return null;
			// A .mat file gives a default material whatever it holds, and any unlisted extension
			// gives an empty audio clip, while Unity loads the asset's saved contents and type.
			Object asset = Path.GetExtension(file) switch {
				".png" or ".jpg" => Texture2D.from_bytes(File.ReadAllBytes(file)),
				".mat" => new Material(),
				".prefab" => prefab(file),
				".json" => new TextAsset { text = File.ReadAllText(file) },
				_ => new AudioClip()
			};
			asset.name = Path.GetFileName(path);
			return loaded[path] = asset;
		}

		static GameObject prefab(string file)
		{
			GameObject root = new GameObject(Path.GetFileNameWithoutExtension(file), true);
			foreach (string[] line in File.ReadAllLines(file).Where(l => l.Contains(':')).Select(l => l.Split(':'))) {
				GameObject node = root;
				foreach (string part in line[0].Trim().Split('/').Where(p => p != ".")) {
					GameObject child = node.transform.Find(part)?.gameObject ?? new GameObject(part, true);
					child.transform.set_parent(node.transform, false);
					node = child;
				}
				foreach (string type in line[1].Split(',').Select(t => t.Trim()).Where(t => t != ""))
					node.AddComponent(typeof(Object).Assembly.GetTypes().First(t => t.Name == type && typeof(Component).IsAssignableFrom(t)));
			}
			return root;
		}
	}

	// Reads a file:// or http(s) address at once, so it is done when first yielded.
	public class WWW
	{
		public string url, error;
		public byte[] bytes;
		public bool isDone = true;

		public WWW(string url)
		{
			this.url = url;
			try {
				bytes = url.StartsWith("file://") ? File.ReadAllBytes(new Uri(url).LocalPath) : new HttpClient().GetByteArrayAsync(url).Result;
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public Texture2D texture => bytes == null ? null : Texture2D.from_bytes(bytes);
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public int fontSize = 14;
		public Color color = Color.white;
	}

	public class RawImage : Behaviour
	{
		public Texture texture;
		public Color color = Color.white;
	}
}

namespace UnityEngine
{
	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
	}

	// Calls, by reflection, the C# class of the same full name that stands in for the Java side (stubs/android).
	public class AndroidJavaObject
	{
		internal Type type;
		internal object target;

		static object[] unwrap(object[] values) => values.Select(v => v is AndroidJavaObject o ? o.target : v).ToArray();

		static T wrap<T>(object value) => typeof(T) == typeof(AndroidJavaObject) && value != null
			? (T)(object)new AndroidJavaObject { type = value.GetType(), target = value } : (T)value;

		object invoke(string method, object[] values) =>
			type.GetMethods().First(m => m.Name == method && m.GetParameters().Length == values.Length).Invoke(target, unwrap(values));

		public void CallStatic(string method, params object[] values) => invoke(method, values);
		public T CallStatic<T>(string method, params object[] values) => wrap<T>(invoke(method, values));
		public T Call<T>(string method, params object[] values) => wrap<T>(invoke(method, values));
		public T GetStatic<T>(string field) => wrap<T>(type.GetField(field).GetValue(null));
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string class_name) => type = typeof(AndroidJavaObject).Assembly.GetType(class_name, true);
	}
}
