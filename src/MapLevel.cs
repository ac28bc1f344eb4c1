/*
 * Treats a flat array of heights as a square grid and rejects sizes that are not perfect squares.
 */
using System;
namespace BradaDex
{
	public class MapLevel
	{
		public int[] mData;
		public int mDim;

		public MapLevel (int[] data)
		{
			mData = data;
			double sqrt = Math.Sqrt (data.Length);
			if (sqrt * sqrt != data.Length)
				throw new Exception ("level data size must be a perfect square");
			mDim = (int)sqrt;
		}

		public int GetHeight(int i, int j) {
			// With mDim 3, (1,2) reads index 7.
			return mData[i + j * mDim];
		}
	}
}
