// Stand-in for Unity: Rect, an axis-aligned 2D rectangle.

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		/// <summary>
		/// These four are read-only here, while Unity's can also be set.
		/// </summary>
		public float xMin => x;
		public float yMin => y;
		public float xMax => x + width;
		public float yMax => y + height;
		public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

		public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		public bool Contains(Vector3 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

		public override string ToString() =>
			"(x:" + Mathf.Fmt(x, "F2") + ", y:" + Mathf.Fmt(y, "F2") + ", width:" + Mathf.Fmt(width, "F2") + ", height:" + Mathf.Fmt(height, "F2") + ")";
	}
}
