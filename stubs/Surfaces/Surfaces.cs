// Stand-in for the Surfaces namespace: src/ReplacementSettings.cs imports it but uses nothing, and a namespace needs one type to exist.
namespace Surfaces {
	internal static class Placeholder { }
}
