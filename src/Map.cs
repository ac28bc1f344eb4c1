/*
 * Groups a map's levels in a list; the constructor leaves mLevels null.
 */
namespace BradaDex {
	public class Map {
		public System.Collections.Generic.List<MapLevel> mLevels;

		public Map() {
		}
	}
}
