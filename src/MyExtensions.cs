/*
 * Adds Contains to int arrays: true when Array.IndexOf finds the value.
 */
namespace MyExtensions {
	public static class ArrayExtensions {
		public static bool Contains(this int[] array, int value){
			return System.Array.IndexOf (array, value) >= 0;
		}
	}
}
