using System;

namespace DorvaDex {
	/// <summary>
	/// Marks a string field that holds a path under Resources.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ResourcePathAttribute : Attribute {
	}
}
