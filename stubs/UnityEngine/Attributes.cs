// Stand-in for Unity: the inspector attributes and small enums the scripts use.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All)] public class SerializeField : Attribute { }
	/// <summary>
	/// The header text is dropped here, whereas Unity's HeaderAttribute keeps it in its header
	/// field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string name) { menuItem = name; } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
