// Stand-in for Unity: Screen (window size, cursor, display modes) and the Resolution struct.
using System;

namespace UnityEngine
{
	public struct Resolution : IEquatable<Resolution>
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public Resolution(int width, int height, int refreshRate) { this.width = width; this.height = height; this.refreshRate = refreshRate; }

		public bool Equals(Resolution o) => width == o.width && height == o.height && refreshRate == o.refreshRate;
		public override bool Equals(object obj) => obj is Resolution r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(width, height, refreshRate);
		public static bool operator ==(Resolution a, Resolution b) => a.Equals(b);
		public static bool operator !=(Resolution a, Resolution b) => !a.Equals(b);
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class Screen
	{
		static readonly Resolution[] modes =
		{
			new Resolution(800, 600, 60), new Resolution(1024, 768, 60), new Resolution(1280, 720, 60),
			new Resolution(1366, 768, 60), new Resolution(1600, 900, 60), new Resolution(1920, 1080, 60),
		};

		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }

		/// <summary>The display's mode: the desktop's in a window, the screen's own in full screen.</summary>
		public static Resolution currentResolution => fullScreen ? new Resolution(width, height, 60) : new Resolution(1920, 1080, 60);

		/// <summary>The display modes the monitor offers (a fresh copy, as Unity returns).</summary>
		public static Resolution[] resolutions => (Resolution[])modes.Clone();

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The new size takes effect at once in this stub, unlike Unity, which applies the
			// switch only when the current frame ends.
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
		}

		/// <summary>
		/// This stub ignores the preferred refresh rate, unlike Unity, which uses it for
		/// full-screen modes.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
	}
}
