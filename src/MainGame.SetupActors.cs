/*
 * Builds the scene for the level named by mCurrentLevelID through one method, SetupActors, which
 * walks an if/else chain with one branch per LevelID. Each branch lays down a ground plane and
 * walls and may add map geometry through AddGeoActorsFromMap. It then either places actors at once
 * through mActorManager or queues ActorSpawn entries on mActorSpawnManager. The Random branch also
 * writes its rolled settings into GameManager.GetCurrentLevelData(). After any branch the player
 * actor is added and AddWaterPlaneIfNeeded runs last, while an unknown level throws before either
 * happens.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace BradaDex
{
    public partial class MainGame : Game
    {
        #region SETUP
        // Sets up the actors for the level
        private int SetupActors()
        {
            // Only the ShapesAndNumbers branch assigns this variable. The other branches keep the
            // actors they build in their own locals, such as letter, boxActor, starActor,
            // actorCube or a.
            Actor actor = null;

            // The value returned at the end, filled in one of three ways per branch. Some branches
            // use a fixed figure: Intro, VeggieFall, BearCrazy, GirlCrazy and Ocean use 100, and
            // TooManyPrincesses uses 120. Some count one per actor they add. Others add counts on
            // top of what AddGeoActorsFromMap returns. MegaPoops takes its figure from level data.
            // Selection never touches it, so it returns 0 for that level.
            int currentActorCount = 0;

            // Intro places nothing but a black ground plane and black walls. The player is added
            // after the chain like every other level.
            if (LevelID.Intro == mCurrentLevelID)
            {
                AddGroundPlane(TextureManager.TextureType.white, Color.Black);
                AddWalls(TextureManager.TextureType.white, new Color[] { Color.Black });
                // A fixed figure that is not tied to anything this branch creates.
                currentActorCount = 100;
            }
            else if (LevelID.Selection == mCurrentLevelID)
            {
                // The ground plane is kept in a local because its material is changed after the
                // walls are added.
                Actor groundPlane = AddGroundPlane(TextureManager.TextureType.laser_orb, Color.White);
                AddWalls(TextureManager.TextureType.laser_orb, new Color[] { Color.Gray });
                // The result of AddWalls was not kept, so the GrayScale material reaches only the
                // ground plane here, not the walls.
                groundPlane.SetMaterial(MaterialManager.MaterialID.GrayScale);

                // Sixteen trigger creators run in a row. None of them adds to currentActorCount,
                // so this branch leaves it at 0.
                CreateMegaPoopsTrigger();
                CreateGetBigTrigger();
                CreateZooTrigger();
                CreateTwinsTrigger();
                CreateLettersTrigger();
                CreateShapesAndNumbersTrigger();
                CreateBallsAndBoxesTrigger();
                CreateRandomTrigger();
                CreateStarsTrigger();
                CreateBearsTrigger();
                CreatePrincessTrigger();
                CreateMermaidTrigger();
                CreateLittleCousinsTrigger();
                CreateAnythingGoesTrigger();
                CreateGirlTrigger();
                CreateVeggieFallTrigger();
            }
            else if (LevelID.Twin == mCurrentLevelID)
            {
                // Twin uses the default ground plane and walls colored from mColorList.
                AddGroundPlane();
                AddWalls(TextureManager.TextureType.white, mColorList);
                // Twin map geometry is built as beveled cubes colored from mColorList, stretched
                // to the stage width and depth, with a height argument of 300f.
                AddGeoActorsFromMap(MapManager.MapName.Twin, GameManager.GetStageWidth(), 300f, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);

                // Thirteen actor types. The loops below place each of them twice.
                ActorManager.ActorType[] twin_actors = new ActorManager.ActorType[] 
                { 
                    ActorManager.ActorType.ballerina, 
                    ActorManager.ActorType.balloon_selling_girl,
                    ActorManager.ActorType.big_family,
                    ActorManager.ActorType.box_of_candy,
                    ActorManager.ActorType.car,
                    ActorManager.ActorType.colorful_hair,
                    ActorManager.ActorType.dark_butterfly,
                    ActorManager.ActorType.doll,
                    ActorManager.ActorType.ice_skating_flashy_cat,
                    ActorManager.ActorType.layered_christmas_cake,
                    ActorManager.ActorType.push_pin,
                    ActorManager.ActorType.thunder_storm,
                    ActorManager.ActorType.winking_butterfly
                };

                // All copies in this level share size 1.5.
                float size = 1.5f;

                // The outer pass runs twice over the whole list. Each add draws its own position
                // from GetRandomXZPositionInBounds(100), so the two copies of a type land
                // independently of each other.
                for (int i = 0; i < 2; i++)
                {
                    for (int ii = 0; ii < twin_actors.Length; ii++)
                    {
                        mActorManager.AddActor(
                            twin_actors[ii],
                            GameManager.GetRandomXZPositionInBounds(100),
                            Vector3.Zero,
                            size);
                    }
                }
                // Computed from the list length rather than counted inside the loop: 13 types
                // times 2 passes gives 26. If the outer loop bound changes, this multiplier must
                // change with it or the returned figure drifts from what was placed.
                currentActorCount = twin_actors.Length * 2;
            }
            else if (LevelID.Zoo == mCurrentLevelID)
            {
                // Zoo uses a green-yellow ground plane, walls from mColorList, and Zoo map
                // geometry at height 150f.
                AddGroundPlane(TextureManager.TextureType.white, Color.GreenYellow);
                AddWalls(TextureManager.TextureType.white, mColorList);
                AddGeoActorsFromMap(MapManager.MapName.Zoo, GameManager.GetStageWidth(), 150f, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);

                // Twenty-two animal types, each placed once per size pass below.
                ActorManager.ActorType[] actors = new ActorManager.ActorType[]
                {
                    ActorManager.ActorType.baby_bear,
                    ActorManager.ActorType.ballerina_bear,
                    ActorManager.ActorType.big_fat_bear,
                    ActorManager.ActorType.big_rainbow_bird,
                    ActorManager.ActorType.black_and_gray_bear,
                    ActorManager.ActorType.cat,
                    ActorManager.ActorType.claw_owl,
                    ActorManager.ActorType.crab,
                    ActorManager.ActorType.dark_butterfly,
                    ActorManager.ActorType.delicate_cat,
                    ActorManager.ActorType.delicate_dog,
                    ActorManager.ActorType.eyelash_bear,
                    ActorManager.ActorType.giraffe_rider,
                    ActorManager.ActorType.girl_owl,
                    ActorManager.ActorType.hippo_rider,
                    ActorManager.ActorType.jaguar,
                    ActorManager.ActorType.light_butterfly,
                    ActorManager.ActorType.pet_turkey,
                    ActorManager.ActorType.pink_eyed_owl,
                    ActorManager.ActorType.scuttle,
                    ActorManager.ActorType.taped_ear,
                    ActorManager.ActorType.walking_fish
                };

                // Starting size. It grows by half after each full pass over the list.
                float size = 1.0f;

                // Four passes give sizes 1.0, 1.5, 2.25 and 3.375, so every animal appears at four
                // sizes. That makes 22 × 4 = 88 actors, and the counter below ends at 88.
                for (int sizeIndex = 0; sizeIndex < 4; sizeIndex++)
                {
                    for (int actorIndex = 0; actorIndex < actors.Length; actorIndex++)
                    {
                        mActorManager.AddActor(
                            actors[actorIndex],
                            GameManager.GetRandomXZPositionInBounds(100),
                            Vector3.Zero,
                            size);
                        // Counted per add, so this branch's total always matches the actors it
                        // created.
                        currentActorCount++;
                    }
                    // Applied only after the inner loop finishes, so every type in one pass shares
                    // the same size.
                    size *= 1.5f;
                }
            }
            else if (mCurrentLevelID == LevelID.Letters)
            {
                // Fixed drop points for the letters, used strictly in order. The counter below
                // doubles as the index into this array, so entry k receives the k-th letter
                // placed. Every entry shares the same y value.
                Vector3[] positions = new Vector3[]
                {
                    new Vector3(0f, 19.7500019f, -215.804596f),
                    new Vector3( -21.2304096f, 19.7500019f, -358.55758f ),
                    new Vector3( -61.41246f, 19.7500019f, -547.449158f ),
                    new Vector3( -34.4925613f, 19.7500019f, -711.269165f ),
                    new Vector3( 119.946747f, 19.7500019f, -782.985f ),
                    new Vector3( 310.458496f, 19.7500019f, -805.645447f ),
                    new Vector3( 467.178772f, 19.7500019f, -757.9306f ),
                    new Vector3( 564.667786f, 19.7500019f, -705.922913f ),
                    new Vector3( 635.636536f, 19.7500019f, -599.812622f ),
                    new Vector3( 802.647217f, 19.7500019f, -482.871429f ),
                    new Vector3( 760.138367f, 19.7500019f, -318.790314f ),
                    new Vector3( 749.584351f, 19.7500019f, -157.033295f ),
                    new Vector3( 722.401184f, 19.7500019f, 0.476190072f ),
                    new Vector3( 686.4155f, 19.7500019f, 153.385895f ),
                    new Vector3( 693.131f, 19.7500019f, 315.337891f ), 
                    new Vector3( 583.125427f, 19.7500019f, 361.076294f ),
                    new Vector3( 421.081970f, 19.7500019f, 392.641235f ), 
                    new Vector3( 257.489044f, 19.7500019f, 350.939209f ),
                    new Vector3( 111.976387f, 19.7500019f, 241.019302f ), 
                    new Vector3( 37.74911f, 19.7500019f, 89.7450943f ), 
                    new Vector3( -96.15511f, 19.7500019f, 21.5118237f ), 
                    new Vector3( -191.121201f, 19.7500019f, 179.517502f ),
                    new Vector3( -303.810547f, 19.7500019f, 233.614899f ),
                    new Vector3( -452.57209f, 19.7500019f, 222.642227f ),
                    new Vector3( -633.3612f, 19.7500019f, 196.443054f ),
                    new Vector3( -721.9838f, 19.7500019f, -5.06334686f ),
                    new Vector3( -709.013733f, 19.7500019f, -157.858398f ),
                    new Vector3( -669.072449f, 19.7500019f, -327.401947f ),
                    new Vector3( -553.929f, 19.7500019f, -476.6325f ),
                    new Vector3( -428.4149f, 19.7500019f, -570.711853f ),
                    new Vector3( -267.588318f, 19.7500019f, -505.648621f ),
                    new Vector3( -299.413086f, 19.7500019f, -697.605652f ),
                    new Vector3( -489.045258f, 19.7500019f, -735.20593f ),
                    new Vector3( -665.803467f, 19.7500019f, -658.113647f ),
                    new Vector3( -895.1976f, 19.7500019f, -797.901733f ),
                    new Vector3( -856.0445f, 19.7500019f, -643.981812f ),
                    new Vector3( -812.8217f, 19.7500019f, -487.3857f ),
                    new Vector3( -549.357f, 19.7500019f, -317.149628f ),
                    new Vector3( -521.9243f, 19.7500019f, -67.20895f ),
                    new Vector3( -360.7827f, 19.7500019f, -5.936355f ),
                    new Vector3( -328.8799f, 19.7500019f, -216.393707f ),
                    new Vector3( -184.717514f, 19.7500019f, -339.655609f ),
                    new Vector3( 167.335693f, 19.7500019f, -0.5965428f ),
                    new Vector3( 366.7104f, 19.7500019f, 111.8931f ),
                    new Vector3( 395.7845f, 19.7500019f, -45.7309761f ),
                    new Vector3( 523.2864f, 19.7500019f, -255.587372f ),
                    new Vector3( 462.6944f, 19.7500019f, -450.8375f ),
                    new Vector3( 312.0653f, 19.7500019f, -562.6477f ),
                    new Vector3( 121.865135f, 19.7500019f, -480.692f ),
                    new Vector3( 247.8328f, 19.7500019f, -304.517792f ),
                    new Vector3( 378.6672f, 19.7500019f, -202.6687f ),
                    new Vector3( 690.638537f, 19.7500019f, -880.361f ),
                    new Vector3( 826.821899f, 19.7500019f, -824.0394f ),
                    new Vector3( 900f, 19.7500019f, -697.800415f ),
                    new Vector3( 872.824f, 19.7500019f, -231.261627f ),
                    new Vector3( 837.600647f, 19.7500019f, 9.017039f ),
                    new Vector3( 826.453369f, 19.7500019f, 276.454f ),
                    new Vector3( 803.6794f, 19.7500019f, 475.486481f ),
                    new Vector3( 673.9358f, 19.7500019f, 570.599609f ),
                    new Vector3( -297.4686f, 19.7500019f, 570.141357f ),
                    new Vector3( -429.2686f, 19.7500019f, 566.347839f ),
                    new Vector3( -574.8687f, 19.7500019f, 451.231873f ),
                    new Vector3( -679.5335f, 19.7500019f, 535.768860f ),
                    new Vector3( -693.788513f, 19.7500019f, 596.797729f ),
                    new Vector3( -481.235504f, 19.7500019f, 785.9705f ),
                    new Vector3( -339.334137f, 19.7500019f, 828.3938f )
                };

                // Letters uses a wheat-colored plain ground plane and walls from mColorList, with
                // no map geometry.
                AddGroundPlane(TextureManager.TextureType.white, Color.Wheat);
                AddWalls(TextureManager.TextureType.white, mColorList);

                // Set to 0 because it is the index into positions as well as the returned count.
                // The loop reads positions[currentActorCount] before incrementing it.
                currentActorCount = 0;
                // Two passes over the letter types. Pass 0 uses scale 1.0 and pass 1 uses 1.0 +
                // 0.6 × 1 = 1.6, so each letter appears once at each scale.
                for (int radiiState = 0; radiiState < 2; radiiState++)
                {
                    // Walks ActorType values from 0 up to and including z by casting the loop
                    // index. This relies on the letter types occupying 0 through z in the enum.
                    // There is no wraparound on the index, so the 66 entries in positions must
                    // cover 2 × ((int)z + 1) placements.
                    for (int actorIndex = 0; actorIndex <= (int)ActorManager.ActorType.z; actorIndex++)
                    {

                        // Depends only on the outer pass, so every letter in one pass gets the
                        // same scale.
                        float scale = 1.0f + 0.6f*radiiState;

                        // The index carries on from the first pass into the second, so the larger
                        // letters take the later entries of positions.
                        Vector3 pos = positions[currentActorCount];

                        Actor letter = mActorManager.AddActor(
                                         (ActorManager.ActorType)actorIndex,
                                         pos,
                                         Vector3.Zero,
                                         scale);

                        // The material, color and shininess are applied to the actor that AddActor
                        // returns. Each letter gets Glass, a color from mColorList picked by
                        // RenroTro.GetRand, and Globals.DEFAULT_GLASS_SHININESS.
                        letter.SetMaterial(MaterialManager.MaterialID.Glass);
                        letter.mColor = mColorList[RenroTro.GetRand(mColorList.Length)];
                        letter.SetShininess(Globals.DEFAULT_GLASS_SHININESS);
                        currentActorCount++;
                    }
                }
            }
            else if (mCurrentLevelID == LevelID.ShapesAndNumbers)
            {
                // Eighty candidate positions, several of them well above the common ground height.
                // The loop below reads them modulo the array length, so placement wraps around
                // instead of running past the end.
                Vector3[] positions = new Vector3[]
                {
                    new Vector3( -210.053467f, 19.7500019f, 431.0864f ),
                    new Vector3( -268.190155f, 19.7500019f, 298.731f ),
                    new Vector3( -310.018768f, 19.7500019f, 200.252716f ),
                    new Vector3( -372.117981f, 77.1864166f, 52.23887f ),
                    new Vector3( -416.466858f, 19.7500019f, -90.50282f ),
                    new Vector3( -446.720581f, 19.7500019f, -187.8779f ),
                    new Vector3( -455.268372f, 19.7500019f, -316.024384f ),
                    new Vector3( -363.2155f, 19.7500019f, -371.724f ),
                    new Vector3( -269.036499f, 19.7500019f, -386.474426f ),
                    new Vector3( -227.132385f, 19.7500019f, -458.922119f ),
                    new Vector3( -259.166229f, 19.7500019f, -564.369141f ),
                    new Vector3( -222.040085f, 19.7500019f, -642.375f ),
                    new Vector3( 8.524482f, 77.11237f, -701.8243f ),
                    new Vector3( 103.516533f, 77.07114f, -695.9529f ),
                    new Vector3( 253.334854f, 76.92903f, -698.623413f ),
                    new Vector3( 358.139f, 77.01408f, -678.260315f ),
                    new Vector3( 460.9093f, 77.20622f, -697.99f ),
                    new Vector3( 539.487268f, 76.95827f, -708.914783f ),
                    new Vector3( 634.263123f, 76.74306f, -722.428589f ),
                    new Vector3( 695.591f, 77.07068f, -585.0572f ),
                    new Vector3( 725.214f, 77.17204f, -416.0246f ),
                    new Vector3( 684.5869f, 76.78384f, -325.344f ),
                    new Vector3( 678.1868f, 76.86513f, -206.963882f ),
                    new Vector3( 683.789185f, 77.12473f, -119.0377f ),
                    new Vector3( 712.7581f, 76.97009f, 15.87946f ),
                    new Vector3( 692.445068f, 55.8887748f, 141.557297f ),
                    new Vector3( 665.168213f, 19.7500019f, 207.605194f ),
                    new Vector3( 661.759949f, 19.7500019f, 302.279297f ),
                    new Vector3( 658.25508f, 19.7500019f, 396.1818f ),
                    new Vector3( 590.7276f, 19.7500019f, 495.852f ),
                    new Vector3( 467.376587f, 19.7500019f, 486.951111f ),
                    new Vector3( 365.1676f, 19.7500019f, 450.130615f ),
                    new Vector3( 244.052597f, 161.833496f, 392.045563f ),
                    new Vector3( 197.375168f, 161.833496f, 286.129486f ),
                    new Vector3( -91.7656555f, 221.2123f, 161.353302f ),
                    new Vector3( -297.8103f, 173.500107f, 362.965f ),
                    new Vector3( -512.6644f, 167.250229f, 382.9589f ),
                    new Vector3( -548.335449f, 150.027557f, 228.6462f ),
                    new Vector3( -524.963f, 163.778f, -61.64921f ),
                    new Vector3( -572.7804f, 167.2499f, -178.9735f ),
                    new Vector3( -574.8807f, 159.750229f, -418.795f ),
                    new Vector3( -504.5278f, 159.749923f, -476.624725f ),
                    new Vector3( -367.173f, 167.250229f, -550.1406f ),
                    new Vector3( -225.9821f, 161.833496f, -645.1491f ),
                    new Vector3( -169.7224f, 174.3334f, -614.6145f ),
                    new Vector3( 13.8276577f, 227.61508f, -566.2973f ),
                    new Vector3( 105.966995f, 204.698074f, -482.207f ),
                    new Vector3( 256.163483f, 170.166794f, -408.0837f ),
                    new Vector3( 347.7115f, 147.2498f, -330.2976f ),
                    new Vector3( 292.1792f, 163.778f, -243.8248f ),
                    new Vector3( 337.566467f, 155.1665f, -124.3642f ),
                    new Vector3( 451.4307f, 167.250229f, -19.8168392f ),
                    new Vector3( 479.3491f, 163.778f, 162.2615f ),
                    new Vector3( 452.534515f, 167.2499f, 190.030792f ),
                    new Vector3( 314.776184f, 167.250229f, 296.240784f ),
                    new Vector3( 91.57401f, 19.7500019f, -338.105896f ),
                    new Vector3( 114.2876f, 19.7500019f, -163.830292f ),
                    new Vector3( 502.4921f, 19.7500019f, -234.440109f ),
                    new Vector3( 176.206f, 19.7500019f, -542.260742f ),
                    new Vector3( -187.182083f, 19.7500019f, -268.192474f ),
                    new Vector3( -202.665039f, 19.7500019f, -91.83598f ),
                    new Vector3( -322.891479f, 19.7500019f, -251.209167f ),
                    new Vector3( -107.205444f, 163.778f, -175.1657f ),
                    new Vector3( 86.45574f, 201.7226f, 16.0526123f ),
                    new Vector3( 201.5803f, 171.7972f, 644.2881f ),
                    new Vector3( 440.008972f, 173.880508f, 610.5239f ),
                    new Vector3( 567.0709f, 164.158127f, -357.170532f ),
                    new Vector3( 462.8932f, 171.7972f, -450.07312f ),
                    new Vector3( -11.321f, 234.205276f, -420.0752f ),
                    new Vector3( -197.999054f, 229.208481f, -307.962769f ),
                    new Vector3( -421.3433f, 233.993744f, 123.207321f ),
                    new Vector3( -422.837433f, 176.658218f, 627.2859f ),
                    new Vector3( -740.0f, 231.758507f, 605.7946f ),
                    new Vector3( -740.0f, 232.450104f, 284.4505f ),
                    new Vector3( -740.0f, 172.908295f, -369.117371f ),
                    new Vector3( -740.0f, 176.658218f, -740.0f ),
                    new Vector3( -513.6882f, 169.1583f, -740.0f ),
                    new Vector3( -308.423645f, 174.713806f, -740.0f ),
                    new Vector3( 740.0f, 50.8935852f, 586.619812f ),
                    new Vector3( -238.3093f, 226.020187f, 740.0f ),
                };

                // ShapesAndNumbers uses a ghost-white ground plane, walls from mColorList, and
                // ThinBorder map geometry at height 800f.
                AddGroundPlane(TextureManager.TextureType.white, Color.GhostWhite);
                AddWalls(TextureManager.TextureType.white, mColorList);
                // The geometry count is held back here. It is added only after the placement loop,
                // because currentActorCount serves as the position index until then.
                int geoActorCount = AddGeoActorsFromMap(MapManager.MapName.ThinBorder, GameManager.GetStageWidth(), 800f, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);

                // Five shape types come first, then the numbers are appended below, for sixteen
                // entries in all.
                List<ActorManager.ActorType> shapeActors = new List<ActorManager.ActorType>();
                shapeActors.Add(ActorManager.ActorType.circle);
                shapeActors.Add(ActorManager.ActorType.square);
                shapeActors.Add(ActorManager.ActorType.triangle);
                shapeActors.Add(ActorManager.ActorType.rectangle);
                shapeActors.Add(ActorManager.ActorType.oval);
                for (int numberActorIndex = 0; numberActorIndex <= 10; numberActorIndex++)
                {
                    // Adds eleven consecutive enum values starting at zero, so this depends on
                    // zero to ten staying in order in ActorType.
                    shapeActors.Add(ActorManager.ActorType.zero + numberActorIndex);
                }

                // Four scale passes over the sixteen types give 64 actors. With 80 positions the
                // modulo never wraps, and the last actor reads positions[63]. A sixth pass would
                // reach index 80 and read positions[0] again.
                foreach (float scale in new float[] { 1.0f, 1.2f, 1.7f, 2.2f })
                {
                    foreach (ActorManager.ActorType actorType in shapeActors)
                    {
                        // Actors sharing an index across passes do not collide, because the index
                        // keeps growing through all four passes rather than restarting per scale.
                        Vector3 randPos = positions[currentActorCount % positions.Length];
                        actor = mActorManager.AddActor(actorType, randPos, Vector3.Zero, scale);
                        // Each shape or number gets an independent random color from mColorList.
                        actor.mColor = mColorList[RenroTro.GetRand(mColorList.Length)];
                        currentActorCount++;
                    }
                }
                // Only now is the geometry added in, giving 64 plus whatever the ThinBorder map
                // produced.
                currentActorCount += geoActorCount;
            }
            else if (LevelID.BallsAndBoxes == mCurrentLevelID)
            {
                // Walls go in before the ground plane in this branch. The ground gets a single
                // color picked from mColorList.
                AddWalls(TextureManager.TextureType.white, mColorList);
                AddGroundPlane(TextureManager.TextureType.white, mColorList[RenroTro.GetRand(mColorList.Length)]);
                // One hundred fixed spots. Each index becomes either a ball or a cube, and the
                // index also decides the size tier.
                Vector3[] positions = new Vector3[]
                {
                   new Vector3(-239.498535f, 19.7500019f, -123.616531f),
                   new Vector3(-312.208435f, 19.7500019f, -87.99524f),
                   new Vector3(-374.5381f, 19.7500019f, -93.67825f),
                   new Vector3(-336.090607f, 19.7500019f, -181.4403f),
                   new Vector3(-335.233185f, 19.7500019f, -240.660095f),
                   new Vector3(-412.796875f, 19.7500019f, -249.031403f),
                   new Vector3(-473.976715f, 19.7500019f, -200.1709f),
                   new Vector3(-482.443f, 19.7500019f, -130.245125f),
                   new Vector3(-510.154633f, 19.7500019f, -64.44224f),
                   new Vector3(-584.2397f, 19.7500019f, -60.6088142f),
                   new Vector3(-638.9771f, 111.833496f, -128.080109f),
                   new Vector3(-637.340759f, 165.5835f, -213.209808f),
                   new Vector3(-564.30164f, 175.027756f, -250.114059f),
                   new Vector3(-507.795837f, 131.277405f, -193.186264f),
                   new Vector3(-572.8217f, 50.99918f, -141.696411f),
                   new Vector3(-672.6858f, 53.98632f, -181.9852f),
                   new Vector3(-744.368896f, 48.0835876f, -143.131714f),
                   new Vector3(-772.350464f, 26.6250172f, -50.38096f),
                   new Vector3(-790.800232f, 19.7500019f, -119.546295f),
                   new Vector3(-815.402527f, 19.7500019f, -197.970413f),
                   new Vector3(-783.7858f, 19.7500019f, -277.960815f),
                   new Vector3(-738.483521f, 19.7500019f, -353.395142f),
                   new Vector3(-719.957f, 19.7500019f, -424.1248f),
                   new Vector3(-651.0716f, 19.7500019f, -460.420410f),
                   new Vector3(-563.546509f, 19.7500019f, -435.89724f),
                   new Vector3(-91.82975f, 19.7500019f, -314.385315f),
                   new Vector3(-26.6063480f, 19.7500019f, -446.86649f),
                   new Vector3(-61.68708f, 19.7500019f, -555.43658f),
                   new Vector3(6.03411341f, 19.7500019f, -649.341553f),
                   new Vector3(115.718262f, 19.7500019f, -644.3268f),
                   new Vector3(182.465378f, 19.7500019f, -546.375366f),
                   new Vector3(271.7663f, 19.7500019f, -511.124786f),
                   new Vector3(309.325073f, 19.7500019f, -591.00354f),
                   new Vector3(287.953644f, 19.7500019f, -692.076111f),
                   new Vector3(351.653f, 19.7500019f, -770.620361f),
                   new Vector3(466.781921f, 68.0834274f, -739.681152f),
                   new Vector3(363.772797f, 172.5279f, -657.1693f),
                   new Vector3(219.425827f, 138.08297f, -686.791321f),
                   new Vector3(114.8545f, 31.4167328f, -774.251587f),
                   new Vector3(11.9268284f, 48.0835876f, -773.98907f),
                   new Vector3(-37.17442f, 28.3263855f, -650.556458f),
                   new Vector3(86.77313f, 123.916939f, -531.419f),
                   new Vector3(154.329147f, 168.777908f, -480.0803f),
                   new Vector3(271.117157f, 163.777725f, -482.732f),
                   new Vector3(382.876190f, 68.0826f, -545.01929f),
                   new Vector3(450.637848f, 54.75021f, -651.44971f),
                   new Vector3(593.2559f, 22.5972252f, -686.310f),
                   new Vector3(722.6587f, 19.7500019f, -728.53156f),
                   new Vector3(759.1033f, 19.7500019f, -659.372742f),
                   new Vector3(706.2462f, 19.7500019f, -570.14132f),
                   new Vector3(896.339905f, 19.7500019f, -424.0979f),
                   new Vector3(900.0f, 19.7500019f, -308.0266f),
                   new Vector3(844.114441f, 19.7500019f, -230.5608f),
                   new Vector3(827.200134f, 19.7500019f, -137.231567f),
                   new Vector3(875.4074f, 19.7500019f, -32.8819122f),
                   new Vector3(775.190247f, 103.083473f, 33.13973f),
                   new Vector3(664.7844f, 174.333511f, -30.46389f),
                   new Vector3(637.381165f, 152.666504f, 77.4751892f),
                   new Vector3(725.235f, 73.49929f, 117.21841f),
                   new Vector3(900.0f, 53.98638f, 125.6077f),
                   new Vector3(900.0f, 28.4305725f, 235.0132f),
                   new Vector3(879.7634f, 19.7500019f, 339.942932f),
                   new Vector3(781.8939f, 19.7500019f, 338.421631f),
                   new Vector3(695.761719f, 19.7500019f, 341.72712f),
                   new Vector3(670.525452f, 19.7500019f, 424.9696f),
                   new Vector3(744.5488f, 19.7500019f, 487.444824f),
                   new Vector3(839.0246f, 19.7500019f, 542.7986f),
                   new Vector3(859.670166f, 19.7500019f, 640.078796f),
                   new Vector3(782.0314f, 19.7500019f, 665.39801f),
                   new Vector3(686.4924f, 19.7500019f, 699.137756f),
                   new Vector3(699.7959f, 19.7500019f, 797.528076f),
                   new Vector3(777.7798f, 19.7500019f, 854.866333f),
                   new Vector3(856.1774f, 19.7500019f, 806.541870f),
                   new Vector3(900.0f, 19.7500019f, 752.693237f),
                   new Vector3(825.298425f, 19.7500019f, 900.0f),
                   new Vector3(690.0588f, 144.333496f, 899.0287f),
                   new Vector3(576.9901f, 176.277771f, 869.261719f),
                   new Vector3(493.0459f, 144.3331f, 811.6837f),
                   new Vector3(432.754456f, 38.9157753f, 716.223f),
                   new Vector3(502.3802f, 53.0836f, 746.3584f),
                   new Vector3(331.0752f, 19.7500019f, 849.347717f),
                   new Vector3(253.426208f, 19.7500019f, 722.322632f),
                   new Vector3(201.249847f, 19.7500019f, 590.4535f),
                   new Vector3(88.78426f, 19.7500019f, 622.0835f),
                   new Vector3(61.0322266f, 19.7500019f, 800.8615f),
                   new Vector3(-39.3717537f, 19.7500019f, 896.414551f),
                   new Vector3(-191.971512f, 19.7500019f, 869.471533f),
                   new Vector3(-239.490219f, 19.7500019f, 759.339333f),
                   new Vector3(-252.417496f, 19.7500019f, 605.7344f),
                   new Vector3(-230.248734f, 19.7500019f, 505.4671f),
                   new Vector3(-77.9468384f, 138.0835f, 669.5568f),
                   new Vector3(-197.939285f, 134.749695f, 857.1489f),
                   new Vector3(-434.8556f, 38.7085724f, 898.1108f),
                   new Vector3(-622.60992f, 19.7500019f, 850.620789f),
                   new Vector3(-815.9587f, 111.833496f, 746.4294f),
                   new Vector3(-872.843933f, 171.416656f, 624.161743f),
                   new Vector3(-780.066406f, 73.49929f, 503.687073f),
                   new Vector3(-622.9199f, 36.4169f, 527.3226f),
                   new Vector3(-652.468f, 127.666885f, 806.8809f),
                   new Vector3(-469.022369f, 46.4862633f, 660.0227f)
                };

                // Overwritten at the top of every iteration, so the tier bonus never accumulates.
                float size = 1.0f;

                // Total position count, used to derive the quartile thresholds below.
                int max = positions.Length;


                for (int i = 0; i < positions.Length; i++)
                {
                    // Resetting here keeps each index's size independent of the previous one.
                    size = 1.0f;

                    // Integer division sets the tier limits. With max = 100, i above 75 gets 4.0,
                    // above 50 gets 2.5, above 25 gets 1.65, and 0 through 25 keep 1.0. The tests
                    // use >, so i = 75 falls in the 2.5 tier and i = 25 stays at 1.0.
                    if (i > 3 * max / 4)
                    {
                        size += 3f;
                    }
                    else if (i > 2 * max / 4)
                    {
                        size += 1.5f;
                    }
                    else if (i > max / 4)
                    {
                        size += 0.65f;
                    }

                    // Every third index is a ball (0, 3, 6 and so on) and the rest are cubes. For
                    // indices 0 to 99 that gives 34 balls and 66 cubes.
                    bool isBall = i % 3 == 0;

                    //create a box
                    Actor boxActor = Actor.GetNewActor();
                    // These actors are built by hand: GetNewActor, then Setup with model, texture,
                    // position, size and color, then the move type, then AddActor. The other
                    // branches mostly pass an ActorType to mActorManager.AddActor instead.
                    if (isBall)
                    {
                        // Balls take the tier size directly, with no custom model, and a random
                        // color from mColorList.
                        boxActor.Setup(Actor.ActorFlags.Default, ModelManager.ModelType.ball,
                            TextureManager.TextureType.white, Actor.ControlType.System, positions[i],
                                Vector3.Zero, size, Vector3.One /*scale*/, 100 /*mass*/, true /*drawShadow*/, 1f, "BALL",
                                    null /*custom model*/, MaterialManager.MaterialID.Default, mColorList[RenroTro.GetRand(mColorList.Length)]);
                    }
                    else
                    {
                        // Cubes pass 30 times the tier size, so a top-tier cube gets 120 where a
                        // top-tier ball gets 4. The mesh comes from CustomModel.GetBeveledCube.
                        boxActor.Setup(Actor.ActorFlags.Default, ModelManager.ModelType.customBeveledCube,
                            TextureManager.TextureType.white, Actor.ControlType.System, positions[i],
                                Vector3.Zero, 30f * size, Vector3.One /*scale*/, 100 /*mass*/, true /*drawShadow*/, 1f, "CUBE",
                                    CustomModel.GetBeveledCube(), MaterialManager.MaterialID.Default, mColorList[RenroTro.GetRand(mColorList.Length )]);
                    }
                    // The move type is set after Setup and before the actor is handed to
                    // mActorManager.
                    boxActor.SetMoveType(Actor.MoveType.Fixed);
                    mActorManager.AddActor(boxActor);
                }
                // Set from the array length rather than counted. This equals the number of loop
                // iterations, one actor per position.
                currentActorCount = positions.Length;
            } else if (LevelID.Stars == mCurrentLevelID)
            {
                // Fixed star positions. Every entry becomes one white ball, so the branch's count
                // equals the number of entries.
                Vector3[] positions = new Vector3[]
                {
                    new Vector3(-47.3612747f, 19.75f, -421.51163f),
                    new Vector3(-47.3612747f, 19.75f, -421.51163f),
                    new Vector3(-66.94255f, 19.75f, -391.441315f),
                    new Vector3(-225.003845f, 19.75f, -391.441315f),
                    new Vector3(-259.592865f, 19.75f, -391.441315f),
                    new Vector3(-217.894653f, 19.75f, -335.438141f),
                    new Vector3(-189.962799f, 19.75f, -271.812256f),
                    new Vector3(-132.335114f, 19.75f, -273.142517f),
                    new Vector3(-112.13774f, 19.75f, -336.68673f),
                    new Vector3(-127.87278f, 19.75f, -398.873718f),
                    new Vector3(-166.674423f, 19.75f, -457.375824f),
                    new Vector3(-189.999146f, 19.75f, -407.396637f),
                    new Vector3(-158.265701f, 19.75f, -335.84082f),
                    new Vector3(-132.667328f, 19.75f, -365.87323f),
                    new Vector3(-207.029404f, 19.75f, -382.414795f),
                    new Vector3(-257.944f, 19.75f, -438.078308f),
                    new Vector3(-176.735184f, 19.75f, -446.498016f),
                    new Vector3(-95.9980316f, 19.75f, -462.371918f),
                    new Vector3(-28.3425789f, 19.75f, -435.006195f),
                    new Vector3(-48.5773f, 19.75f, -346.136902f),
                    new Vector3(-146.134735f, 19.75f, -339.875305f),
                    new Vector3(-208.978409f, 19.75f, -287.840973f),
                    new Vector3(-173.02446f, 19.75f, -222.514786f),
                    new Vector3(-112.32743f, 19.75f, -318.167206f),
                    new Vector3(-26.8791370f, 20.0079079f, -742.462f),
                    new Vector3(-137.238785f, 20.0079079f, -634.156372f),
                    new Vector3(-204.0068f, 20.0079079f, -564.6972f),
                    new Vector3(-208.085052f, 20.2822018f, -450.789612f),
                    new Vector3(-131.3916f, 35.9402237f, -405.6797f),
                    new Vector3(-39.345089f, 23.4106979f, -363.153328f),
                    new Vector3(24.9915276f, 35.3451691f, -381.818f),
                    new Vector3(-31.1664982f, 27.6605682f, -426.973175f),
                    new Vector3(-98.9890671f, 38.7808914f, -395.769409f),
                    new Vector3(-150.064163f, 32.5249481f, -345.386414f),
                    new Vector3(-153.180298f, 42.1316376f, -271.079193f),
                    new Vector3(-153.180298f, 22.0357704f, -187.603836f),
                    new Vector3(-153.180298f, 27.6345635f, -124.0837f),
                    new Vector3(-132.101256f, 28.9801083f, -197.615204f),
                    new Vector3(-99.36326f, 46.1158295f, -278.9912f),
                    new Vector3(-47.3712387f, 35.9598198f, -322.955414f),
                    new Vector3(-12.8706341f, 44.7600861f, -264.738678f),
                    new Vector3(-88.7884216f, 39.1435776f, -252.241348f),
                    new Vector3(-143.636368f, 22.7162476f, -265.078186f),
                    new Vector3(-162.914398f, 30.8972816f, -190.731552f),
                    new Vector3(-193.164169f, 27.5767078f, -269.118469f),
                    new Vector3(-193.164169f, 41.8827667f, -363.576874f),
                    new Vector3(-193.063278f, 27.5696964f, -445.373169f),
                    new Vector3(-110.609825f, 31.1412504f, -450.9773f),
                    new Vector3(-33.0103912f, 26.8746357f, -455.526428f),
                    new Vector3(-46.3427086f, 23.1284847f, -568.655823f),
                    new Vector3(-136.1266f, 38.827343f, -582.013428f),
                    new Vector3(-174.645554f, 31.0835018f, -549.652527f),
                    new Vector3(-166.153885f, 37.4882126f, -500.849884f),
                    new Vector3(-151.470291f, 37.1749344f, -429.771942f),
                    new Vector3(-220.3187f, 24.2024975f, -401.24643f),
                    new Vector3(-249.822067f, 47.0745888f, -375.642114f),
                    new Vector3(-176.345489f, 29.7077675f, -323.566742f),
                    new Vector3(-126.5843f, 28.6374512f, -278.7066f),
                    new Vector3(-138.470642f, 38.2871971f, -279.955353f),
                    new Vector3(-142.004944f, 20.0079079f, -361.576385f),
                    new Vector3(-97.5136414f, 44.3341408f, -418.874542f),
                    new Vector3(-176.119186f, 20.0079079f, -441.841f),
                    new Vector3(-321.561127f, 145.828796f, -441.841f),
                    new Vector3(-340.47696f, 177.495285f, -441.841f),
                    new Vector3(-357.401825f, 163.328491f, -441.841f),
                    new Vector3(-340.015808f, 109.0225f, -441.1091f),
                    new Vector3(-236.4765f, 45.6357078f, -439.26602f),
                    new Vector3(-244.815056f, 66.469223f, -535.849731f),
                    new Vector3(-287.074554f, 38.9632492f, -621.5451f),
                    new Vector3(-175.342896f, 47.22616f, -610.5757f),
                    new Vector3(-157.457275f, 32.67872f, -527.0069f),
                    new Vector3(-169.460159f, 44.2484627f, -428.5853f),
                    new Vector3(-248.843704f, 32.2894898f, -428.1555f),
                    new Vector3(-34.9465752f, 182.446732f, -486.7728f),
                    new Vector3(29.5250816f, 226.196808f, -486.7728f),
                    new Vector3(-19.0880623f, 226.196609f, -486.7728f),
                    new Vector3(-122.656784f, 174.807297f, -486.7728f),
                    new Vector3(-24.2686f, 47.0288353f, -487.16642f),
                    new Vector3(-97.31719f, 180.8416f, -78.21582f),
                    new Vector3(-105.558235f, 227.508194f, -77.65349f),
                    new Vector3(-131.821442f, 210.70244f, -183.689335f),
                    new Vector3(-112.953209f, 142.090805f, -194.5014f),
                    new Vector3(-183.216446f, 63.8606567f, -220.807663f),
                    new Vector3(-161.797882f, 88.3052902f, -331.862976f),
                    new Vector3(-187.342422f, 48.93024f, -344.850342f),
                    new Vector3(-179.55577f, 167.806213f, -668.208252f),
                    new Vector3(-188.964981f, 190.722702f, -778.7681f),
                    new Vector3(-239.887772f, 149.888977f, -730.959167f),
                    new Vector3(-167.871475f, 47.8050728f, -744.4623f),
                    new Vector3(-218.975891f, 72.1639328f, -771.7431f),
                    new Vector3(-161.3597f, 38.8305626f, -714.4503f),
                    new Vector3(-212.59549f, 37.7706642f, -745.2227f),
                    new Vector3(-259.267f, 34.5994835f, -736.473145f),
                    new Vector3(-192.246506f, 20.0079079f, -665.584167f),
                    new Vector3(-260.826416f, 39.91336f, -653.071472f),
                    new Vector3(-322.282257f, 36.5315361f, -599.865173f),
                    new Vector3(-323.675629f, 30.0691891f, -544.8814f),
                    new Vector3(-245.351501f, 38.0193024f, -494.040466f),
                    new Vector3(-296.402283f, 37.6162071f, -464.310425f),
                    new Vector3(-308.0802f, 33.03303f, -447.871735f),
                    new Vector3(-317.334503f, 36.8584633f, -447.535065f),
                    new Vector3(-263.371582f, 39.21014f, -516.793579f),
                    new Vector3(-229.476395f, 31.8757229f, -445.3194f),
                    new Vector3(-144.444153f, 28.2953987f, -425.110931f),
                    new Vector3(-148.694458f, 20.0079079f, -422.654541f),
                    new Vector3(-112.932899f, 32.0021629f, -522.238647f),
                    new Vector3(-163.945099f, 33.78433f, -554.019104f),
                    new Vector3(-242.135269f, 41.9255524f, -583.588867f),
                    new Vector3(-288.431854f, 31.4343376f, -563.999084f),
                    new Vector3(-191.484985f, 29.9567318f, -592.365601f),
                    new Vector3(-175.655426f, 38.22262f, -498.764f),
                    new Vector3(-185.696808f, 21.4169979f, -373.59436f),
                    new Vector3(-78.70437f, 38.32253f, -365.230835f),
                    new Vector3(-27.91505f, 38.0603867f, -409.564087f),
                    new Vector3(-81.0233231f, 46.2413483f, -488.081512f),
                    new Vector3(-78.4375839f, 26.3095169f, -574.857727f),
                    new Vector3(-104.625f, 21.9523563f, -640.7768f),
                    new Vector3(-168.04953f, 27.0938568f, -703.538147f),
                    new Vector3(-114.15033f, 38.5635452f, -764.298462f),
                    new Vector3(-43.19855f, 23.8968067f, -801.7076f),
                    new Vector3(65.37518f, 23.5632267f, -802.388278f),
                    new Vector3(169.553619f, 36.3639374f, -806.204407f),
                    new Vector3(281.762329f, 29.23559f, -814.544373f),
                    new Vector3(390.042725f, 24.2247658f, -822.592078f),
                    new Vector3(489.2916f, 36.6830215f, -834.155518f),
                    new Vector3(455.0578f, 27.4285927f, -900.0f),
                    new Vector3(488.786346f, 28.5840263f, -844.7484f),
                    new Vector3(492.4634f, 34.6029167f, -752.362915f),
                    new Vector3(490.9285f, 22.0276108f, -639.325317f),
                    new Vector3(649.389893f, 38.1171646f, -617.0587f),
                    new Vector3(720.042358f, 38.8211517f, -678.754272f),
                    new Vector3(744.1321f, 39.39314f, -778.632324f),
                    new Vector3(749.311096f, 22.3707523f, -900.0f),
                    new Vector3(856.3817f, 47.3007278f, -900.0f),
                    new Vector3(900.0f, 29.2599335f, -874.215527f),
                    new Vector3(858.8447f, 42.67512f, -782.074f),
                    new Vector3(816.7195f, 46.0494728f, -626.0328f),
                    new Vector3(803.3042f, 32.1561737f, -524.485959f),
                    new Vector3(812.871094f, 21.4281273f, -482.891f),
                    new Vector3(900.0f, 43.5757599f, -464.8253f),
                    new Vector3(864.415344f, 45.5839050f, -501.005768f),
                    new Vector3(717.2869f, 45.9534f, -386.8912f),
                    new Vector3(622.2399f, 36.2349052f, -474.805f),
                    new Vector3(550.5962f, 50.6915245f, -541.9874f),
                    new Vector3(455.489746f, 28.9857273f, -587.6971f),
                    new Vector3(-125.81827f, 51.7405052f, -561.7797f),
                    new Vector3(-150.432114f, 30.8830357f, -497.229462f),
                    new Vector3(-171.852341f, 36.138421f, -541.2693f),
                    new Vector3(-101.830429f, 42.81673f, -567.5573f),
                    new Vector3(-67.47033f, 49.14398f, -628.6912f),
                    new Vector3(-119.920135f, 47.2456284f, -669.650513f),
                    new Vector3(-166.657135f, 44.95479f, -629.996534f),
                    new Vector3(-168.3631f, 37.5582047f, -655.2227f),
                    new Vector3(-207.825395f, 41.3733444f, -563.151367f),
                    new Vector3(-219.854645f, 48.7403f, -486.089f),
                    new Vector3(-200.508865f, 45.4489784f, -395.9486f),
                    new Vector3(-132.886566f, 44.1903229f, -365.093963f),
                    new Vector3(-94.37687f, 34.8250618f, -474.9934f),
                    new Vector3(-130.482f, 41.3740883f, -545.8313f),
                    new Vector3(-166.636612f, 51.6154556f, -611.343933f),
                    new Vector3(-225.592697f, 43.6982841f, -539.371765f),
                    new Vector3(-196.372696f, 43.50134f, -448.3092f),
                    new Vector3(-177.674362f, 39.8672485f, -350.686584f),
                    new Vector3(-53.48164f, 43.1393433f, -251.500855f),
                    new Vector3(69.58611f, 44.9158669f, -251.500931f),
                    new Vector3(81.55771f, 40.9527435f, -303.4114f),
                    new Vector3(-7.806875f, 40.7152557f, -364.986511f),
                    new Vector3(-37.20192f, 48.0032158f, -444.072174f),
                    new Vector3(-57.20498f, 34.0704308f, -497.467438f),
                    new Vector3(3.417684f, 43.45306f, -422.108673f),
                    new Vector3(49.6826477f, 51.5339127f, -336.041321f),
                    new Vector3(11.5838766f, 45.2905846f, -239.537262f),
                    new Vector3(-26.85529f, 40.5798912f, -193.06558f),
                    new Vector3(-121.291412f, 47.2726021f, -253.62833f),
                    new Vector3(-192.642166f, 38.2803345f, -209.322159f),
                    new Vector3(-197.938538f, 45.9679832f, -123.37228f),
                    new Vector3(-81.46073f, 50.66743f, -115.610435f),
                    new Vector3(-50.5487671f, 37.67615f, -96.67902f),
                    new Vector3(-50.5487671f, 45.5570068f, -208.637817f),
                    new Vector3(-57.65384f, 41.0189857f, -303.690216f),
                    new Vector3(-67.9032211f, 36.4080887f, -385.2878f),
                    new Vector3(-67.9032211f, 45.0064125f, -497.7235f),
                    new Vector3(-67.9032211f, 32.56283f, -580.8039f),
                    new Vector3(-68.08072f, 38.1320305f, -655.6179f),
                    new Vector3(-138.089584f, 44.82381f, -697.639038f),
                    new Vector3(-210.607361f, 35.444561f, -654.9903f),
                    new Vector3(-276.709076f, 34.9631271f, -671.3443f),
                    new Vector3(-343.742981f, 45.49287f, -645.6126f),
                    new Vector3(-364.345581f, 34.9010735f, -546.4768f),
                    new Vector3(-364.275543f, 48.4463348f, -431.855133f),
                    new Vector3(-313.329315f, 37.9284935f, -340.2141f),
                    new Vector3(-246.012817f, 51.0152664f, -258.131897f),
                    new Vector3(-215.473007f, 42.23282f, -161.590088f),
                    new Vector3(-206.450287f, 31.7930965f, -52.2298737f),
                    new Vector3(-54.7147827f, 39.1616631f, 31.1431084f),
                    new Vector3(-18.6840153f, 40.0416031f, -71.8649674f),
                    new Vector3(-18.6840153f, 166.496201f, -373.971863f),
                    new Vector3(-18.6840153f, 192.745987f, -387.462219f),
                    new Vector3(-72.0235367f, 166.495804f, -438.0941f),
                    new Vector3(-163.536179f, 84.5508f, -470.712067f),
                    new Vector3(-172.090057f, 174.2642f, -707.7886f),
                    new Vector3(-132.609177f, 87.1802673f, -599.46f),
                    new Vector3(-120.469559f, 73.65175f, -473.9747f),
                    new Vector3(-30.8243523f, 188.498093f, -632.454f),
                    new Vector3(72.5240936f, 170.4423f, -632.454f),
                    new Vector3(65.1106186f, 101.8307f, -553.042358f),
                    new Vector3(10.1108552f, 53.1983337f, -481.892273f)
                };

                // Stars adds no ground plane, walls or map geometry. Only the balls and the player
                // are created.
                foreach (Vector3 star_pos in positions)
                {
                    // Scale is twice the value from RenroTro.GetRandZeroToOne plus 0.25. For
                    // example, a value of 0.5 gives 1.25.
                    float smallScale = RenroTro.GetRandZeroToOne() * 2 + .25f;

                    Actor starActor = Actor.GetNewActor();
                    // The same manual build as the balls in BallsAndBoxes, except the color is
                    // always White and the name is STAR.
                    starActor.Setup(Actor.ActorFlags.Default, ModelManager.ModelType.ball,
                        TextureManager.TextureType.white, Actor.ControlType.System, star_pos,
                            Vector3.Zero, smallScale, Vector3.One /*scale*/, 100 /*mass*/, true /*drawShadow*/, 1f, "STAR",
                                null /*custom model*/, MaterialManager.MaterialID.Default, Color.White);
      
                    // Fixed is set before AddActor, in the same order as in BallsAndBoxes.
                    starActor.SetMoveType(Actor.MoveType.Fixed);
                    mActorManager.AddActor(starActor);
                    // Counted per star, so the total matches the number of positions.
                    currentActorCount++;
                }
            } else if (LevelID.VeggieFall == mCurrentLevelID)
            {
                // Six greens, used only for the walls.
                Color[] colors = new Color[] { Color.Green, Color.GreenYellow, Color.DarkGreen, Color.DarkOliveGreen, Color.Olive, Color.OliveDrab };

                AddWalls(TextureManager.TextureType.white, colors);
                // The ground plane uses the grass03 texture with a White color.
                AddGroundPlane(TextureManager.TextureType.grass03, Color.White);

                // Every spawn in this branch shares one start point 200 units up at the center,
                // and a stage extent with zero height.
                Vector3 startPos = new Vector3(0, 200, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), 0, GameManager.GetStageDepth());

                ActorManager.ActorType[] veggies = new ActorManager.ActorType[] {
                    ActorManager.ActorType._broccoli_,
                    ActorManager.ActorType._carrot_,
                    ActorManager.ActorType._cheddar_cheese_,
                    ActorManager.ActorType._cherries_,
                    ActorManager.ActorType._giant_strawberry_,
                    ActorManager.ActorType._strawberry_,
                    ActorManager.ActorType._yellow_apple_
                };

                // Seven food types each get their own ActorSpawn, set up with the shared start
                // point, the stage size, 1.0f and 50. Each spawn is then registered on
                // mActorSpawnManager, so nothing is placed at once.
                foreach (ActorManager.ActorType veggie in veggies)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    spawn.Setup(startPos, veggie, 1.0f, stageSize, 50);
                    mActorSpawnManager.AddSpawn(spawn);
                }
                // A fixed figure of 100, independent of the seven spawns and their arguments.
                currentActorCount = 100;
            }
            else if (LevelID.TooManyPrincesses == mCurrentLevelID)
            {
                // The start point is 300 units up. Unlike VeggieFall, the stage extent passed to
                // the spawns includes the stage height.
                Vector3 startPos = new Vector3(0, 300, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), GameManager.GetStageHeight(), GameManager.GetStageDepth());

                // TooManyPrincesses uses laser_orb for the ground, walls and Border map geometry,
                // all tinted White.
                AddGroundPlane(TextureManager.TextureType.laser_orb, Color.White);
                AddWalls(TextureManager.TextureType.laser_orb, new Color[] { Color.White });
                // Only texture arguments are given here, unlike the calls that also pass a model
                // type and a color list.
                AddGeoActorsFromMap(MapManager.MapName.Border, GameManager.GetStageWidth(), 100f, GameManager.GetStageDepth(), TextureManager.TextureType.laser_orb);

                ActorManager.ActorType[] princesses = new ActorManager.ActorType[]
                {
                    ActorManager.ActorType.pink_princess,
                    ActorManager.ActorType.blue_princess,
                    ActorManager.ActorType.bluish_princess,
                    ActorManager.ActorType.coat_princess,
                    ActorManager.ActorType.crowned_princess,
                    ActorManager.ActorType.purple_princess,
                    ActorManager.ActorType.red_princess,
                    ActorManager.ActorType.sleeping_beauty,
                    ActorManager.ActorType.sleeping_rose_princess,
                    ActorManager.ActorType.yellow_princess,
                    ActorManager.ActorType.prince_philip
                };

                // Eleven types, each spawned with 3.5f and 15. RandomizeStartTime is called after
                // Setup and before the spawn is registered with mActorSpawnManager.
                foreach(ActorManager.ActorType princess in princesses)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    spawn.Setup(startPos, princess, 3.5f, stageSize, 15);
                    spawn.RandomizeStartTime();
                    mActorSpawnManager.AddSpawn(spawn);
                }

                // A fixed figure of 120.
                currentActorCount = 120;
            }
            else if (LevelID.BearCrazy == mCurrentLevelID)
            {
                // Fifty-one tree positions, some of them raised. Each position gets one tree
                // below.
                Vector3[] positions = new Vector3[]
                {
                    new Vector3(-198.610596f ,19.75f, 900.0f ),
                    new Vector3(-268.2402f ,19.75f, 613.17133f ),
                    new Vector3(-44.20458f ,19.75f, 410.358521f ),
                    new Vector3(113.271202f ,19.75f, 531.717041f ),
                    new Vector3(304.895447f ,19.75f, 843.122131f ),
                    new Vector3(577.793f ,19.75f, 548.8868f ),
                    new Vector3(262.602692f ,19.75f, 378.340362f ),
                    new Vector3(838.829468f ,69.5021667f, 225.726654f ),
                    new Vector3(633.2436f ,119.867485f, -108.417488f ),
                    new Vector3(597.9146f ,119.475632f, 89.2312f ),
                    new Vector3(559.958435f ,69.47024f, 249.999832f ),
                    new Vector3(317.543365f ,19.75f, 126.369255f ),
                    new Vector3(65.98434f ,19.75f, 250.3825f ),
                    new Vector3(-19.2656403f ,69.81884f, 37.9249458f ),
                    new Vector3(-89.3736f ,69.82875f, -71.8614f ),
                    new Vector3(401.936462f ,69.9523544f, -166.639893f ),
                    new Vector3(631.410217f ,19.75f, -451.684753f ),
                    new Vector3(748.733f ,19.75f, -364.6994f ),
                    new Vector3(900.0f ,19.75f, -603.146057f ),
                    new Vector3(900.0f ,19.75f, -764.865051f ),
                    new Vector3(645.0839f ,19.75f, -601.572144f ),
                    new Vector3(479.511f ,19.75f, -750.7307f ),
                    new Vector3(233.835907f ,19.75f, -887.528f ),
                    new Vector3(150.7151f ,19.75f, -900.0f ),
                    new Vector3(314.0019f ,19.75f, -706.452f ),
                    new Vector3(374.301117f ,19.75f, -543.070678f ),
                    new Vector3(254.900543f ,19.75f, -323.435913f ),
                    new Vector3(226.813095f ,19.75f, -120.419693f ),
                    new Vector3(116.513718f ,19.75f, -260.148926f ),
                    new Vector3(-81.16558f ,19.75f, -236.225952f ),
                    new Vector3(-82.69977f ,69.879608f, -587.865f ),
                    new Vector3(86.65263f ,69.82687f, -617.574219f ),
                    new Vector3(-641.7936f ,119.574188f, -900.0f ),
                    new Vector3(-818.2213f ,65.91151f, -865.15f ),
                    new Vector3(-878.9607f ,69.68098f, -839.979126f ),
                    new Vector3(-494.655365f ,119.797f, -891.888f ),
                    new Vector3(-394.498474f ,69.84448f, -666.971741f ),
                    new Vector3(-866.5538f ,69.6263f, -633.2123f ),
                    new Vector3(-606.7113f ,69.8864f, -562.781555f ),
                    new Vector3(-517.1351f ,19.75f, -218.488571f ),
                    new Vector3(-900.0f ,19.75f, -261.95718f ),
                    new Vector3(-900.0f ,19.75f, -146.501755f ),
                    new Vector3(-820.0003f ,19.75f, 32.1605148f ),
                    new Vector3(-688.604553f ,19.75f, 45.8708f ),
                    new Vector3(-740.460632f ,19.75f, 210.761337f ),
                    new Vector3(-879.071f ,69.8687f, 451.4697f ),
                    new Vector3(-491.303558f ,69.81792f, 739.282043f ),
                    new Vector3(-570.2311f ,119.554245f, 675.2456f ),
                    new Vector3(-474.3818f ,69.47456f, 397.3058f ),
                    new Vector3(-553.426941f ,19.75f, 210.893692f ),
                    new Vector3(-772.5152f ,69.59488f, 384.077972f )
                };

                // One element array reused for two colors. The ground plane gets Orange because
                // Color is a value type, copied into the AddGroundPlane call. The same slot is
                // then switched to Yellow before the array goes to AddWalls.
                Color[] colors = new Color[] { Color.Orange };
                AddGroundPlane(TextureManager.TextureType.grass03, colors[0]);

                colors[0] = Color.Yellow;
                AddWalls(TextureManager.TextureType.grass03, colors);

                // Two maps are built from grass03 geometry with no model or color arguments:
                // BearCrazy at height 150 and BearCrazy2 at height 500.
                AddGeoActorsFromMap(MapManager.MapName.BearCrazy, GameManager.GetStageWidth(), 150, GameManager.GetStageDepth(), TextureManager.TextureType.grass03);
                AddGeoActorsFromMap(MapManager.MapName.BearCrazy2, GameManager.GetStageWidth(), 500, GameManager.GetStageDepth(), TextureManager.TextureType.grass03);

                // The same start point and flat stage extent as VeggieFall.
                Vector3 startPos = new Vector3(0, 200, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), 0, GameManager.GetStageDepth());

                ActorManager.ActorType[] bears = new ActorManager.ActorType[] {
                    ActorManager.ActorType.ballerina_bear,
                    ActorManager.ActorType.baby_bear,
                    ActorManager.ActorType.big_fat_bear,
                    ActorManager.ActorType.black_and_gray_bear,
                    ActorManager.ActorType.eyelash_bear,
                    ActorManager.ActorType.goldilocks
                };

                ActorManager.ActorType[] trees = new ActorManager.ActorType[] {
                    ActorManager.ActorType.tucan_tree,
                    ActorManager.ActorType.heart_tree,
                    ActorManager.ActorType.fluffy_circle_tree,
                    ActorManager.ActorType.branchless_tree,
                };

                // Drives only the size cycle. It is never added to currentActorCount.
                int actorIndex = 0;
                foreach (Vector3 pos in positions)
                {
                    // Size cycles through 1.5, 2.5, 3.5, 4.5 and 5.5 by index mod 5, so the sixth
                    // tree (index 5) is back at 1.5. The tree type is drawn at random for each
                    // position.
                    float mySize = 1.5f + actorIndex%5;
                    mActorManager.AddActor(
                        trees[RenroTro.GetRand(trees.Length)],
                        pos,
                        Vector3.Zero,
                        mySize);

                    actorIndex++;
                }

                // Six bear types, each spawned from the shared start point with 0.5f and 25.
                foreach (ActorManager.ActorType bear in bears)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    spawn.Setup(startPos, bear, 0.5f, stageSize, 25);
                    mActorSpawnManager.AddSpawn(spawn);
                }

                // A fixed 100. Neither the placed trees nor the bear spawns feed into it.
                currentActorCount = 100;
            }
            else if (LevelID.GirlCrazy == mCurrentLevelID)
            {
                // GirlCrazy uses one ground color from GetRandomColor and walls colored from
                // mColorList.
                AddGroundPlane(TextureManager.TextureType.white, GetRandomColor());
                AddWalls(TextureManager.TextureType.white, mColorList);

                // The same two maps as BearCrazy, but at heights 800 and 250 and built as beveled
                // cubes colored from mColorList.
                AddGeoActorsFromMap(MapManager.MapName.BearCrazy, GameManager.GetStageWidth(), 800, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);
                AddGeoActorsFromMap(MapManager.MapName.BearCrazy2, GameManager.GetStageWidth(), 250, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);

                // Start point and flat stage extent match VeggieFall and BearCrazy.
                Vector3 startPos = new Vector3(0, 200, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), 0, GameManager.GetStageDepth());

                // Twenty-nine types. The trailing comma after the last entry is allowed in a C#
                // array initializer.
                ActorManager.ActorType[] girls = new ActorManager.ActorType[] {
                    ActorManager.ActorType.ballerina,
                    ActorManager.ActorType.balloon_selling_girl,
                    ActorManager.ActorType.blue_bathing_suit_girl,
                    ActorManager.ActorType.blue_girl,
                    ActorManager.ActorType.blue_princess,
                    ActorManager.ActorType.bluish_princess,
                    ActorManager.ActorType.chinese_girl,
                    ActorManager.ActorType.coat_princess,
                    ActorManager.ActorType.crowned_princess,
                    ActorManager.ActorType.doll,
                    ActorManager.ActorType.flower_girl,
                    ActorManager.ActorType.girl,
                    ActorManager.ActorType.girl_owl,
                    ActorManager.ActorType.goldilocks,
                    ActorManager.ActorType.honey_princess_pink,
                    ActorManager.ActorType.pink_bathing_suit_girl,
                    ActorManager.ActorType.pink_beauty,
                    ActorManager.ActorType.pink_girl,
                    ActorManager.ActorType.pink_pajama_girl,
                    ActorManager.ActorType.pink_princess,
                    ActorManager.ActorType.privacy_girl,
                    ActorManager.ActorType.red_princess,
                    ActorManager.ActorType.rolling_girl,
                    ActorManager.ActorType.sleeping_beauty,
                    ActorManager.ActorType.sleeping_rose_princess,
                    ActorManager.ActorType.sleepy_girl,
                    ActorManager.ActorType.sparkle_girl,
                    ActorManager.ActorType.yellow_girl,
                    ActorManager.ActorType.yellow_princess,
                };

                // Each type is spawned with 0.5f and 5.
                foreach (ActorManager.ActorType girl in girls)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    spawn.Setup(startPos, girl, 0.5f, stageSize, 5);
                    mActorSpawnManager.AddSpawn(spawn);
                }

                // A fixed 100, independent of the twenty-nine spawns.
                currentActorCount = 100;
            }
            else if (LevelID.MegaPoops == mCurrentLevelID)
            {
                // Walls first, then the default ground plane.
                AddWalls(TextureManager.TextureType.white, mColorList);
                AddGroundPlane();

                // One cube of size 10 at the origin. It is set to Idle, given a random color and
                // tagged 17, and it is the only actor this branch creates.
                Actor actorCube = mActorManager.AddActor(ActorManager.ActorType.cube, Vector3.Zero, Vector3.Zero, 10.0f);
                actorCube.SetMoveType(Actor.MoveType.Idle);
                actorCube.mColor = GetRandomColor();
                actorCube.mTag = 17;
                // The count comes from the current level data's poop ball count, not from anything
                // created in this branch.
                currentActorCount += GameManager.GetCurrentLevelData().GetPoopBallCount();
            }
            else if (LevelID.GetBig == mCurrentLevelID)
            {
                // GetBig uses walls from mColorList, the default ground plane, and two maps whose
                // return values both go into the count.
                AddWalls(TextureManager.TextureType.white, mColorList);
                AddGroundPlane();
                currentActorCount += AddGeoActorsFromMap(MapManager.MapName.GetBig1, GameManager.GetStageWidth(), 100f, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);
                currentActorCount += AddGeoActorsFromMap(MapManager.MapName.GetBig2, GameManager.GetStageWidth(), 60f, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);

                // A low start point, 15 units up, with a flat stage extent.
                Vector3 startPos = new Vector3(0, 15f, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), 0, GameManager.GetStageDepth());

                // A single spawn type, so the loop below creates exactly one ActorSpawn.
                ActorManager.ActorType[] spawnTypes = new ActorManager.ActorType[]
                {
                    ActorManager.ActorType.cube
                };

                foreach (ActorManager.ActorType atype in spawnTypes)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    // One cube spawn with 0.1f and 170.
                    spawn.Setup(startPos, atype, 0.1f, stageSize, 170);
                    mActorSpawnManager.AddSpawn(spawn);
                }
                // The same 170 is added to the count. For example, maps returning 40 and 25 give
                // 40 + 25 + 170 = 235.
                currentActorCount += 170;
            }
            else if (LevelID.LittleCousins == mCurrentLevelID)
            {
                // LittleCousins uses walls from mColorList, the default ground plane, and
                // LittleCousins1 geometry counted into the total.
                AddWalls(TextureManager.TextureType.white, mColorList);
                AddGroundPlane();
                // Stage width and depth are scaled to three quarters for this map only.
                currentActorCount += AddGeoActorsFromMap(MapManager.MapName.LittleCousins1, GameManager.GetStageWidth()*0.75f, 750.0f, GameManager.GetStageDepth()*0.75f, TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);

                // Spawns start 700 up, with a stage extent of height 200.
                Vector3 startPos = new Vector3(0, 700, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), 200, GameManager.GetStageDepth());

                ActorManager.ActorType[] spawnTypes = new ActorManager.ActorType[]
                {
                    ActorManager.ActorType.june,
                    ActorManager.ActorType.legless_purple_cousin,
                    ActorManager.ActorType.the_prince,
                    ActorManager.ActorType.twin_prince
                };

                // Four types at 40 each, added inside the loop, put 160 on top of the map geometry
                // count.
                foreach (ActorManager.ActorType atype in spawnTypes)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    spawn.Setup(startPos, atype, 0.5f, stageSize, 40);
                    mActorSpawnManager.AddSpawn(spawn);
                    currentActorCount += 40;
                }

                // A grumpy king of size 9 is placed directly 3000 units above the center after the
                // spawns are queued. It is not counted.
                mActorManager.AddActor(ActorManager.ActorType.grumpy_king, new Vector3(0, 3000, 0), Vector3.Zero, 9.0f); 
            }
            else if (LevelID.AnythingGoes == mCurrentLevelID)
            {
                // AnythingGoes has walls from mColorList and the default ground plane.
                AddWalls(TextureManager.TextureType.white,mColorList);

                AddGroundPlane();
                // The same LittleCousins1 map, but at full stage width and depth, not the 0.75
                // scale used by LittleCousins.
                currentActorCount += AddGeoActorsFromMap(MapManager.MapName.LittleCousins1, GameManager.GetStageWidth(), 750.0f, GameManager.GetStageDepth(), TextureManager.TextureType.white, ModelManager.ModelType.customBeveledCube, mColorList);

                // Start point and stage extent height are both 450.
                Vector3 startPos = new Vector3(0, 450, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), 450, GameManager.GetStageDepth());

                ActorManager.ActorType[] spawnTypes = new ActorManager.ActorType[]
                {
                    ActorManager.ActorType.z
                };

                // A single spawn of type z with 0.5f and 100. The 100 is added to the count inside
                // the loop.
                foreach (ActorManager.ActorType atype in spawnTypes)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    spawn.Setup(startPos, atype, 0.5f, stageSize, 100);
                    mActorSpawnManager.AddSpawn(spawn);
                    currentActorCount += 100;
                }
            }
            else if (LevelID.Ocean == mCurrentLevelID)
            {
                // The same start point and full-height stage extent as TooManyPrincesses.
                Vector3 startPos = new Vector3(0, 300, 0);
                Vector3 stageSize = new Vector3(GameManager.GetStageWidth(), GameManager.GetStageHeight(), GameManager.GetStageDepth());

                // Ocean uses a sand ground tinted White and laser_orb walls tinted White.
                AddGroundPlane(TextureManager.TextureType.sand, Color.White);
                AddWalls(TextureManager.TextureType.laser_orb, new Color[] { Color.White });
                // Beach map geometry uses the sand texture at height 400f, with no model or color
                // arguments.
                AddGeoActorsFromMap(MapManager.MapName.Beach, GameManager.GetStageWidth(), 400f, GameManager.GetStageDepth(), TextureManager.TextureType.sand);

                // Sixteen sea-themed types collected in a list.
                List<ActorManager.ActorType> actors = new List<ActorManager.ActorType>();

                actors.Add(ActorManager.ActorType.ariel);
                actors.Add(ActorManager.ActorType.blue_bathing_suit_girl);
                actors.Add(ActorManager.ActorType.crab);
                actors.Add(ActorManager.ActorType.fat_tailed_mermaid);
                actors.Add(ActorManager.ActorType.kissy_mermaid);
                actors.Add(ActorManager.ActorType.mermaid);
                actors.Add(ActorManager.ActorType.mermaid_owl);
                actors.Add(ActorManager.ActorType.mermaid_under_water);
                actors.Add(ActorManager.ActorType.pink_bathing_suit_girl);
                actors.Add(ActorManager.ActorType.princess_crab);
                actors.Add(ActorManager.ActorType.princess_mermaid);
                actors.Add(ActorManager.ActorType.scuttle);
                actors.Add(ActorManager.ActorType.shelled_mermaid);
                actors.Add(ActorManager.ActorType.skinny_tailed_mermaid);
                actors.Add(ActorManager.ActorType.sleeping_mermaid);
                actors.Add(ActorManager.ActorType.walking_fish);

                // Each type is spawned with 4 and 10. Its start time is randomized before it is
                // registered, as in TooManyPrincesses.
                foreach (ActorManager.ActorType actorType in actors)
                {
                    ActorSpawn spawn = new ActorSpawn();
                    spawn.Setup(startPos, actorType, 4, stageSize, 10);
                    spawn.RandomizeStartTime();
                    mActorSpawnManager.AddSpawn(spawn);
                }

                // A fixed 100.
                currentActorCount = 100;
            }
            else if (LevelID.Random == mCurrentLevelID)
            {
                //
                // Random level generation
                //

                bool hasOverrides = false;

                // Poops
                GameManager.GetCurrentLevelData().SetPoopBallCount(0);
                // The border scale is reset to the default right after the poop count is zeroed.
                // This way the level data holds only what this call's rolls decide, and only the
                // rolls below can raise the scale to 2.5.
                GameManager.GetCurrentLevelData().SetBorderBoxScale(LevelData.DEFAULT_BORDER_SCALE);
                // Each optional feature passes only when a fresh roll exceeds 0.8. On a pass, 100
                // poop balls are requested in level data and 100 is added to the count directly,
                // since the balls are not created here. The border scale rises and hasOverrides is
                // set.
                if (RenroTro.GetRandZeroToOne() > 0.8f)
                {
                    GameManager.GetCurrentLevelData().SetPoopBallCount(100);
                    currentActorCount += 100;
                    GameManager.GetCurrentLevelData().SetBorderBoxScale(2.5f);
                    hasOverrides = true;
                }

                // Ptables
                GameManager.GetCurrentLevelData().SetIgnoreMassForPickup(false);
                // This roll turns on ignoring mass for pickup. It sets the same 2.5 border scale,
                // so either roll alone is enough to raise it, and it also sets hasOverrides.
                if (RenroTro.GetRandZeroToOne() > 0.8f)
                {
                    GameManager.GetCurrentLevelData().SetIgnoreMassForPickup(true);
                    GameManager.GetCurrentLevelData().SetBorderBoxScale(2.5f);
                    hasOverrides = true;
                }

                // Terrain
                TextureManager.TextureType[] terrains = new TextureManager.TextureType[] {
                    TextureManager.TextureType.sand,
                    TextureManager.TextureType.grass03,
                    TextureManager.TextureType.laser_orb
                };

                // Cleared first, so a level without the water roll keeps a level of 0.
                GameManager.GetCurrentLevelData().SetWaterLevel(0f);
                // The result is kept in a local because the render style step below refuses
                // grayscale when there is water.
                bool hasWater = RenroTro.GetRandZeroToOne() > 0.8f;
                if (hasWater)
                {
                    // The water level is 50 plus 150 times the roll. A roll of 0.5 gives 125.
                    GameManager.GetCurrentLevelData().SetWaterLevel(50f + RenroTro.GetRandZeroToOne() * 150f);
                }
             
                // Ground choice: a passing roll picks one of the three terrain textures, tinted
                // White. Otherwise the ground is white with a color drawn from mColorList.
                if (RenroTro.GetRandZeroToOne() > 0.8f)
                {
                    AddGroundPlane(terrains[RenroTro.GetRand(terrains.Length)], Color.White);
                }
                else
                {
                    AddGroundPlane(TextureManager.TextureType.white, mColorList[RenroTro.GetRand(mColorList.Length)]);
                }

                // Render Style Override
                GameManager.GetCurrentLevelData().SetOverrideRenderStyle(MaterialManager.MaterialID.None);
                // Grayscale is used only when its roll passes and there is no water. With water
                // the style stays None.
                if ((RenroTro.GetRandZeroToOne() > 0.8f) && !hasWater)
                {
                    GameManager.GetCurrentLevelData().SetOverrideRenderStyle(MaterialManager.MaterialID.GrayScale);
                }

                // Fences
                if (RenroTro.GetRandZeroToOne() > 0.8f)
                {
                    // Fence texture comes from the same three terrains, tinted White. Otherwise
                    // the walls are white and colored from mColorList.
                    AddWalls(terrains[RenroTro.GetRand(terrains.Length)], new Color[] { Color.White });
                }
                else
                {
                    AddWalls(TextureManager.TextureType.white, mColorList);
                }


                // Stays 0 when no maze is built, so adding it later contributes nothing.
                int numGeoActorsAdded = 0;
                // Maze
                if (RenroTro.GetRandZeroToOne() > 0.35f)
                {
                    // The default maze look is white beveled cubes in mColorList. A further roll
                    // above 0.8 swaps in a random terrain texture with a single White color.
                    TextureManager.TextureType mazeTexture = TextureManager.TextureType.white;
                    Color[] mazeColors = mColorList;
                    ModelManager.ModelType modelType = ModelManager.ModelType.customBeveledCube;
                    if (RenroTro.GetRandZeroToOne() > 0.8f)
                    {
                        mazeColors = new Color[] { Color.White };
                        mazeTexture = terrains[RenroTro.GetRand(terrains.Length)];
                    }
                    // The map is picked by casting a random integer below 11 to MapName. The first
                    // eleven MapName values must therefore all be maps that GetMap can return.
                    MapManager.MapName mapName = (MapManager.MapName)RenroTro.GetRand(11);
                    // Height grows with the map's number of levels: 50 per level plus up to 150
                    // from a roll. A map with 2 levels and a roll of 0.2 gets 100 + 30 = 130.
                    float mazeHeight = 50f*MapManager.GetMap(mapName).mLevels.Count + (RenroTro.GetRandZeroToOne() * 150f);
                    numGeoActorsAdded = AddGeoActorsFromMap(mapName, GameManager.GetStageWidth(), mazeHeight, GameManager.GetStageDepth(), mazeTexture, modelType, mazeColors);
                }

                // Add in the geometry actor count if we add anything special
                if (hasOverrides)
                {
                    // Maze geometry counts only when the poop roll or the pickup roll set
                    // hasOverrides. Otherwise the maze blocks are left out of the returned total.
                    currentActorCount += numGeoActorsAdded;
                }

                // Random regular actors
                for (int spawnSet = 0; spawnSet < 10; spawnSet++)
                {
                    // The actor type comes from a random integer cast to ActorType, so every
                    // member before Count is in the pool.
                    ActorManager.ActorType aType = (ActorManager.ActorType)RenroTro.GetRand((int)ActorManager.ActorType.Count);

                    // Ten sets of ten. Each set fixes one random type before its inner loop, so
                    // all ten actors in a set share that type, for 100 actors in all.
                    for (int spawn = 0; spawn < 10; spawn++)
                    {

                        // The X and Z come from GetRandomXZPositionInBounds(100). The lift added
                        // next ranges from 50 to 350, and a roll of 0.5 adds 200.
                        Vector3 randomLocation = GameManager.GetRandomXZPositionInBounds(100);

                        // Randomly push the actor up off the ground
                        randomLocation.Y += (50f + 300f * RenroTro.GetRandZeroToOne());

                        // Size is 0.75 plus up to 1.25.
                        float randomSize = 0.75f + (1.25f * RenroTro.GetRandZeroToOne());

                        // For example, a size roll of 0.4 gives 0.75 + 0.5 = 1.25.
                        Actor a = mActorManager.AddActor(aType, randomLocation, Vector3.Zero, randomSize);

                        // Only actors whose texture is plain white get a random color, so textured
                        // actors keep their own.
                        if (TextureManager.TextureType.white == a.GetTextureType())
                        {
                            a.mColor = GetRandomColor();
                        }


                        // One count per placed actor. That gives 100 here, plus the optional 100
                        // for poops and the maze geometry when hasOverrides is set.
                        currentActorCount++;
                    }
                }
            }
            else
            {
                // Any LevelID without a branch ends setup here, before the player actor or the
                // water plane is added.
                throw new Exception("You must implement this level. Level id: \"" + mCurrentLevelID + "\" is not yet implemented");
            }

            // Runs after every branch that did not throw. The player goes to the start point
            // stored in the current level data.
            Actor playerActor = AddPlayerActor(GameManager.GetCurrentLevelData().GetStartPoint());
            // The skin is taken only from the first entry of mPlayerManager.mPlayerDatas.
            playerActor.SetTextureType(mPlayerManager.mPlayerDatas[0].GetCurrentSkin());
            // Called last, after the branches. Any water level the Random branch wrote through
            // SetWaterLevel is already in the level data when this runs.
            AddWaterPlaneIfNeeded();

            // The player actor and the water plane added just above are not included in this
            // figure.
            return currentActorCount;
        }
            #endregion
    } // END GAME CLASS
}
