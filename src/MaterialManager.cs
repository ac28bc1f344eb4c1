/*
 * Maps each MaterialID to a name and to a flag saying whether that material needs alpha sorting,
 * by indexing a static table with the enum value.
 */
namespace BradaDex
{
    public class MaterialManager
    {
        public class Material
        {
            public Material(string name,bool alphaSort)
            {
                mName = name;
                mAlphaSort = alphaSort;
            }
            public string mName;
            public bool mAlphaSort;
        }

        /// <summary>
        /// Order must match MaterialID. Entry 0 is None with an empty name, and only Water, Glass
        /// and FullBright are alpha sorted.
        /// </summary>
        public static Material[] mMaterials = new Material[]
        {
            new Material("",false),
            new Material("Default",false),
            new Material("GrayScale",false),
            new Material("InvertColor",false),
            new Material("AllWhite",false),
            new Material("Shadow",false),
            new Material("Water", true),
            new Material("Glass", true),
            new Material("FullBright", true)
        };

        public enum MaterialID
        {
            None=0,
            
            Default,
            GrayScale,
            InvertColor,
            AllWhite,
            Shadow,
            Water,
            Glass,

            FullBright,

            Count,
        }

        /// <summary>
        /// Count, or any value outside the table, throws IndexOutOfRangeException.
        /// </summary>
        public static string GetName( MaterialID id ) {
            return mMaterials[(int)id].mName;
        }

        public static bool GetAlphaSort(MaterialID id) {
            return mMaterials[(int)id].mAlphaSort;
        }
    }
}
