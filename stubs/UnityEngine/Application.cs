// Stand-in for Unity: Application, scene loading by index or name over the scenes the start registers.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Application
	{
		public static bool runInBackground;
		public static bool isPlaying { get { return true; } }
		public static int loadedLevel { get { return Engine.LoadedLevel; } }

		// The scene is built at the end of the frame.
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.scenes.Count || Engine.scenes[index].Value == null) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
			Engine.pendingLevel = index;
		}
		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded");
			else LoadLevel(index);
		}
		public static float GetStreamProgressForLevel(string name) { return Engine.SceneIndex(name) >= 0 ? 1f : 0f; }
		public static float GetStreamProgressForLevel(int index) { return index >= 0 && index < Engine.scenes.Count ? 1f : 0f; }
		public static bool CanStreamedLevelBeLoaded(string name) { return Engine.SceneIndex(name) >= 0; }
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Engine.scenes.Count; }

		/// <summary>
		/// Unity ends the player here; this stub only prints and sets QuitRequested, which Run
		/// checks between frames, so the current frame still runs to its end.
		/// </summary>
		public static void Quit()
		{
			Engine.Output("Application quit");
			Engine.QuitRequested = true;
		}

		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		// Writes a blank (black) PNG of the screen's size times superSize: a renderer is not rebuilt.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int w = Screen.width * System.Math.Max(1, superSize), h = Screen.height * System.Math.Max(1, superSize);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			// The file is written at once, during the call, whereas Unity writes the captured
			// image only after the frame has rendered.
			using (var f = File.Create(filename))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				var ihdr = new MemoryStream();
				WriteInt(ihdr, w); WriteInt(ihdr, h);
				ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
				Chunk(f, "IHDR", ihdr.ToArray());
				Chunk(f, "IDAT", raw.ToArray());
				Chunk(f, "IEND", new byte[0]);
			}
			Engine.Output("Screenshot: " + filename);
		}
		static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, data.Length);
			var body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}
	}
}
