/*
 * Builds one ActorDescription per actor type from the type's name, and keeps every added actor in
 * three lists: all actors, by model type and by control type. SetActorNames must run before
 * CreateActorDescriptions, which must run before adding actors by type. Each frame
 * UpdateActorPhysics first moves the active actors, then resolves contacts between each
 * Controller1 actor and the rest, either as a pick-up or as a bounce. ClearAll empties the lists
 * and restarts the actor pool.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BradaDex
{
    /// <summary>
    /// Holds one description per actor type and every registered actor, listed by model type and
    /// by control type, and steps their physics and pick-ups.
    /// </summary>
    public class ActorManager
    {
        /// <summary>
        /// The order of actorNames in LoadData; Count must stay last.
        /// </summary>
        public enum ActorType
        {
            a,
            b,
            c,
            d,
            e,
            f,
            g,
            h,
            i,
            j,
            k,
            l,
            m,
            n,
            o,
            p,
            q,
            r,
            s,
            t,
            u,
            v,
            w,
            x,
            y,
            z,
            ariel,
            baby_bear,
            ball,
            ballerina,
            ballerina_bear,
            balloon_selling_girl,
            big_family,
            big_fat_bear,
            big_rainbow_bird,
            black_and_gray_bear,
            blue_bathing_suit_girl,
            blue_girl,
            blue_princess,
            bluish_princess,
            box_of_candy,
            branchless_tree,
            broccoli,
            candy,
            car,
            carrot,
            cat,
            cheddar_cheese,
            cherries,
            chinese_girl,
            circle,
            claw_owl,
            coat_princess,
            colorful_butterfly,
            colorful_hair,
            crab,
            crowned_princess,
            cube,
            dark_butterfly,
            delicate_cat,
            delicate_dog,
            doll,
            eyelash_bear,
            /// <summary>
            /// The seven names in underscores are falling copies of the plain foods with the same
            /// name; CreateActorDescriptions clones those and sets FlipFall.
            /// </summary>
            _broccoli_,
            _carrot_,
            _cheddar_cheese_,
            _cherries_,
            _giant_strawberry_,
            _strawberry_,
            _yellow_apple_,
            family,
            fat_tailed_mermaid,
            flower_girl,
            fluffy_circle_tree,
            giant_strawberry,
            giraffe_rider,
            girl,
            girl_owl,
            goldilocks,
            grumpy_king,
            heart_tree,
            hippo_rider,
            honey_princess_pink,
            ice_skating_flashy_cat,
            jaguar,
            june,
            kissy_mermaid,
            layered_christmas_cake,
            legless_purple_cousin,
            light_butterfly,
            mermaid,
            mermaid_owl,
            mermaid_under_water,
            zero,
            one,
            two,
            three,
            four,
            five,
            six,
            seven,
            eight,
            nine,
            ten,
            oval,
            pet_turkey,
            pink_bathing_suit_girl,
            pink_beauty,
            pink_eyed_owl,
            pink_girl,
            pink_pajama_girl,
            pink_princess,
            pretty_grass,
            prince_philip,
            princess_bed,
            princess_crab,
            princess_mermaid,
            privacy_girl,
            purple_princess,
            push_pin,
            rectangle,
            red_princess,
            /// <summary>
            /// The 15 values _i_ to xv must stay together and in order, because
            /// CreateActorDescriptions maps them in order to textures from rn_1 on. _i_, _v_ and
            /// _x_ carry underscores because i, v and x are already letter names.
            /// </summary>
            _i_,
            ii,
            iii,
            iv,
            _v_,
            vi,
            vii,
            viii,
            ix,
            _x_,
            xi,
            xii,
            xiii,
            xiv,
            xv,
            rolling_girl,
            scuttle,
            shelled_mermaid,
            skinny_tailed_mermaid,
            sleeping_beauty,
            sleeping_mermaid,
            sleeping_rock,
            sleeping_rose_princess,
            sleepy_girl,
            sparkle_girl,
            square,
            strawberry,
            taped_ear,
            the_prince,
            thunder_storm,
            triangle,
            tucan_tree,
            turtle_taxi,
            twin_prince,
            walking_fish,
            winking_butterfly,
            yellow_apple,
            yellow_girl,
            yellow_princess,
            Count,

            // The roman numeral of level 1, so bonus + level - 1 is that level's numeral.
            bonus = _i_,
            // The two kinds of ball the player drops.
            star = ball,
            star2 = cube,
        };

        // Number words use the number models and sounds n0..n10.
        private static string[] sNumberNames = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten" };

        // Units a second that people and animals walk.
        private const float WALK_SPEED = 50;

        // A name holding one of these words is a person or an animal, and walks.
        private static string[] sWalkerWords = { "ariel", "bear", "bird", "ballerina", "butterfly", "cat", "cousin", "crab", "dog", "doll", "ear", "family", "fish", "girl", "goldilocks", "jaguar", "june", "king", "mermaid", "owl", "prince", "princess", "rider", "scuttle", "turkey" };

        // A name holding one of these words gets that kind's sound.
        private static string[] sSoundWords = { "bear", "owl", "cat", "dog", "princess", "fish", "car", "jaguar" };
        /// <summary>
        /// Parallel to sSoundWords, as is sSoundCounts: the word at index k gives sSounds[k] and
        /// sSoundCounts[k], so all three must keep the same order and length.
        /// </summary>
        private static SoundManager.SoundType[] sSounds = { SoundManager.SoundType.growl0, SoundManager.SoundType.hoot0, SoundManager.SoundType.meow0, SoundManager.SoundType.woof0, SoundManager.SoundType.princess0, SoundManager.SoundType.blub0, SoundManager.SoundType.vroom0, SoundManager.SoundType.jaguar0 };
        private static int[] sSoundCounts = { 5, 3, 2, 6, 4, 2, 3, 2 };

        private ActorDescription[] mActorDescriptions;
        /// <summary>
        /// Indexed like mActorDescriptions, so the names must be listed in ActorType order.
        /// </summary>
        private string[] mActorNames;
        private List<Actor> mActors = new List<Actor>();
        /// <summary>
        /// One list per enum value, created once in the constructor and only cleared afterwards, so
        /// GetActors can hand out the lists themselves.
        /// </summary>
        private List<Actor>[] mActorsByModelType = new List<Actor>[(int)ModelManager.ModelType.Count];
        private List<Actor>[] mActorsByControlType = new List<Actor>[(int)Actor.ControlType.Count];

        /// <summary>
        /// actorTypeCount sets how many descriptions get built, and that many names are read, so
        /// the name array must be at least this long.
        /// </summary>
        public ActorManager(int actorTypeCount)
        {
            mActorDescriptions = new ActorDescription[actorTypeCount];
            for (int i = 0; i < mActorsByModelType.Length; i++)
            {
                mActorsByModelType[i] = new List<Actor>();
            }
            for (int i = 0; i < mActorsByControlType.Length; i++)
            {
                mActorsByControlType[i] = new List<Actor>();
            }
            sActorManager = this;
        }

        private static ActorManager sActorManager = null;
        public static ActorManager GetActorManager()
        {
            return sActorManager;
        }

        public void SetActorNames(string[] actorNames)
        {
            mActorNames = actorNames;
        }

        /// <summary>
        /// One description per type, worked out from the type's name: a model name uses that
        /// model, a number word its number model, a texture name a camera-facing billboard, and a
        /// food name in underscores falls like the plain food.
        /// </summary>
        public void CreateActorDescriptions()
        {
            for (int i = 0; i < mActorDescriptions.Length; i++)
            {
                string name = mActorNames[i];
                ActorDescription desc = new ActorDescription();
                // Outer underscores are trimmed for the shown name, so _broccoli_ shows as
                // broccoli and _i_ as i.
                desc.mName = name.Trim('_');
                int number = Array.IndexOf(sNumberNames, name);
                // A number word becomes its model name: seven is index 7 of sNumberNames, giving
                // n7. Any other name is tried as it stands.
                string modelName = (number >= 0) ? "n" + number : name;
                ModelManager.ModelType modelType;
                TextureManager.TextureType textureType;
                SoundManager.SoundType soundType;

                // This is checked before the underscore test so that _i_, _v_ and _x_ become
                // numeral billboards rather than falling food. For example iv is bonus + 3 and
                // gets texture rn_1 + 3. A name that starts with an underscore and is not a
                // numeral leaves its slot null and skips the word loop.
                if (i >= (int)ActorType.bonus && i < (int)ActorType.bonus + 15)
                {
                    SetBillboard(desc, TextureManager.TextureType.rn_1 + (i - (int)ActorType.bonus));
                }
                else if (name.StartsWith("_"))
                {
                    // Falling food, below.
                    continue;
                }
                else if (i == (int)ActorType.cube)
                {
                    // The cube, also used as star2, gets the built-in beveled cube at scale 30
                    // with one box sound.
                    desc.mModelType = ModelManager.ModelType.customBeveledCube;
                    desc.mCustomModel = CustomModel.GetBeveledCube();
                    desc.mScale = 30;
                    desc.mSoundID = (int)SoundManager.SoundType.box;
                    desc.mSoundCount = 1;
                }
                else if (Enum.TryParse(modelName, out modelType))
                {
                    // If the model name also names a sound, that single sound replaces the default
                    // pickup sound, though a sound word below can still override it.
                    desc.mModelType = modelType;
                    if (Enum.TryParse(modelName, out soundType))
                    {
                        desc.mSoundID = (int)soundType;
                        desc.mSoundCount = 1;
                    }
                }
                else if (Enum.TryParse(name, out textureType))
                {
                    // A name that matches no model but does match a texture becomes a billboard; a
                    // name matching neither keeps the defaults.
                    SetBillboard(desc, textureType);
                }

                // Each underscore-separated word is matched whole, so carrot does not match car.
                // When several words match, the later sound word wins: girl_owl walks at
                // WALK_SPEED because of girl and takes hoot0 with a count of 3 from owl.
                foreach (string word in name.Split('_'))
                {
                    if (Array.IndexOf(sWalkerWords, word) >= 0)
                    {
                        desc.mMoveType = Actor.MoveType.WalkRandom;
                        desc.mSpeed = WALK_SPEED;
                    }
                    int sound = Array.IndexOf(sSoundWords, word);
                    if (sound >= 0)
                    {
                        desc.mSoundID = (int)sSounds[sound];
                        desc.mSoundCount = sSoundCounts[sound];
                    }
                }

                mActorDescriptions[i] = desc;
            }

            // Falling food copies the plain food, which may come later in the list.
            for (int i = 0; i < mActorDescriptions.Length; i++)
            {
                if (mActorDescriptions[i] == null)
                {
                    // The trimmed name is parsed back to an ActorType, so _giant_strawberry_
                    // copies giant_strawberry's slot; Enum.Parse throws if the trimmed name is no
                    // ActorType. Only the copy gets FlipFall.
                    mActorDescriptions[i] = mActorDescriptions[(int)Enum.Parse(typeof(ActorType), mActorNames[i].Trim('_'))].Clone();
                    mActorDescriptions[i].mMoveType = Actor.MoveType.FlipFall;
                }
            }
        }

        /// <summary>
        /// A flat card showing the texture, about 40 wide and 50 high, turned to the camera.
        /// </summary>
        private void SetBillboard(ActorDescription desc, TextureManager.TextureType textureType)
        {
            desc.mModelType = ModelManager.ModelType.customBillboard;
            desc.mCustomModel = CustomModel.GetBillboard();
            desc.mTextureType = textureType;
            desc.mModelScale = new Vector3(40, 50, 1);
            desc.mFaceCamera = true;
        }

        public ActorDescription GetActorDescription(ActorType actorType)
        {
            // Returns the stored description itself, so changing it affects every actor of that
            // type that is set up afterwards.
            return mActorDescriptions[(int)actorType];
        }

        /// <summary>
        /// Sets up a pooled actor from the type's description and registers it.
        /// </summary>
        public Actor AddActor(ActorType actorType, Vector3 pos, Vector3 rot, float scale)
        {
            // The description must already exist, so CreateActorDescriptions has to have run
            // first.
            Actor actor = Actor.GetNewActor();
            actor.Setup(mActorDescriptions[(int)actorType], pos, rot, scale);
            AddActor(actor);
            return actor;
        }

        public void AddActor(Actor actor)
        {
            // The model and control types are read once, here, and nothing in this class moves an
            // actor between lists later.
            mActors.Add(actor);
            mActorsByModelType[(int)actor.GetModelType()].Add(actor);
            mActorsByControlType[(int)actor.mControlType].Add(actor);
        }

        public List<Actor> GetActors(ModelManager.ModelType modelType)
        {
            // The live list, not a copy: it grows as actors are added and is emptied by ClearAll.
            return mActorsByModelType[(int)modelType];
        }

        public List<Actor> GetActors(Actor.ControlType controlType)
        {
            return mActorsByControlType[(int)controlType];
        }

        public Vector3 GetMainPlayerPosition()
        {
            // The first Controller1 actor counts as the main player, free or not. When there is
            // none, the origin is returned.
            foreach (Actor actor in mActorsByControlType[(int)Actor.ControlType.Controller1])
            {
                return actor.GetPosition();
            }
            return Vector3.Zero;
        }

        /// <summary>
        /// Empties every list and restarts the actor pool, so nothing of the last level stays.
        /// </summary>
        public void ClearAll()
        {
            mActors.Clear();
            foreach (List<Actor> list in mActorsByModelType)
            {
                list.Clear();
            }
            foreach (List<Actor> list in mActorsByControlType)
            {
                list.Clear();
            }
            Actor.ResetPool();
        }

        /// <summary>
        /// Moves every actor, then tests each player against every collidable actor: what the
        /// player may pick up sticks to it and scores, anything else it bounces off.
        /// </summary>
        public void UpdateActorPhysics(float dt)
        {
            // Every active actor moves before any contact test, so all the tests see this frame's
            // positions.
            foreach (Actor actor in mActors)
            {
                if (!actor.IsFree())
                {
                    actor.UpdatePhysics(dt);
                    actor.PostPhysicsUpdate(dt);
                }
            }

            // Only contacts with Controller1 actors are resolved here; contacts between two other
            // actors are not tested.
            foreach (Actor player in mActorsByControlType[(int)Actor.ControlType.Controller1])
            {
                if (player.IsFree())
                    continue;

                foreach (Actor other in mActors)
                {
                    if (other == player || !other.ShouldBeInCollisionList())
                        continue;

                    // Intersects returns the part that was hit, or null for no contact; BounceOff
                    // receives that part.
                    Actor part = Actor.Intersects(player, other, true);
                    if (part == null)
                        continue;

                    // Both checks must pass for a pick-up. The picked item is parented to the
                    // player, counted, announced by name, and plays its pickup sound, and the
                    // player plays its pickup squash.
                    if (player.CanPickup(other) && GameManager.CanPickup(other))
                    {
                        other.SetTransformParent(player);
                        GameManager.ItemCollected(other);
                        HUDManager.PostPickupMessage(RenroTro.FixUpName(other.GetName()));
                        SoundManager.GetSoundManager().Play(other.GetPickupSound());
                        player.StartSquashAnim(Actor.SquashAnim.Pickup);
                    }
                    else
                    {
                        player.BounceOff(other, part);
                    }
                }
            }
        }
    }
}
