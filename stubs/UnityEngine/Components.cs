// Stand-in for the Unity engine: the built-in components that src/ uses. Nothing is drawn or
// heard; each keeps the state the scripts set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class AudioClip : Object {
	}

	public class AudioListener : Component {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play(){
			isPlaying = true;
		}

		public void Stop(){
			isPlaying = false;
		}
	}

	public class Material {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string name, Color value){
			colors[name] = value;
		}

		public Color GetColor(string name) => colors.GetValueOrDefault(name);
	}

	public class Renderer : Component {
		public Material material { get; } = new Material();
	}

	public class SpriteRenderer : Renderer {
		public Color color = new Color(1f, 1f, 1f);
	}

	/// <summary>
	/// A body of mass 1: AddForce changes its velocity over one frame; the player loop moves it.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;

		public void AddForce(Vector3 force){
			velocity += force * Time.deltaTime;
		}
	}

	public class ParticleSystem : Component {
		public void Play(){
		}
	}

	public class Camera : Component {
		public static Camera main => Host.components.OfType<Camera>().FirstOrDefault();
	}
}
