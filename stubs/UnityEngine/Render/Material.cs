// Stand-in for UnityEngine.Material and Shader: named property values kept in dictionaries, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		// Not readonly, so Instantiate copies them.
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		internal Component owner;

		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }

		/// <summary>Copies the shader, name and every property value.</summary>
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.clear; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
	}

	public sealed class Shader : Object {
		/// <summary>There are no shader assets: any name finds a shader of that name.</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
