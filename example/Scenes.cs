// The build's scenes as the start builds them: each method makes the objects and components its scene
// holds, with fields set as the inspector would and blank placeholder art (named textures, clips with a length).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// DebugManager areas ticked with --debug, as a developer ticks them in the inspector.
	public static string[] DebugAreas = new string[0];

	public static void Register()
	{
		Engine.RegisterScene(0, "splash", Splash);
		Engine.RegisterScene(1, "menu", Menu);
		Engine.RegisterScene(2, "game", Game);
		Engine.RegisterScene(3, "dead", Dead);
		Engine.RegisterScene(4, "end", End);
		Engine.RegisterScene(5, "options", FirstRunOptions);
	}

	// A new object, tagged and placed under a parent at a local position.
	public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = "Untagged")
	{
		var go = new GameObject(name);
		go.tag = tag;
		if (parent != null)
		{
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		go.transform.localPosition = position;
		return go;
	}

	public static Texture2D Tex(string name) { return new Texture2D(name); }
	public static AudioClip Clip(string name, float length = 2f) { return AudioClip.Create(name, length); }
	public static SoundV Sound(string name, float length = 2f, float volume = 1f) { return new SoundV { Clip = Clip(name, length), Volume = volume }; }
	public static List<SoundV> Sounds(string name, int count, float length = 2f)
	{
		var list = new List<SoundV>();
		for (int i = 1; i <= count; i++) list.Add(Sound(name + i, length));
		return list;
	}
	public static T Range<T>(float min, float max) where T : RandomBetween, new() { return new T { Min = min, Max = max }; }

	static Camera MainCamera(Vector3 position)
	{
		var cam = Obj("Main Camera", null, position, "MainCamera").AddComponent<Camera>();
		return cam;
	}

	static void Splash()
	{
		MainCamera(Vector3.zero).gameObject.AddComponent<FadeInOut>().fadeOutTexture = Tex("fadeBlack");
		Obj("Splash").AddComponent<DralaZo>();
	}

	static void Menu()
	{
		var menu = Obj("MainMenu");
		menu.AddComponent<AudioSource>().clip = Clip("menuStart", 1.5f);
		menu.audio.playOnAwake = false;
		var gui = menu.AddComponent<mainMenuGUI>();
		gui.instructionsImage = Tex("instructions");
		// The menu's music, one track after another, and a film of noise over the screen.
		var music = Obj("MenuMusic").AddComponent<AudioSource>();
		music.clip = Clip("menuTrack1", 30f);
		music.playOnAwake = false;
		music.gameObject.AddComponent<AudioPlaying>().clips = new List<AudioClip> { music.clip, Clip("menuTrack2", 30f) };
		Obj("Noise").AddComponent<AnimatedTexture>().texture = Tex("noiseSheet");
	}

	static void Dead()
	{
		var cam = MainCamera(new Vector3(0f, 0.13f, 0f));
		cam.gameObject.AddComponent<DraggingCam>();
		Obj("DeadMenu").AddComponent<deadGUI>();
		// The creature's shadow walking the floor beside the dragged camera.
		var shadow = Obj("CreatureShadow", null, new Vector3(2f, 0.1f, 0f));
		shadow.AddComponent<Animation>().clip = new AnimationClip("Floor_Walk", 1f);
		shadow.AddComponent<CreatureShadow>();
	}

	static void End()
	{
		MainCamera(Vector3.zero);
		Obj("EndMenu").AddComponent<endGameGUI>();
	}

	// The first-run options: three sliders on a table under the camera, each between its two markers
	// (brightness and sound run down the screen along -z, sensitivity across it along +x).
	static void FirstRunOptions()
	{
		MainCamera(new Vector3(0f, 6f, 0f)).transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
		var options = Obj("Options").AddComponent<MenuOptions3D>();
		options.brightnessSlider = Slider("Brightness", Slider3D.SliderType.Brightness, new Vector3(-2f, 1f, 1f), new Vector3(-2f, 1f, -1f));
		options.soundSlider = Slider("Sound", Slider3D.SliderType.Sound, new Vector3(0f, 1f, 1f), new Vector3(0f, 1f, -1f));
		options.sensitivitySlider = Slider("Sensitivity", Slider3D.SliderType.Sensitivity, new Vector3(0f, -1f, -2f), new Vector3(2f, -1f, -2f));
		// Marks the first game, which shows the keys hint.
		Obj("Tutorial", null, Vector3.zero, "Tutorial").AddComponent<DDOL>();
	}

	static Slider3D Slider(string name, Slider3D.SliderType type, Vector3 start, Vector3 end)
	{
		var handle = Obj(name + "Slider", null, start);
		handle.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		var slider = handle.AddComponent<Slider3D>();
		slider.sliderType = type;
		slider.startTransform = Obj(name + "Start", null, start).transform;
		slider.endTransform = Obj(name + "End", null, end).transform;
		return slider;
	}

	// DebugManager with the areas ticked on the command line.
	static void Debugging()
	{
		var debug = Obj("DebugManager").AddComponent<DebugManager>();
		foreach (var area in DebugAreas)
		{
			var field = typeof(DebugManager).GetField(area);
			if (field != null) field.SetValue(debug, true);
			else Console.WriteLine("No DebugManager area " + area);
		}
	}
}
