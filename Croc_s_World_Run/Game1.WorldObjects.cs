/*
 * Moves and draws the player figure on a tile map of paths, and loads the textures and tile ID
 * numbers for the current world. spriteSmallCroc holds the shared state: positionx and positiony
 * in tile units with y growing upward, dx and dy as the wish to move, direction, and animFrame.
 * moveWorldObjects writes that state and drawWorldObjects reads it. Tile lookups flip y against
 * worldHeight, and drawing flips it against mCanvasHeight. isTileAPath decides where the figure
 * may walk, and tileSmallCrocIsStandingOn decides where a move stops. setLevelParameters picks its
 * content by worldType.
 */
#region Using Statements
using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

#endregion

namespace Croc_s_World_Run
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{

		/// <summary>
		/// Draws the figure once per call, and also advances its walk animation, so each call moves
		/// the animation forward by the elapsed time.
		/// </summary>
		private void drawWorldObjects(GameTime gameTime)
		{
			// Each of the four directions owns three consecutive frames in mSpritePlayerWorld: a
			// standing frame, then two walking frames. For example, direction 2 uses slots 6, 7
			// and 8.
			int spriteID = spriteSmallCroc.direction * 3;

			// While moving, animFrame lies in [0, 2), so this adds 1 or 2 and picks one of the two
			// walking frames.
			if (spriteSmallCroc.dx != 0 || spriteSmallCroc.dy != 0) {spriteID += 1 + (int)(spriteSmallCroc.animFrame);}

			// Clamps to the last of the twelve slots, so an out-of-range direction cannot index
			// past slot 11.
			if (spriteID > 11) {spriteID = 11;}

			// Advances by one frame per 150 ms. The new value is used from the next call on,
			// because spriteID was already chosen above.
			spriteSmallCroc.animFrame += gameTime.ElapsedGameTime.Milliseconds / 150f;
			// Wraps with a loop rather than a single subtraction, so a long frame still ends in
			// [0, 2). For example, 4.3 becomes 0.3.
			while (spriteSmallCroc.animFrame >= 2f) {spriteSmallCroc.animFrame -= 2f;}

			Texture2D crocSprite = mSpritePlayerWorld[spriteID];

			// The sprite scales with the tile size. A tileWidthWorld of 50 gives a scale of 1, and
			// 100 gives 2.
			float spriteScale = tileWidthWorld / 100f * 2f;

		
			// These offsets shift the sprite left by a tenth of its drawn width and up by half its
			// drawn height, relative to the tile corner.
			float renderXOffsetWorld = crocSprite.Width * spriteScale * 0.1f;
			float renderYOffsetWorld = crocSprite.Height * spriteScale * 0.5f;
		
			// Converts tile units to pixels and subtracts the scroll offset. Screen y is
			// mCanvasHeight minus the world y, because world y grows upward while screen y grows
			// downward.
			spriteBatch.Draw (crocSprite, new Rectangle ((int)((spriteSmallCroc.positionx * tileWidthWorld) - worldOffsetX - renderXOffsetWorld),
			                                             (int)(mCanvasHeight  - (spriteSmallCroc.positiony * tileWidthWorld) + worldOffsetY - renderYOffsetWorld),
			                                             (int)((crocSprite.Width) * spriteScale),
			                                             (int)((crocSprite.Height) * spriteScale)),
			                 Color.White);
		}

		/// <summary>
		/// Moves the figure by its dx and dy for delta seconds. A direction is blocked when the
		/// cell ahead is not a path, and the whole move stops on certain tiles reached along the
		/// way.
		/// </summary>
		private void moveWorldObjects(float delta)
		{
			// If none of the four cells the movement checks sample is walkable, the figure has
			// ended up off the path. It is put back at failSafePosCroc before any movement is
			// applied.
			if (isTileAPath (spriteSmallCroc.positionx + 0, spriteSmallCroc.positiony) == 0
			    && isTileAPath (spriteSmallCroc.positionx + 1, spriteSmallCroc.positiony) == 0
			    && isTileAPath (spriteSmallCroc.positionx, spriteSmallCroc.positiony - 1) == 0
			    && isTileAPath (spriteSmallCroc.positionx , spriteSmallCroc.positiony) == 0) {
				spriteSmallCroc.positionx = failSafePosCroc.X;
				spriteSmallCroc.positiony = failSafePosCroc.Y;
			}
		
			// For each direction, the cell about to be entered is sampled. If it is not walkable,
			// that axis is zeroed and its coordinate is snapped with Math.Round, which rounds a
			// tie to the even number. For example, 4.6 becomes 5 and 4.5 becomes 4.
			if (spriteSmallCroc.dx != 0 || spriteSmallCroc.dy != 0) {
				if (spriteSmallCroc.dx < 0) {

					if (isTileAPath (spriteSmallCroc.positionx + 0, spriteSmallCroc.positiony) == 0) {
						spriteSmallCroc.dx = 0;
						spriteSmallCroc.positionx = (float)Math.Round (spriteSmallCroc.positionx);
					}

				}
				if (spriteSmallCroc.dx > 0) {

					if (isTileAPath (spriteSmallCroc.positionx + 1, spriteSmallCroc.positiony) == 0) {
						spriteSmallCroc.dx = 0;
						spriteSmallCroc.positionx = (float)Math.Round (spriteSmallCroc.positionx);
					}
			
				}
				if (spriteSmallCroc.dy < 0) {
			
					if (isTileAPath (spriteSmallCroc.positionx, spriteSmallCroc.positiony - 1) == 0) {
						spriteSmallCroc.dy = 0;
						spriteSmallCroc.positiony = (float)Math.Round (spriteSmallCroc.positiony);
					}
			
				}
				if (spriteSmallCroc.dy > 0) {
			
					if (isTileAPath (spriteSmallCroc.positionx, spriteSmallCroc.positiony) == 0) {
						spriteSmallCroc.dy = 0;
						spriteSmallCroc.positiony = (float)Math.Round (spriteSmallCroc.positiony);
					}
			
				}

				// Records the tile under the figure before the step, so that reaching a new tile
				// can be detected after it.
				int tileBeforeMove = tileSmallCrocIsStandingOn (2);




				// When dx and dy are both set, the later lines win, so vertical movement decides
				// the facing used by drawWorldObjects.
				if (spriteSmallCroc.dx > 0) {spriteSmallCroc.direction = 3;}
				if (spriteSmallCroc.dx < 0) {spriteSmallCroc.direction = 2;}
				if (spriteSmallCroc.dy < 0) {spriteSmallCroc.direction = 0;}
				if (spriteSmallCroc.dy > 0) {spriteSmallCroc.direction = 1;}

			
				// The speed is five tiles per second for a dx of 1. For example, a delta of 0.016
				// moves the figure 0.08 tiles.
				spriteSmallCroc.positionx += spriteSmallCroc.dx * delta * 5;
				spriteSmallCroc.positiony += spriteSmallCroc.dy * delta * 5;

				int tileAfterMove = tileSmallCrocIsStandingOn (2);
				// The stop check runs only when the step has carried the figure onto a different
				// tile, so standing on one of those tiles does not block leaving it.
				if (tileBeforeMove != tileAfterMove) {

					// On a tile value of 10, or of 15 to 26, both axes stop and both coordinates
					// snap to whole tiles, so the figure rests aligned on that tile.
					if (tileAfterMove == 10 
					    || (tileAfterMove >= 15 && tileAfterMove <= 26))
					{				

						spriteSmallCroc.dy = 0;
						spriteSmallCroc.dx = 0;
						spriteSmallCroc.positiony = (float)Math.Round (spriteSmallCroc.positiony);
						spriteSmallCroc.positionx = (float)Math.Round (spriteSmallCroc.positionx);


				
					}
				}

			
			
			}

		
			
		
		}


		/// <summary>
		/// Returns the tile ID under the figure on the given layer, less 17, which is the same
		/// offset isTileAPath subtracts.
		/// </summary>
		private int tileSmallCrocIsStandingOn (int layer)
		{
			float addToCrocX = 0;
			// When the figure moves left, the sample point is taken 0.9 tiles to the right of
			// positionx. The reported tile then stays the one being left until the figure has
			// nearly crossed into the next one.
			if (spriteSmallCroc.dx < 0) {addToCrocX = 0.9f;}

			float addToCrocY = 0;
			// Does the same for upward movement. The offset is subtracted after the row is
			// flipped, so -0.9 here moves the sample point 0.9 rows down the map.
			if (spriteSmallCroc.dy > 0) {addToCrocY = -0.9f;}

			// The tile row is worldHeight minus positiony, because rows count downward while
			// positiony grows upward.
			return getWorldTileGID (spriteSmallCroc.positionx + addToCrocX,
			                         worldHeight - spriteSmallCroc.positiony - addToCrocY,
			                         layer) - 17;
		}

		/// <summary>
		/// Returns 1 if the figure may stand on the cell at (tileX, tileY), with tileY in upward
		/// world units, and 0 if it may not.
		/// </summary>
		private int isTileAPath(float tileX, float tileY)
		{
			// A layer-2 tile whose value after subtracting 17 is 19 to 26 is not a path by itself.
			// It counts as walkable only when one of its four neighbours is a path, which is found
			// by recursing into that neighbour. A tile whose neighbours are already being looked
			// at counts as no path, so two such tiles side by side do not recurse without end.
			if (getWorldTileGID(tileX,worldHeight - tileY,2) - 17 >= 19
			    && getWorldTileGID(tileX,worldHeight - tileY,2) - 17 <= 26)
			{
				// The key uses the flipped, truncated cell, which matches the row getWorldTileGID
				// is asked for.
				Point tile = new Point((int)tileX, (int)(worldHeight - tileY));
				// Add returns false when this cell is already on the current chain of recursion,
				// and the cell then counts as no path.
				if (!worldPathTilesChecked.Add(tile)) {return 0;}
				try
				{
					if (isTileAPath (tileX, tileY + 1) != 0) {return 1;}
					if (isTileAPath (tileX, tileY - 1) != 0) {return 1;}
					if (isTileAPath (tileX + 1, tileY) != 0) {return 1;}
					if (isTileAPath (tileX - 1, tileY) != 0) {return 1;}

					return 0;
				}
				finally
				{
					// Runs on every return, so the set is left empty again after the outermost
					// call and the next query starts fresh.
					worldPathTilesChecked.Remove(tile);
				}
			}

			// The layer-4 ID less 80 names the level that guards this cell. For example, an ID of
			// 83 gives level 3, which is checked at levelSolved[2].
			int levelID = getWorldTileGID (tileX, worldHeight - tileY, 4) - 80;

			// An ID of 80 or less, including an empty layer-4 cell, is treated as level 1.
			if (levelID < 1) {levelID = 1;}
			// A negative levelSolved entry closes the cell, even if layer 2 holds a path there.
			if (levelSolved [levelID - 1] < 0) {return 0;}

			// Any non-empty layer-2 cell that is not shut by its level counts as a path.
			if (getWorldTileGID (tileX, worldHeight - tileY, 2) != 0) {return 1;}

			return 0;

		}

		/// <summary>
		/// Loads the backgrounds, tile sheets, particle, object and cloud textures for worldType,
		/// then assigns the const_ID tile numbers. Those numbers are the same for every world.
		/// </summary>
		private void setLevelParameters()
		{
			// Values of zero or below become world 1, so the branches and cloud names below always
			// have a valid world number to work from.
			if (worldType <= 0) {worldType = 1;}

			// The default is 1. Each branch sets it to 2 when it loads the smaller second
			// background, for canvases shorter than 1024 pixels.
			scaleFactorBackground2 = 1;

			if (worldType == 1) {
				mSpriteBackground1 = Content.Load<Texture2D>("World01_BG_01");
				if(mCanvasHeight >= 1024) {
					mSpriteBackground2 = Content.Load<Texture2D>("World01_BG_02");
				}
				else
				{
					scaleFactorBackground2 = 2;
					mSpriteBackground2 = Content.Load<Texture2D>("World01_BG_02small");
				}
				mSpriteTiles[0] = Content.Load<Texture2D>("tileset1");
				mSpriteTiles[1] = Content.Load<Texture2D>("World_01_Decor");

				mSpriteParticles[0,0] = Content.Load<Texture2D>("piece1-1");
				mSpriteParticles[0,1] = Content.Load<Texture2D>("piece1-2");
				mSpriteParticles[0,2] = Content.Load<Texture2D>("piece1-3");
				mSpriteParticles[0,3] = Content.Load<Texture2D>("piece1-4");
				mSpriteParticles[1,0] = Content.Load<Texture2D>("piece2-1");
				mSpriteParticles[1,1] = Content.Load<Texture2D>("piece2-2");
				mSpriteParticles[1,2] = Content.Load<Texture2D>("piece2-3");
				mSpriteParticles[1,3] = Content.Load<Texture2D>("piece2-4");
				mSpriteParticles[4,0] = Content.Load<Texture2D>("piece5-1");
				mSpriteParticles[4,1] = Content.Load<Texture2D>("piece5-2");
				mSpriteParticles[4,2] = Content.Load<Texture2D>("piece5-3");

				mSpriteObjects[8,0] = Content.Load<Texture2D>("object9-1");

				mSpriteObjects[17,0] = Content.Load<Texture2D>("object18-1");
				mSpriteObjects[17,1] = Content.Load<Texture2D>("object18-2");
				mSpriteObjects[17,2] = Content.Load<Texture2D>("object18-3");
				mSpriteObjects[17,3] = Content.Load<Texture2D>("object18-4");
				mSpriteObjects[17,4] = Content.Load<Texture2D>("object18-5");
			}
			else if (worldType == 2) {
				mSpriteBackground1 = Content.Load<Texture2D>("World02_BG_01");
				if (mCanvasHeight >= 1024) {
					mSpriteBackground2 = Content.Load<Texture2D>("World02_BG_02");
				}
				else
				{
					scaleFactorBackground2 = 2;
					mSpriteBackground2 = Content.Load<Texture2D>("World02_BG_02small");
				}
				mSpriteTiles[0] = Content.Load<Texture2D>("tileset2");
				mSpriteTiles[1] = Content.Load<Texture2D>("World_02_Decor");

				mSpriteParticles[0,0] = Content.Load<Texture2D>("piece1-1");
				mSpriteParticles[0,1] = Content.Load<Texture2D>("piece1-2");
				mSpriteParticles[0,2] = Content.Load<Texture2D>("piece1-3");
				mSpriteParticles[0,3] = Content.Load<Texture2D>("piece1-4");
				mSpriteParticles[1,0] = Content.Load<Texture2D>("piece2-1");
				mSpriteParticles[1,1] = Content.Load<Texture2D>("piece2-2");
				mSpriteParticles[1,2] = Content.Load<Texture2D>("piece2-3");
				mSpriteParticles[1,3] = Content.Load<Texture2D>("piece2-4");
				mSpriteParticles[4,0] = Content.Load<Texture2D>("piece5-1");
				mSpriteParticles[4,1] = Content.Load<Texture2D>("piece5-2");
				mSpriteParticles[4,2] = Content.Load<Texture2D>("piece5-3");
				
				mSpriteObjects[8,0] = Content.Load<Texture2D>("object9-1");
				
				mSpriteObjects[17,0] = Content.Load<Texture2D>("object18-1");
				mSpriteObjects[17,1] = Content.Load<Texture2D>("object18-2");
				mSpriteObjects[17,2] = Content.Load<Texture2D>("object18-3");
				mSpriteObjects[17,3] = Content.Load<Texture2D>("object18-4");
				mSpriteObjects[17,4] = Content.Load<Texture2D>("object18-5");
			}
			else if (worldType == 3) {
				mSpriteBackground1 = Content.Load<Texture2D>("World03_BG_01");
				if (mCanvasHeight >= 1024) {
					mSpriteBackground2 = Content.Load<Texture2D>("World03_BG_02");
				}
				else
				{
					scaleFactorBackground2 = 2;
					mSpriteBackground2 = Content.Load<Texture2D>("World03_BG_02small");
				}
				mSpriteTiles[0] = Content.Load<Texture2D>("tileset3");
				mSpriteTiles[1] = Content.Load<Texture2D>("World_03_Decor");

				mSpriteParticles[0,0] = Content.Load<Texture2D>("piece1-1");
				mSpriteParticles[0,1] = Content.Load<Texture2D>("piece1-2");
				mSpriteParticles[0,2] = Content.Load<Texture2D>("piece1-3");
				mSpriteParticles[0,3] = Content.Load<Texture2D>("piece1-4");
				mSpriteParticles[1,0] = Content.Load<Texture2D>("piece2-1");
				mSpriteParticles[1,1] = Content.Load<Texture2D>("piece2-2");
				mSpriteParticles[1,2] = Content.Load<Texture2D>("piece2-3");
				mSpriteParticles[1,3] = Content.Load<Texture2D>("piece2-4");
				mSpriteParticles[4,0] = Content.Load<Texture2D>("piece5-1");
				mSpriteParticles[4,1] = Content.Load<Texture2D>("piece5-2");
				mSpriteParticles[4,2] = Content.Load<Texture2D>("piece5-3");

				mSpriteObjects[8,0] = Content.Load<Texture2D>("object9-1-world3");

				mSpriteObjects[17,0] = Content.Load<Texture2D>("object18-1-world1");
				mSpriteObjects[17,1] = Content.Load<Texture2D>("object18-2-world1");
				mSpriteObjects[17,2] = Content.Load<Texture2D>("object18-3-world1");
				mSpriteObjects[17,3] = Content.Load<Texture2D>("object18-4-world1");
				mSpriteObjects[17,4] = Content.Load<Texture2D>("object18-5-world1");
			}
			else if (worldType == 4) {
				mSpriteBackground1 = Content.Load<Texture2D>("World04_BG_01");
				if (mCanvasHeight >= 1024) {
					mSpriteBackground2 = Content.Load<Texture2D>("World04_BG_02");
				}
				else
				{
					scaleFactorBackground2 = 2;
					mSpriteBackground2 = Content.Load<Texture2D>("World04_BG_02small");
				}
				mSpriteTiles[0] = Content.Load<Texture2D>("tileset4");
				mSpriteTiles[1] = Content.Load<Texture2D>("World_04_Decor");

				// Worlds 4 to 6 fill particle row 7. Worlds 1 to 3 leave that row as it was.
				mSpriteParticles[7,0] = Content.Load<Texture2D>("World02_Particle_01");
				mSpriteParticles[7,1] = Content.Load<Texture2D>("World02_Particle_02");
				mSpriteParticles[7,2] = Content.Load<Texture2D>("World02_Particle_03");

				mSpriteParticles[0,0] = Content.Load<Texture2D>("piece1-1-world2");
				mSpriteParticles[0,1] = Content.Load<Texture2D>("piece1-2-world2");
				mSpriteParticles[0,2] = Content.Load<Texture2D>("piece1-3-world2");
				mSpriteParticles[0,3] = Content.Load<Texture2D>("piece1-4-world2");
				mSpriteParticles[1,0] = Content.Load<Texture2D>("piece2-1");
				mSpriteParticles[1,1] = Content.Load<Texture2D>("piece2-2");
				mSpriteParticles[1,2] = Content.Load<Texture2D>("piece2-3");
				mSpriteParticles[1,3] = Content.Load<Texture2D>("piece2-4");
				mSpriteParticles[4,0] = Content.Load<Texture2D>("piece5-1-world2");
				mSpriteParticles[4,1] = Content.Load<Texture2D>("piece5-2-world2");
				mSpriteParticles[4,2] = Content.Load<Texture2D>("piece5-3-world2");
				
				mSpriteObjects[8,0] = Content.Load<Texture2D>("object9-1-world4");
				
				mSpriteObjects[17,0] = Content.Load<Texture2D>("object18-1");
				mSpriteObjects[17,1] = Content.Load<Texture2D>("object18-2");
				mSpriteObjects[17,2] = Content.Load<Texture2D>("object18-3");
				mSpriteObjects[17,3] = Content.Load<Texture2D>("object18-4");
				mSpriteObjects[17,4] = Content.Load<Texture2D>("object18-5");
			}
			else if (worldType == 5) {
				mSpriteBackground1 = Content.Load<Texture2D>("World05_BG_01");
				if (mCanvasHeight >= 1024) {
					mSpriteBackground2 = Content.Load<Texture2D>("World05_BG_02");
				}
				else
				{
					scaleFactorBackground2 = 2;
					mSpriteBackground2 = Content.Load<Texture2D>("World05_BG_02small");
				}
				mSpriteTiles[0] = Content.Load<Texture2D>("tileset5");
				mSpriteTiles[1] = Content.Load<Texture2D>("World_01_Decor");

				mSpriteParticles[7,0] = Content.Load<Texture2D>("World02_Particle_01");
				mSpriteParticles[7,1] = Content.Load<Texture2D>("World02_Particle_02");
				mSpriteParticles[7,2] = Content.Load<Texture2D>("World02_Particle_03");

				mSpriteParticles[0,0] = Content.Load<Texture2D>("piece1-1-world5");
				mSpriteParticles[0,1] = Content.Load<Texture2D>("piece1-2-world5");
				mSpriteParticles[0,2] = Content.Load<Texture2D>("piece1-3-world5");
				mSpriteParticles[0,3] = Content.Load<Texture2D>("piece1-4-world5");
				mSpriteParticles[1,0] = Content.Load<Texture2D>("piece2-1-world5");
				mSpriteParticles[1,1] = Content.Load<Texture2D>("piece2-2-world5");
				mSpriteParticles[1,2] = Content.Load<Texture2D>("piece2-3-world5");
				mSpriteParticles[1,3] = Content.Load<Texture2D>("piece2-4-world5");
				mSpriteParticles[4,0] = Content.Load<Texture2D>("piece5-1-world5");
				mSpriteParticles[4,1] = Content.Load<Texture2D>("piece5-2-world5");
				mSpriteParticles[4,2] = Content.Load<Texture2D>("piece5-3-world5");
				
				mSpriteObjects[8,0] = Content.Load<Texture2D>("object9-1-world4");
				
				mSpriteObjects[17,0] = Content.Load<Texture2D>("object18-1");
				mSpriteObjects[17,1] = Content.Load<Texture2D>("object18-2");
				mSpriteObjects[17,2] = Content.Load<Texture2D>("object18-3");
				mSpriteObjects[17,3] = Content.Load<Texture2D>("object18-4");
				mSpriteObjects[17,4] = Content.Load<Texture2D>("object18-5");
			}
			else if (worldType == 6) {
				mSpriteBackground1 = Content.Load<Texture2D>("World06_BG_01");
				if (mCanvasHeight >= 1024) {
					mSpriteBackground2 = Content.Load<Texture2D>("World06_BG_02");
				}
				else
				{
					scaleFactorBackground2 = 2;
					mSpriteBackground2 = Content.Load<Texture2D>("World06_BG_02small");
				}
				mSpriteTiles[0] = Content.Load<Texture2D>("tileset6");
				mSpriteTiles[1] = Content.Load<Texture2D>("World_01_Decor");

				mSpriteParticles[7,0] = Content.Load<Texture2D>("World02_Particle_01");
				mSpriteParticles[7,1] = Content.Load<Texture2D>("World02_Particle_02");
				mSpriteParticles[7,2] = Content.Load<Texture2D>("World02_Particle_03");

				mSpriteParticles[0,0] = Content.Load<Texture2D>("piece1-1-world6");
				mSpriteParticles[0,1] = Content.Load<Texture2D>("piece1-2-world6");
				mSpriteParticles[0,2] = Content.Load<Texture2D>("piece1-3-world6");
				mSpriteParticles[0,3] = Content.Load<Texture2D>("piece1-4-world6");
				mSpriteParticles[1,0] = Content.Load<Texture2D>("piece2-1-world6");
				mSpriteParticles[1,1] = Content.Load<Texture2D>("piece2-2-world6");
				mSpriteParticles[1,2] = Content.Load<Texture2D>("piece2-3-world6");
				mSpriteParticles[1,3] = Content.Load<Texture2D>("piece2-4-world6");
				mSpriteParticles[4,0] = Content.Load<Texture2D>("piece5-1-world6");
				mSpriteParticles[4,1] = Content.Load<Texture2D>("piece5-2-world6");
				mSpriteParticles[4,2] = Content.Load<Texture2D>("piece5-3-world6");
				
				mSpriteObjects[8,0] = Content.Load<Texture2D>("object9-1-world6");
				
				mSpriteObjects[17,0] = Content.Load<Texture2D>("object18-1");
				mSpriteObjects[17,1] = Content.Load<Texture2D>("object18-2");
				mSpriteObjects[17,2] = Content.Load<Texture2D>("object18-3");
				mSpriteObjects[17,3] = Content.Load<Texture2D>("object18-4");
				mSpriteObjects[17,4] = Content.Load<Texture2D>("object18-5");
			}
		
			// The cloud names are built from worldType. For example, worldType 3 loads
			// World03_Cloud_01 to World03_Cloud_05 into slots 0 to 4.
			for(int i = 0; i < 5; i++)
			{
				mSpriteClouds[i] = Content.Load<Texture2D>("World0" + worldType + "_Cloud_0" + (i + 1));
			}
		
			// Reads the width of the decor sheet that the branch above has just loaded into
			// mSpriteTiles[1].
			decorationWidth = mSpriteTiles[1].Width;

			// The constants are assigned after the textures and do not depend on worldType.
			const_IDPlatform = 5;
			const_IDPlatformVert = 16;
			const_IDPlatformHoriz = 17;
		
			const_IDJewel = 45;
			const_IDSnail = 58;
			const_IDCroc = 46;
			const_IDBee = 57;
			const_IDFish = 56;
			const_IDCrab = 48;
			const_IDFastEnemy = 49;
			const_IDJumper = 50;
			const_IDPoisonBug = 51;
			const_IDHedgehog = 47;
		
			const_IDSpikeBoard = 27;
			const_IDSingleStone = 40;
			const_IDSpikeball = 28;
			const_IDHinge = 29;
			const_IDCheckpoint = 30;
			

			const_firstStarBlock = 89;
			const_lastStarBlock = 98;

			const_firstWater = 59;
			const_lastWater = 63;
			const_IDWater = 38;

			const_IDBridge = 39;

			const_IDLeftWall = 13;
			const_IDRightWall = 12;

			const_IDStoneblock = 67;

			const_IDFire = 31;
		
			const_IDDisappearingTile1 = 68;
			const_IDDisappearingTile2 = 33;
			const_IDDisappearingTile3 = 44;
			const_IDDisappearingTile4 = 55;
			const_IDSlope1 = 69;
			const_IDSlope2 = 53;
			const_IDSlope2Edge = 64;
			const_IDSlope2LevelTile = 2;
		
			const_IDEndBoss1 = 18;
			const_IDEndBoss2 = 19;
			const_IDEndBoss3 = 20;
			const_IDEndBoss4 = 9;
		
			const_IDDoor1 = 32;
			const_IDDoor2 = 43;

			const_IDJellyFish = 78;
			const_IDBlueFish = 52;
			const_IDArmadillo = 41;
			const_IDStatue = 10;

			const_IDBeeVert = 66;

			const_IDTimeBonus = 77;

			const_IDMole = 79;

			const_IDFireball = 88;
			const_IDFirebowl = 42;
		
			const_IDSymbolPause = 100;
			const_IDSymbolArrowLeft = 101;
			const_IDSymbolArrowRight = 102;
			const_IDSymbolArrowUp = 103;

			const_IDSpecialStar = 112;
		}

	}
}
