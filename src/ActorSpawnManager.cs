/*
 * Keeps a list of ActorSpawn objects and advances each by the same frame time in insertion order;
 * ClearAll swaps in a new empty list.
 */
using System.Collections.Generic;

namespace BradaDex
{
    //Class to hold all actor spawns
    public class ActorSpawnManager
    {
        private List<ActorSpawn> mActorSpawns=new List<ActorSpawn>();
        public void Update(float dt)
        {
            foreach (ActorSpawn spawn in mActorSpawns) {
                spawn.Update(dt);
            }
        }

        public void AddSpawn(ActorSpawn actorSpawn)
        {
            mActorSpawns.Add(actorSpawn);
        }

        public void ClearAll() {
            mActorSpawns = new List<ActorSpawn>();
        }
    }
}
