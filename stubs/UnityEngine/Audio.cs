// Stand-in for Unity: AudioClip, AudioSource (timed by the clip's length) and Microphone (reads a WAV file).
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Interleaved samples in [-1, 1]; null for a silent clip.
		internal float[] data;

		public float length { get; private set; }
		public int samples { get; private set; } // per channel
		public int frequency { get; private set; }
		public int channels { get; private set; }

		// A blank placeholder clip of the given length in seconds.
		public static AudioClip Create(string name, float length) => Create(name, length, 44100, 1);

		internal static AudioClip Create(string name, float length, int frequency, int channels)
		{
			return new AudioClip { name = name, length = Math.Max(0f, length), frequency = frequency, channels = channels, samples = (int)Math.Round(Math.Max(0f, length) * frequency) };
		}

		// A clip holding real samples (interleaved when channels > 1).
		public static AudioClip Create(string name, float[] data, int channels, int frequency)
		{
			channels = Math.Max(1, channels);
			int frames = data == null ? 0 : data.Length / channels;
			return new AudioClip { name = name, data = data, channels = channels, frequency = frequency, samples = frames, length = frequency > 0 ? (float)frames / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		[NonSerialized] bool playing;
		[NonSerialized] float startTime, startOffset, oneShotEnd;

		public override bool enabled
		{
			get { return base.enabled; }
			set
			{
				bool was = base.enabled;
				base.enabled = value;
				if (!value) Stop();
				else if (!was && engineStarted && playOnAwake) Play();
			}
		}

		internal override void OnEngineStart() { if (playOnAwake && enabled) Play(); }

		// Seconds of the clip played since Play (at |pitch|), without wrapping.
		float Elapsed => (Time.time - startTime) * Math.Abs(pitch) + startOffset;
		bool MainPlaying => playing && clip != null && (loop || Elapsed < clip.length);
		bool Audible => enabled && gameObject != null && gameObject.activeInHierarchy;

		public bool isPlaying => Audible && (MainPlaying || Time.time < oneShotEnd);

		// The play position in the clip, in seconds.
		public float time
		{
			get
			{
				if (!MainPlaying) return 0f;
				float e = Elapsed;
				return loop && clip.length > 0f ? e % clip.length : Math.Min(e, clip.length);
			}
			set { startOffset = value; startTime = Time.time; }
		}

		public void Play()
		{
			if (clip == null || !Audible) return;
			playing = true;
			startTime = Time.time;
			startOffset = 0f;
			Engine.Output("Sound: " + clip.name + " on " + gameObject.name);
		}

		public void Stop() { playing = false; oneShotEnd = 0f; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !Audible) return;
			float end = pitch == 0f ? float.PositiveInfinity : Time.time + clip.length / Math.Abs(pitch);
			oneShotEnd = Math.Max(oneShotEnd, end);
			Engine.Output("Sound: " + clip.name + " on " + gameObject.name);
		}

		// The clip's samples of one channel just before the play position (zeros where there are none); mute does not zero them.
		public void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples);
			if (!isPlaying || !MainPlaying || clip.data == null || channel < 0 || channel >= clip.channels) return;
			int ch = clip.channels, frames = clip.data.Length / ch;
			long pos = (long)(time * clip.frequency);
			bool wrap = loop && Elapsed >= clip.length && frames > 0;
			for (int i = 0; i < samples.Length; i++)
			{
				long f = pos - samples.Length + i;
				if (f < 0 && wrap) f += frames;
				if (f >= 0 && f < frames) samples[i] = clip.data[f * ch + channel];
			}
		}

		internal override void OnCloned(Object original, Func<Object, Object> map) { playing = false; oneShotEnd = 0f; }
	}

	// A plain device stand-in: "recording" hands back the samples of the WAV file named in SourceFile.
	public static class Microphone
	{
		// Path of a PCM 16-bit WAV file (mono or stereo, any rate); empty or unreadable gives silence.
		public static string SourceFile = "";

		static AudioClip recording;
		static bool recordingOn;

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			AudioClip clip = null;
			if (!string.IsNullOrEmpty(SourceFile))
			{
				clip = ReadWav(SourceFile);
				if (clip == null) Engine.Output("Microphone: cannot read " + SourceFile + ", recording silence");
			}
			recording = clip ?? AudioClip.Create("Microphone", lengthSec, frequency, 1);
			recordingOn = true;
			return recording;
		}

		public static void End(string deviceName) { recordingOn = false; }

		// Samples recorded so far: the whole file at once once recording started (at least 1).
		public static int GetPosition(string deviceName) => recordingOn && recording != null ? Math.Max(1, recording.samples) : 0;

		// Reads a PCM 16-bit RIFF/WAVE file into a clip; null when it cannot.
		internal static AudioClip ReadWav(string path)
		{
			byte[] b;
			try { b = File.ReadAllBytes(path); } catch (Exception) { return null; }
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
			int format = 0, channels = 0, rate = 0, bits = 0;
			for (int pos = 12; pos + 8 <= b.Length;)
			{
				string id = Encoding.ASCII.GetString(b, pos, 4);
				int body = pos + 8;
				long size = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(pos + 4));
				if (size > b.Length - body) size = b.Length - body;
				if (id == "fmt " && size >= 16)
				{
					format = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(body));
					channels = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(body + 2));
					rate = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(body + 4));
					bits = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(body + 14));
				}
				else if (id == "data")
				{
					if ((format != 1 && format != 0xFFFE) || bits != 16 || channels < 1 || rate <= 0) return null;
					int count = (int)(size / 2);
					count -= count % channels;
					var data = new float[count];
					for (int i = 0; i < count; i++) data[i] = BinaryPrimitives.ReadInt16LittleEndian(b.AsSpan(body + 2 * i)) / 32768f;
					return AudioClip.Create("Microphone", data, channels, rate);
				}
				pos = (int)(body + size + (size & 1));
			}
			return null;
		}
	}
}
