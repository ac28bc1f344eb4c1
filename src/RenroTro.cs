/*
 * Static helpers: random numbers from one shared clock-seeded generator, a blocking assertion,
 * name formatting, a degree-to-radian factor, and stripping scale and translation from a rotation
 * matrix.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

//various utilities that I might want to call from unrelated places
namespace BradaDex
{
    public class RenroTro
    {
        /// <summary>
        /// Seeded with the current tick count cast to int.
        /// </summary>
        static System.Random mRandom = new System.Random((int)System.DateTime.Now.Ticks);

        public static bool Verify(bool condition, string errorMessage)
        {
            // A failed condition prints the message and then spins forever, so the method only
            // ever returns true.
            if (!condition)
            {
                System.Console.WriteLine(errorMessage);
                while (true) ;
            }

            return condition;
        }

        public static float GetRandNegOneToOne()
        {
            // Scales [0,1) to [-1,1); 0.25 gives -0.5.
            return -1f + ((float)mRandom.NextDouble() * 2);
        }

        public static float GetRandZeroToOne()
        {
            return (float)mRandom.NextDouble();
        }

        public static int GetRand(int n)
        {
            // Next() is non-negative, so the result lies in 0 to n-1, and n of 0 throws.
            return mRandom.Next() % n;
        }

        public static string FixUpName(string name)
        {
            //remove underscores
            string result = name.Replace('_', ' ');
            //convert to upper
            result = result.ToUpper();
            return result;
        }

        public const float DegToRad = .01745329252f;

        public static void CleanUpRotationMatrix(ref Matrix rotation)
        {
            Quaternion quat = new Quaternion();
            Vector3 scale = new Vector3();
            Vector3 translation = new Vector3();
            // Rebuilding from the quaternion alone drops scale and translation.
            rotation.Decompose(out scale, out quat, out translation);
            rotation = Matrix.CreateFromQuaternion(quat);
        }
    }
}
