/*
 * Builds the scene for the level-select map and the play stages, and runs the per-frame update.
 * Most level triggers look up their map position and pass a list of actor types to
 * CreateGenericLevelTrigger. That method can add medal markers, lays the actors out in a centered
 * row, tags each one with the level number and picks its material and motion from the player's top
 * score. The block geometry comes from a preset map, and the ground, walls and optional water
 * plane are sized from the stage dimensions. Update branches on the game state: the end-of-level
 * states use mScreenAlarmTime as a three-second countdown that drives mFadeAlpha and then loads
 * mNextLevelID. Physics runs through UpdatePhysics, which adds frame time to mCurrGameTime and
 * calls StepPhysics until mGamePhysicsTime catches up.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace BradaDex
{
    public partial class MainGame : Microsoft.Xna.Framework.Game
    {
		// SPINNING GLASS BOX - the box can be used as a powerup
		void AddSpinningGlassBox(Vector3 pos,
			Vector3 rot, float scale, float spinSpeed, int levelID)
		{
			// add a glass box that spins around
			Actor		glassBox = Actor.GetNewActor();
			// The color passed here is black at 0.8 alpha, and the material given here is replaced
			// with Glass right after Setup.
			glassBox.Setup(Actor.ActorFlags.None,
				ModelManager.ModelType.customBeveledCube,
				TextureManager.TextureType.white, Actor.ControlType.System,
				pos, rot, scale, Vector3.One, 0f, true, 1f, "Spinning Glass Box",
				CustomModel.GetBeveledCube(), MaterialManager.MaterialID.Default, new Color(0f, 0f, 0f, 0.8f));
			glassBox.SetMaterial(MaterialManager.MaterialID.Glass);
			glassBox.SetMoveType(Actor.MoveType.SpinIdle);
			glassBox.SetShininess(1.0f);
			glassBox.SetMaxSpeed(spinSpeed);
			glassBox.ForceSetMass(0.1f);
			// CreateGenericLevelTrigger tags actors the same way, so a level's glass boxes and its
			// trigger actors carry the same mTag value.
			glassBox.mTag = levelID; // level select actor
			mActorManager.AddActor(glassBox);
		}

		// ADD SPINNING GLASS BOXES - surrounds the pos with spinning glass boxes
		void AddSpinningGlassBoxes(Vector3 pos, float scale, float spinSpeed, float radius, int levelID)
		{
			// add some glass boxes to spin around
			for (int i = 0; i < 20; ++i)
			{
				// Twenty boxes are made per call. Each one gets a random fraction of Pi on every
				// rotation axis and a random offset per axis scaled by radius.
				Vector3		rot = new Vector3(MathHelper.Pi * RenroTro.GetRandZeroToOne(),
						MathHelper.Pi * RenroTro.GetRandZeroToOne(), MathHelper.Pi * RenroTro.GetRandZeroToOne());
				Vector3		p = pos + new Vector3(RenroTro.GetRandNegOneToOne(),
						RenroTro.GetRandNegOneToOne(), RenroTro.GetRandNegOneToOne()) * radius;
				// Each box's size and speed fall between 0.2 of the base value and that plus 0.8 of
				// the base.
				AddSpinningGlassBox(p, rot, (scale * .2f) + (scale * .8f * RenroTro.GetRandZeroToOne()),
					(spinSpeed * .2f) + (spinSpeed * .8f * RenroTro.GetRandZeroToOne()), levelID);
			}
		}

		// medal markers
		void AddMedals(Vector3 pos, LevelID levelID)
		{
			// medalPos keeps the caller's position, because pos is shifted below to place the
			// three markers.
			Vector3		medalPos = pos;
			float		scale = 1.5f;
			float		shininess = Globals.DEFAULT_GLASS_SHININESS;
			Color		blackMedalColor = new Color(0, 0, 0, 0.51f);
			bool		hasBronze = GameManager.PlayerProgress.GetHasBronze(levelID);
			bool		hasSilver = GameManager.PlayerProgress.GetHasSilver(levelID);
			bool		hasGold = GameManager.PlayerProgress.GetHasGold(levelID);

			// The markers sit at X-50 (bronze), X (silver) and X+50 (gold). An earned medal uses
			// its own color and a growing scale of 1.5, 2 and 2.5. An unearned one is translucent
			// black at scale 1.5.
			pos.X -= 50f;
			if (hasBronze)
				AddMedalMarker(pos, BRONZE_COLOR, 1.5f, shininess);
			else
				AddMedalMarker(pos, blackMedalColor, scale, shininess);

			pos.X += 50f;
			if (hasSilver)
				AddMedalMarker(pos, Color.Silver, 2f, shininess);
			else
				AddMedalMarker(pos, blackMedalColor, scale, shininess);

			pos.X += 50f;
			if (hasGold)
				AddMedalMarker(pos, Color.Gold, 2.5f, shininess);
			else
				AddMedalMarker(pos, blackMedalColor, scale, shininess);

			// add the medal markers
			medalPos.Y += 120f;
			// The actor type is found by offset from ActorType.bonus, so a level value of 1 picks
			// bonus itself and each higher level picks the next type. It is placed 120 units above
			// the original position.
			Actor		medalActor = mActorManager.AddActor(ActorManager.ActorType.bonus + (int)levelID - 1, medalPos, Vector3.Zero, 1f);
			medalActor.SetIsCollidable(false);
			medalActor.SetMaterial(MaterialManager.MaterialID.FullBright);
		}

		// add the medal on the back
		private void AddMedalMarker(Vector3 pos, Color medalColor, float scale, float shininess)
		{
			// Vector3 is a value type, so raising pos here does not move the caller's copy.
			pos.Y += MARKER_Y_OFFSET;
			Actor		medalActor = Actor.GetNewActor();
			medalActor.Setup(Actor.ActorFlags.None,
				ModelManager.ModelType.circle, TextureManager.TextureType.white, Actor.ControlType.System,
				pos, Vector3.Zero,
				scale, Vector3.One, 0f, true, 1f, "Medal", null, MaterialManager.MaterialID.Default, medalColor);
			medalActor.SetIsCollidable(false);
			medalActor.SetMaterial(MaterialManager.MaterialID.Glass);
			// The marker spins in place at MARKER_SPIN_SPEED instead of moving.
			medalActor.SetMoveType(Actor.MoveType.SpinIdle);
			medalActor.SetShininess(shininess);
			medalActor.SetMaxSpeed(MARKER_SPIN_SPEED);
			medalActor.SetIsCollidable(false);
			mActorManager.AddActor(medalActor);
		}

		void CreateLettersTrigger()
		{
			LevelID		levelID = LevelID.Letters;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			// Colors are matched to actors by index, so the three letters come out blue, red and
			// green in that order.
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.a, ActorManager.ActorType.b, ActorManager.ActorType.c };		Color[]				colors = { Color.Blue, Color.Red, Color.Green };
			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f, colors, true);
		}

		// combine the shapes and bounce ball levels
		void CreateBallsAndBoxesTrigger()
		{
			LevelID			levelID = LevelID.BallsAndBoxes;
			Vector3			pos = GetMapPosFromLevelID(levelID);
			Color[]			colors = { Color.Pink, Color.Peru, Color.PowderBlue,  };
			Color[]			colors2 = { Color.SandyBrown, Color.SeaShell, Color.Tomato };
			ActorManager.ActorType[]	actorTypes = { ActorManager.ActorType.ball, ActorManager.ActorType.cube, ActorManager.ActorType.cube };
			ActorManager.ActorType[]	actorTypes2 = { ActorManager.ActorType.ball, ActorManager.ActorType.cube, ActorManager.ActorType.ball };
			// The first row shows the medals. The second row, 50 units back on Z, passes
			// showMarker false so the medals are not added twice.
			List<Actor>					list = CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f, colors, true);
			foreach (Actor actor in list)
			{
				// Multiplies the scale by a random factor of 1 plus or minus up to 0.25, so a 1.0
				// actor ends up between about 0.75 and 1.25.
				actor.mScale *= 1f + RenroTro.GetRandNegOneToOne() * .25f;
			}
			list = CreateGenericLevelTrigger(pos + new Vector3(0, 0, -50f), actorTypes2, LevelID.BallsAndBoxes, 40f, colors2, false);
			foreach (Actor actor in list)
			{
				actor.mScale *= 1f + RenroTro.GetRandNegOneToOne() * .25f;
			}
		}

		void CreateRandomTrigger()
		{
			LevelID		levelID = LevelID.Random;
			Vector3		pos = GetMapPosFromLevelID(levelID);

			// Uses no generic trigger and no medals, only a cloud of spinning glass boxes tagged
			// with this level. With base scale 100 each box's size falls between 20 and 100, and
			// with base speed 10 each spin speed falls between 2 and 10. The radius reuses
			// MARKER_Y_OFFSET.
			AddSpinningGlassBoxes(pos, 100f, 10f, MARKER_Y_OFFSET, (int)levelID);
		}

		// combines the shapes and numbers levels
		void CreateShapesAndNumbersTrigger()
		{
			LevelID		levelID = LevelID.ShapesAndNumbers;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.one, ActorManager.ActorType.two, ActorManager.ActorType.three };
			Color[]			colors = { Color.Red, Color.Yellow, Color.Blue };
			ActorManager.ActorType[]		actorTypes2 = { ActorManager.ActorType.circle, ActorManager.ActorType.square, ActorManager.ActorType.triangle };
			Color[]			colors2 = { Color.Orange, Color.Green, Color.Purple };
			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f, colors, true);
			// The second row of shapes sits 50 units behind the numbers and has no medals.
			CreateGenericLevelTrigger(pos + new Vector3(0, 0, -50f), actorTypes2, LevelID.ShapesAndNumbers, 40f, colors2, false);
		}

		void CreateStarsTrigger()
		{
			LevelID		levelID = LevelID.Stars;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.ball, ActorManager.ActorType.ball, ActorManager.ActorType.ball };
			List<Actor>		list = CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
			foreach (Actor actor in list)
			{
				// Assigns the scale rather than multiplying it, so each ball's scale becomes 1
				// plus or minus up to 0.5, which is between 0.5 and 1.5.
				actor.mScale = 1f + (RenroTro.GetRandNegOneToOne() * 0.5f);
			}
		}

		void CreateMermaidTrigger()
		{
			LevelID		levelID = LevelID.Ocean;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.kissy_mermaid, ActorManager.ActorType.ariel, ActorManager.ActorType.mermaid_under_water };
			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
		}

		void CreateVeggieFallTrigger()
		{
			LevelID		levelID = LevelID.VeggieFall;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.giant_strawberry, ActorManager.ActorType.strawberry, ActorManager.ActorType.yellow_apple };
			ActorManager.ActorType[]		actorTypes2 = { ActorManager.ActorType.cherries, ActorManager.ActorType.broccoli, ActorManager.ActorType.carrot };

			CreateGenericLevelTrigger(pos, actorTypes, LevelID.VeggieFall, 40f);
			// A one-color array paints every actor in this row white, because the index wraps with
			// modulo.
			CreateGenericLevelTrigger(pos + new Vector3(0, 0, -50f), actorTypes2, levelID, 40f, new Color[] { Color.White }, false);
		}

		void CreatePrincessTrigger()
		{
			LevelID		levelID = LevelID.TooManyPrincesses;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.crowned_princess, ActorManager.ActorType.sleeping_beauty, ActorManager.ActorType.yellow_princess };

			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
		}

		void CreateBearsTrigger()
		{
			LevelID		levelID = LevelID.BearCrazy;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.baby_bear, ActorManager.ActorType.big_fat_bear, ActorManager.ActorType.ballerina_bear };

			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
		}

		void CreateGirlTrigger()
		{
			LevelID		levelID = LevelID.GirlCrazy;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.girl, ActorManager.ActorType.yellow_girl, ActorManager.ActorType.pink_girl };

			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
		}

		void CreateMegaPoopsTrigger()
		{
			LevelID		levelID = LevelID.MegaPoops;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			Color[]		colors = { this.GetRandomColor() };
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.cube };
			Vector3					offset = new Vector3(0, 50f, 0);
			// The trigger is built 50 units up, so the medals are placed relative to the raised
			// point.
			List<Actor>		actors = CreateGenericLevelTrigger(pos + offset, actorTypes, levelID, 40f, colors, true);
			// The only actor in the list is then moved back down to the map position and made very
			// large. The medals stay at the raised height.
			actors[0].Move(actors[0].GetPosition() - offset);
			actors[0].mScale = 100f;
		}

		void CreateGetBigTrigger()
		{
			LevelID		levelID = LevelID.GetBig;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			Color[]		colors = { this.GetRandomColor(), this.GetRandomColor(), this.GetRandomColor() };
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.cube, ActorManager.ActorType.cube, ActorManager.ActorType.cube };

			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f, colors, true);
		}

		void CreateLittleCousinsTrigger()
		{
			LevelID		levelID = LevelID.LittleCousins;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.legless_purple_cousin, ActorManager.ActorType.the_prince, ActorManager.ActorType.honey_princess_pink };

			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
		}

		void CreateAnythingGoesTrigger()
		{
			LevelID		levelID = LevelID.AnythingGoes;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.z, ActorManager.ActorType.z, ActorManager.ActorType.z };

			// Spacing is 50 here. The colors cycle through mColorList by index, so a list shorter
			// than three entries repeats colors.
			CreateGenericLevelTrigger(pos, actorTypes, levelID, 50f, mColorList, true);
		}

		void CreateZooTrigger()
		{
			LevelID		levelID = LevelID.Zoo;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.giraffe_rider, ActorManager.ActorType.light_butterfly, ActorManager.ActorType.cat };

			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
		}

		void CreateTwinsTrigger()
		{
			LevelID		levelID = LevelID.Twin;
			Vector3		pos = GetMapPosFromLevelID(levelID);
			// With two actors and spacing 40, the centering shifts the start left by 20, so the
			// twins stand at X-20 and X+20.
			ActorManager.ActorType[]		actorTypes = { ActorManager.ActorType.twin_prince, ActorManager.ActorType.twin_prince };

			CreateGenericLevelTrigger(pos, actorTypes, levelID, 40f);
		}

		List<Actor> CreateGenericLevelTrigger(Vector3 pos, ActorManager.ActorType[] actorTypes, LevelID levelID, float spacing)
		{
			// This shorter overload paints all actors white and shows the medals.
			return CreateGenericLevelTrigger(pos, actorTypes, levelID, spacing, new Color[] { Color.White }, true);
		}

		/// <summary>
		/// Returns the created actors so callers can adjust them afterwards. The colors array must
		/// not be empty, because the color index is taken modulo its length.
		/// </summary>
		List<Actor> CreateGenericLevelTrigger(Vector3 pos, ActorManager.ActorType[] actorTypes, 
			LevelID levelID, float spacing, Color[] colors, bool showMarker)
		{
			List<Actor>		returnList = new List<Actor>();
			Actor		actor = null;
			Vector3		rot = Vector3.Zero;
			float		scale = 1f;
			MaterialManager.MaterialID		materialID = MaterialManager.MaterialID.GrayScale;

			// A level with no top score keeps material None, and its actors bounce. A level with a
			// top score gets GrayScale actors that stay idle.
			if (GameManager.PlayerProgress.GetTopScore(levelID) == 0)
				materialID = MaterialManager.MaterialID.None;

 			// The medals are placed from the uncentered position, before the row is shifted left.
 			if (showMarker)
				AddMedals(pos, levelID);

			// center them
			pos.X -= spacing * .5f * (actorTypes.Length - 1);

			// With three actors and spacing 40, the start moves left by 0.5*40*2 = 40, so the
			// actors land at X-40, X and X+40.
			for (int i = 0; i < actorTypes.Length; ++i)
			{
				ActorManager.ActorType	actorType = actorTypes[i];

				actor = mActorManager.AddActor(actorType, pos, rot, scale);
				returnList.Add(actor);
				// The color index wraps, so fewer colors than actors repeat from the start.
				actor.mColor = colors[i % colors.Length];
				actor.ForceSetMass(0.1f);
				// The level number is stored in mTag so the actor can be matched to its level.
				actor.mTag = (int)levelID;
				if (materialID != MaterialManager.MaterialID.None)
				{
					actor.SetMaterial(materialID); // no glass till they uncover it
					actor.SetMoveType(Actor.MoveType.Idle);
				}
				else
					actor.SetMoveType(Actor.MoveType.Bounce);
				pos.X += spacing;
			}

			return returnList;
		}

		// GROUND PLANE - this creates a giant plane for the ground
		private void AddGroundPlane()
		{
			AddGroundPlane(TextureManager.TextureType.white, Color.White);
		}

		private Actor AddGroundPlane(TextureManager.TextureType textureType, Color color)
		{
			// The ground covers the stage footprint multiplied by the border box scale.
			float			width = GameManager.GetStageWidth() * GameManager.GetBorderBoxScale();
			float			depth = GameManager.GetStageDepth() * GameManager.GetBorderBoxScale();

			Actor		actor = Actor.GetNewActor();
			// The size comes from the scale vector (width, GROUND_BOX_HEIGHT, depth), and the box
			// sits at y = -500. It casts shadows but does not collide and stays fixed.
			actor.Setup(Actor.ActorFlags.CastsShadow,  ModelManager.ModelType.customBox,
				textureType, Actor.ControlType.System, new Vector3(0, -500, 0),
				Vector3.Zero, 1, new Vector3(width, Globals.GROUND_BOX_HEIGHT, depth), 0f, false,
				1f, "Ground", CustomModel.GetBox());
			actor.SetIsCollidable(false);
			actor.SetMoveType(Actor.MoveType.Fixed);
			actor.mColor = color;
			mActorManager.AddActor(actor);

			return actor;
		}

		// WALLS - surround the geometry
		private void AddWalls(TextureManager.TextureType textureType, Color[] colors)
		{
			float			width = GameManager.GetStageWidth() * GameManager.GetBorderBoxScale();
			float			depth = GameManager.GetStageDepth() * GameManager.GetBorderBoxScale();

			Actor			actor = null;
			Vector3			position = Vector3.Zero;
			// The four walls sit at -width and +width on X and at -depth and +depth on Z, each
			// centered at y = 500. Every wall is sized (width, 1000, depth).
			for (int i = 0; i < 4; ++i)
			{
				switch (i)
				{
					case 0:
						position = new Vector3(-width, 500, 0);
						break;
					case 1:
						position = new Vector3(width, 500, 0);
						break;
					case 2:
						position = new Vector3(0, 500, -depth);
						break;
					case 3:
						position = new Vector3(0, 500, depth);
						break;
				}

				actor = Actor.GetNewActor();
				actor.Setup(Actor.ActorFlags.CastsShadow, ModelManager.ModelType.customBox,
					textureType, Actor.ControlType.System, position, Vector3.Zero, 1,
					new Vector3(width, 1000f, depth), 0f, false, 1f, "Wall", CustomModel.GetBox());
				actor.SetIsCollidable(false);
				actor.SetMoveType(Actor.MoveType.Fixed);
				// Colors are optional. With null, each wall keeps its default color. Otherwise
				// each wall picks its own random entry.
				if (colors != null)
					actor.mColor = colors[RenroTro.GetRand(colors.Length)];
				mActorManager.AddActor(actor);
			}
		}

		// WATER PLANE - flat reflection plane
		private void AddWaterPlaneIfNeeded()
		{
			// Stages without water get no plane at all.
			if (!GameManager.HasWater())
				return;

			float			width = GameManager.GetStageWidth() * GameManager.GetBorderBoxScale();
			float			depth = GameManager.GetStageDepth() * GameManager.GetBorderBoxScale();

			Actor		actor = Actor.GetNewActor();
			// The plane is one unit thick at the stage's water level and uses the Water material.
			// It does not collide.
			actor.Setup(Actor.ActorFlags.None, ModelManager.ModelType.customBox,
				TextureManager.TextureType.white, Actor.ControlType.System,
				new Vector3(0, GameManager.GetWaterLevel(), 0), Vector3.Zero,
				1, new Vector3(width, 1f, depth), 0f, false, 1f, "Water", CustomModel.GetBox());
			actor.SetIsCollidable(false);
			actor.SetMaterial(MaterialManager.MaterialID.Water);
			actor.SetMoveType(Actor.MoveType.Fixed);
			mActorManager.AddActor(actor);
		}

		// MAP GEOMETRY GENERATION
		// given a map name of a preset map this method will create a set of platforms
		// for people to land on
		private void AddGeoActorsFromMap(MapManager.MapName mapName, float mapWidth, 
			float mapHeight, float mapDepth, TextureManager.TextureType textureType)
		{
			// This overload drops the block count, uses customBox and adds no extra colors.
			AddGeoActorsFromMap(mapName, mapWidth, mapHeight, mapDepth, 
				textureType, ModelManager.ModelType.customBox, null);
		}

		// MAP GEOMETRY GENERATION
		// given a map name of a preset map this method will create a set of platforms
		// for people to land on, user can also pass in some colors to add some more variety
		// to the level
		private int AddGeoActorsFromMap(MapManager.MapName mapName, float mapWidth, float mapHeight, float mapDepth, 
			TextureManager.TextureType textureType, ModelManager.ModelType modelType, Color[] colorList)
		{
			int			actorCount = 0;
			Map			map = MapManager.GetMap(mapName);
			// Each map level takes an equal slice of mapHeight. For example, a height of 100 with
			// two levels gives slices of 50.
			float		sliceHeight = mapHeight / map.mLevels.Count;
			// loop over various levels of the map
			for (int k = 0; k < map.mLevels.Count; ++k)
			{
				MapLevel	level = map.mLevels[k];
                    // Each level is a square grid of mDim by mDim cells, so a cell's size is the
                    // map size divided by mDim.
                    float		boxW = mapWidth / level.mDim;
					float		boxD = mapDepth / level.mDim;
					for (int j = 0; j < level.mDim; ++j)
					{
						for (int i = 0; i < level.mDim; ++i)
						{
							// Cells with height 0 are skipped. Every other cell adds one box.
							int		colHeight = level.GetHeight(i, j);
							if (colHeight != 0)
							{ // add boxes from the bottom of the sweep up to the height
								// This centers the grid on the origin. For example, with mapWidth
								// 100 and mDim 4, boxW is 25, so cell 0 sits at 12.5-50 = -37.5
								// and cell 3 at 87.5-50 = 37.5.
								float		x = ((0.5f + i) * boxW) - (mapWidth * 0.5f);
								float		z = ((0.5f + j) * boxD) - (mapDepth * 0.5f);
								// The box is centered half a slice above (colHeight + k - 1)
								// slices. For example, colHeight 1 on level 0 with slices of 50
								// gives y = 25, and colHeight 2 on level 1 gives y = 125.
								float		y = (0.5f + ((colHeight + k - 1))) * sliceHeight;
								Vector3		pos = new Vector3(x, y, z);
								Actor		actor = Actor.GetNewActor();
								actor.SetFlags(Actor.ActorFlags.CastsShadow);
								actor.Setup(Actor.ActorFlags.CastsShadow, modelType,
									textureType, Actor.ControlType.System, pos, Vector3.Zero, 1f, 
									new Vector3(boxW, sliceHeight, boxD), 0f, true, 1f, "BLOCK",
									ModelManager.GetCustomModel(modelType));
								actor.SetIsCollidable(true);
								actor.SetMoveType(Actor.MoveType.Fixed);
								// Colors are optional. A null or empty list keeps the default
								// color. Otherwise each block picks a random entry.
								if (colorList != null && colorList.Length > 0)
									actor.mColor = colorList[RenroTro.GetRand(colorList.Length)];
								mActorManager.AddActor(actor);
								++actorCount;
							}
						}
					}
			}
			// The count includes only cells with a nonzero height.
			return actorCount;
		}

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// The input update comes first, and GameManager.Update then returns the state for this
        /// frame. The switch handles that state, and the medal spin, preview phase and orthographic
        /// projection are then updated in every state.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
			float				elapsedTime, totalTime;
			MenuManager.MenuAction		menuAction;

			// The debug intersection counter is reset so it counts tests for this frame only.
			Globals.gDebugIntersectionTestCount = 0;

			// handle the input
			InputManager.UpdateInput();

			GameManager.GameState		gameState = GameManager.Update(gameTime);

			elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds; 
			// mFadeAlpha starts at zero each frame. Only the end-of-level and playing states raise
			// it.
			mFadeAlpha = 0;

			totalTime = (float)gameTime.TotalGameTime.TotalSeconds;

			// display the message if needed
			if (mMessageTimeLeft > 0)
			{ // timer is used to dim the message
				// The message timer counts down by frame time and can drop below zero before it
				// stops.
				mMessageTimeLeft -= elapsedTime;
			}

			// game state
			switch (gameState)
			{
				case GameManager.GameState.Menu:
					// While the menu is up, no physics, behaviors or HUD updates run.
					menuAction = mMenuManager.HandleInput(gameTime);
					switch (menuAction)
					{
						case MenuManager.MenuAction.None:
							break;
						case MenuManager.MenuAction.ContinueGame:
							GameManager.SetState(GameManager.GameState.Playing);
							break;
						case MenuManager.MenuAction.ExitLevel:
							// Choosing ExitLevel while already on the selection level does
							// nothing.
							if (mCurrentLevelID != LevelID.Selection) // no point in exiting level selection
							{
								GameManager.SetState(GameManager.GameState.GiveUp);
								mNextLevelID = LevelID.Selection;
							}
							break;
						case MenuManager.MenuAction.ExitGame:
							Exit();
							break;
					}
					break;
                case GameManager.GameState.Won:
                case GameManager.GameState.Lost:
                case GameManager.GameState.GiveUp:
                case GameManager.GameState.Complete:
					// Zero means no countdown is running, so the first frame in an end state sets
					// a deadline three seconds ahead and does nothing else.
					if (0 == mScreenAlarmTime)
					{
						mScreenAlarmTime = totalTime + 3f;
					}
					else if (totalTime > mScreenAlarmTime)
					{
						// Once the deadline passes, the next level loads and the alarm resets to
						// zero so the next end state starts a new countdown.
						LoadLevel(mNextLevelID);
						mScreenAlarmTime = 0;
					}
					else
					{
						// The fade ramps at twice speed. With 3 s left it is 0, with 1.5 s left it
						// reaches 1, and it stays clamped at 1 for the last 1.5 s.
						mFadeAlpha = 2f * (1f -((mScreenAlarmTime - totalTime) / 3f)); // 0 to 1
						
						if (mFadeAlpha < 0f)
							mFadeAlpha = 0f;
						if (mFadeAlpha > 1f)
							mFadeAlpha = 1f;

						// The game keeps simulating during the countdown, so the scene still moves
						// while it fades.
						HandleInput(gameTime);
						UpdatePlayerBehaviors(gameTime);
						UpdatePhysics(gameTime);
						HUDManager.Update(gameTime);
					}
                    break;
                case GameManager.GameState.Playing:
					if (!GameManager.IsPaused())
					{
						// The fade falls from 1 to 0 over the first 1.5 s of
						// GameManager.sTotalTimePassed. At 0.75 s it is 0.5. While paused nothing
						// updates, and the fade stays at 0.
						mFadeAlpha = 1f - (GameManager.sTotalTimePassed / 1.5f);
						if (mFadeAlpha < 0)
							mFadeAlpha = 0;
						HandleInput(gameTime);
						UpdatePlayerBehaviors(gameTime);
						UpdatePhysics(gameTime);
						HUDManager.Update(gameTime);
					}
                    break;
				case GameManager.GameState.LoadLevel:
					// The level number is taken from GameManager and cast to LevelID.
					LoadLevel((LevelID)GameManager.GetLevelToLoad());
					mFadeAlpha = 0;
					break;
			}

			// The medal actor spins in every game state, including the menu.
			if (mMedalActor != null)
				mMedalActor.UpdateSpinIdle(elapsedTime);

			// The phase grows by 2π each second, which is one full cycle per second, and it is
			// never wrapped.
			mPreviewOccilate = MathHelper.Pi * 2 * (float)gameTime.TotalGameTime.TotalSeconds;

			// The projection is rebuilt every frame from the current screen size and clip planes.
			mOrthoProjection = Matrix.CreateOrthographic(Globals.gScreenWidth, Globals.gScreenHeight, Globals.NEAR_CLIP, Globals.FAR_CLIP);
			base.Update(gameTime);
        }

		/// <summary>
		/// Steps are capped at one second. A lag of 2.3 s runs two steps of 1 s and leaves 0.3 s
		/// for the next call. A smaller positive lag runs as one exact step, and zero or negative
		/// lag runs nothing.
		/// </summary>
		void UpdatePhysics(GameTime gameTime)
		{
			mCurrGameTime += gameTime.ElapsedGameTime.TotalSeconds;
			double		diff = mCurrGameTime - mGamePhysicsTime;
			if (diff >= 1)
			{ // we don't want to run the physics simulator too fast
				while (mGamePhysicsTime + 1 <= mCurrGameTime)
					StepPhysics(1);
			}
			else if (diff > 0)
				StepPhysics(diff);
		}

		/// <summary>
		/// The cameras update before the actors, and the spawn manager updates after the actors
		/// have moved. mGamePhysicsTime must advance here, or the while loop in UpdatePhysics would
		/// never end.
		/// </summary>
		void StepPhysics(double dt)
		{
			float		elapsedTime = (float)dt;
			mCamera.Update(dt);
			TextureManager.sBroadShadowMap.Camera.Update(dt);
			mActorManager.UpdateActorPhysics(elapsedTime);
			mActorSpawnManager.Update(elapsedTime);

			mGamePhysicsTime += dt;
		}
    }
}
