// Stand-in for Unity: Renderer, MeshRenderer, Material, Texture, Texture2D and AnimationClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		// A new renderer draws with one default material, as Unity's primitives do.
		Material[] mats = { new Material("Default-Diffuse") };
		// The material that `material` made for this renderer alone (a clone gets its own on demand).
		[NonSerialized] Material instance;

		// A copy of the array; the materials themselves are shared.
		public Material[] materials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; instance = null; }
		}

		// The first material, made this renderer's own on first use (Unity's "(Instance)").
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m == null || ReferenceEquals(m, instance)) return m;
				instance = new Material(m) { name = m.name + " (Instance)" };
				mats[0] = instance;
				return instance;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(string name) { this.name = name; }
		public Material(Material source)
		{
			name = source.name;
			foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
		}


		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		// An unset tint or main color reads as white, any other unset color as black.
		public Color GetColor(string propertyName)
		{
			if (colors.TryGetValue(propertyName, out Color c)) return c;
			return propertyName == "_TintColor" || propertyName == "_Color" ? Color.white : Color.black;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// A blank named placeholder (1 x 1).
		public Texture2D(string name) : this(1, 1) { this.name = name; }
	}

	public class AnimationClip : Object
	{
		public float length;
		// What the clip moves its object by over its length (the stand-in's curve; none when zero).
		public Vector3 offset;

		public AnimationClip() { }
		// A placeholder clip: a name and a length in seconds.
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}
}
