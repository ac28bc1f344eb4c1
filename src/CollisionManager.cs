/*
 * Declares a class with an empty constructor and no fields or other members.
 */
using Microsoft.Xna.Framework;

namespace BradaDex
{
    public class CollisionManager
    {
        public CollisionManager()
        {
        }
    }
}
