// Stand-in for Unity: QualitySettings, RenderSettings and AudioListener's global volume.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;

		public static string[] names => (string[])levelNames.Clone();
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = System.Math.Clamp(index, 0, levelNames.Length - 1);
		/// <summary>
		/// The flag is ignored here, and the level changes just as in the one-argument form.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);
		public static void IncreaseLevel() => SetQualityLevel(level + 1);
		public static void IncreaseLevel(bool applyExpensiveChanges) => IncreaseLevel();
		public static void DecreaseLevel() => SetQualityLevel(level - 1);
		public static void DecreaseLevel(bool applyExpensiveChanges) => DecreaseLevel();
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
