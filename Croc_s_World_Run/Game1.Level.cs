/*
 * Turns the layer-1 tiles of a loaded map into live game objects, answers tile and collision
 * queries, and runs the fixed-size pools of shots, particles, clouds and animated items. It also
 * handles the player's jump impulses, the camera offsets and the player's hit rectangle.
 * `loadLevel` must run first: it fills `gameField` through `loadLevelData`, spawns objects into
 * `objects`, and then places the camera with `scrollScreen(0)`. Tile rows count downward from the
 * top of the map, while world y counts upward. A marker in row r therefore spawns at world y
 * `mapHeight - r - 1`, and world positions are turned back into rows with `mapHeight - y`. Pools
 * reuse the first slot whose `visible` flag is false, and the per-frame move methods scale their
 * steps by `delta`.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Croc_s_World_Run
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Returns false only when `loadLevelData` fails. Otherwise it scans layer 1 for marker
        /// tiles, turns each one into an object (erasing most markers), counts jewels, enemies and
        /// checkpoints, places the camera and returns true.
        /// </summary>
        bool loadLevel(int level, string idString)
        {
            fetchRewardedAd();

            // The counters are zeroed before the load is attempted, so a failed load leaves them
            // at zero.
            initObjects();
            leveltime = 180;
            numberOfEnemies = 0;
            numberOfJewels = 0;
            jewelsCollected = 0;
            enemiesKilled = 0;

            // On failure nothing has been scanned or spawned yet, and `setLevelParameters` is not
            // called.
            if (loadLevelData(level, idString) == false) return false;

            setLevelParameters();
            counterCheckpoint = 0;

            // Columns form the outer loop and rows the inner one, so within a column the markers
            // nearer the top of the map are handled first.
            for (int x = 0; x < mapWidth; x++)
            {
                for (int y = 0; y < mapHeight; y++)
                {
                    if (getRawTileGID(x, y, 1) != 0)
                    {
                        // Varies the plain tile 1. It becomes 36 with a 5% chance; otherwise a
                        // second 5% roll turns it into 37, about 4.75% of cells overall. The rest
                        // stay 1.
                        if (getRawTileGID(x, y, 1) == 1)
                        {
                            if (generator.Next(100) < 5)
                            {
                                setTileGID(x, y, 1, 36);
                            }
                            else
                            {
                                if (generator.Next(100) < 5)
                                {
                                    setTileGID(x, y, 1, 37);
                                }
                            }
                        }

                        // Every check below rereads the cell. Erasing a marker to 0 after spawning
                        // makes the later checks in this pass fail for that cell. Example: a jewel
                        // in row 0 of a 30-row map spawns at world y 29.
                        if (getRawTileGID(x, y, 1) == const_IDJewel)
                        {
                            // Jewels, bees, fire, time bonuses and special stars get `x + 0.5f`,
                            // half a tile to the right of where most other markers spawn.
                            newObject(const_typeJewel, x + 0.5f, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfJewels++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDBee)
                        {
                            newObject(const_typeBee, x + 0.5f, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDFish)
                        {
                            newObject(const_typeFish, x + 0.5f, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDSnail)
                        {
                            newObject(const_typeSnail, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDMole)
                        {
                            newObject(const_typeMole, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDCroc)
                        {
                            // The player starts half a tile left of the marker column, with the
                            // height cut to a whole tile. The offsets are set in pixels from that
                            // position, and `scrollScreen(0)` later clamps them to the map.
                            imagePlayer.positionx = x - 0.5f;
                            imagePlayer.positiony = (int)(mapHeight - y - 1);
                            offsetY = imagePlayer.positiony * tileWidth;
                            offsetX = imagePlayer.positionx * tileWidth;
                            setTileGID(x, y, 1, 0);
                        }
                        if (getRawTileGID(x, y, 1) == const_IDCheckpoint)
                        {
                            // Counts checkpoints for this level; the counter was reset to 0 before
                            // the scan.
                            counterCheckpoint++;
                            newObject(const_typeCheckpoint, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                        }
                        if (getRawTileGID(x, y, 1) == const_IDHedgehog)
                        {
                            newObject(const_typeHedgehog, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDCrab)
                        {
                            newObject(const_typeCrab, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDFastEnemy)
                        {
                            newObject(const_typeFastEnemy, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDJumper)
                        {
                            newObject(const_typeJumper, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDPoisonBug)
                        {
                            newObject(const_typePoisonBug, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDFire)
                        {
                            newObject(const_typeFire, x + 0.5f, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                        }
                        if (getRawTileGID(x, y, 1) == const_IDDisappearingTile1)
                        {
                            // This marker is not erased, so the tile stays in `gameField` and
                            // later tile queries still see it. The object sits 0.05 of a tile
                            // higher than a normal spawn.
                            newObject(19, x + 0.5f, mapHeight - y - 0.95f);
                        }

                        if (getRawTileGID(x, y, 1) == const_IDEndBoss1)
                        {
                            newObject(const_typeEndBoss, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDEndBoss2)
                        {
                            newObject(const_typeEndBoss2, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDEndBoss3)
                        {
                            newObject(const_typeEndBoss3, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDEndBoss4)
                        {
                            newObject(27, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }

                        if (getRawTileGID(x, y, 1) == const_IDPlatform)
                        {

                            // The platform covers four tiles, x to x+3, which are all cleared once
                            // the track is set up. Its track is read from marker tiles on layer 4.
                            int platform = newObject(const_typePlatform, x, mapHeight - y - 1);

                            // Vertical track: walk up (topRow) and down (bottomRow) along the marker
                            // column, erasing markers as they are used. Because tile y is inverted,
                            // topRow (rows above) raises limitY1 and bottomRow lowers limitY2.
                            if (getTileGID(x, y + 1, 4) == const_IDPlatformVert || getTileGID(x, y - 1, 4) == const_IDPlatformVert)
                            {
                                int topRow = y;
                                while (getTileGID(x, topRow - 1, 4) == const_IDPlatformVert)
                                {
                                    topRow--;
                                    setTileGID(x, topRow, 4, 0);
                                }
                                int bottomRow = y;
                                while (getTileGID(x, bottomRow + 1, 4) == const_IDPlatformVert)
                                {
                                    bottomRow++;
                                    setTileGID(x, bottomRow, 4, 0);
                                }
                                // Example: a platform in row 10 with markers in rows 7 to 9 and 11
                                // to 12 gives topRow 7 and bottomRow 12. The limits become
                                // `positiony + 3` and `positiony - 2`, and the platform starts
                                // moving with dy -1.
                                objects[platform].limitY1 = objects[platform].positiony + Math.Abs(y - topRow);
                                objects[platform].limitY2 = objects[platform].positiony - Math.Abs(y - bottomRow);
                                objects[platform].dy = -1.0f;
                            }
                            else if (getRawTileGID(x - 1, y, 4) == const_IDPlatformHoriz || getTileGID(x + 4, y, 4) == const_IDPlatformHoriz)
                            {
                                int leftCol = x;
                                while (getRawTileGID(leftCol - 1, y, 4) == const_IDPlatformHoriz)
                                {
                                    leftCol--;
                                    setTileGID(leftCol, y, 4, 0);
                                }
                                // The walk right starts at x+4, so it only erases markers from x+5
                                // onward. Example: with x 5 and markers at 3, 4, 9 and 10, leftCol
                                // is 3 and rightCol is 10, which gives limits `positionx - 2` and
                                // `positionx + 5` and a starting dx of 1.
                                int rightCol = x + 4;
                                while (getRawTileGID(rightCol + 1, y, 4) == const_IDPlatformHoriz)
                                {
                                    rightCol++;
                                    setTileGID(rightCol, y, 4, 0);
                                }
                                objects[platform].limitX1 = objects[platform].positionx - Math.Abs(x - leftCol);
                                objects[platform].limitX2 = objects[platform].positionx + Math.Abs(x - rightCol);
                                objects[platform].dx = 1.0f;
                            }

                            setTileGID(x, y, 1, 0);
                            setTileGID(x + 1, y, 1, 0);
                            setTileGID(x + 2, y, 1, 0);
                            setTileGID(x + 3, y, 1, 0);
                        }

                        if (getRawTileGID(x, y, 1) == const_IDSpikeball)
                        {
                            // The marker is erased at once. Then the code scans upward (decreasing
                            // row) in the same column for a hinge tile on layer 1; the hinge tile
                            // itself is left in place.
                            int spikeball = newObject(const_typeSpikeball, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            int hingeRow = y;
                            // If no hinge is found, hingeRow ends at -1, and the hinge object is placed
                            // one row above the top of the map.
                            while (((getRawTileGID(x, hingeRow, 1) != const_IDHinge)) && hingeRow >= 0)
                            {
                                hingeRow--;
                            }
                            int hinge = newObject(const_typeHinge, x, mapHeight - hingeRow - 1);
                            // The spikeball's pivot is the centre of the hinge object, and it
                            // starts at 270 degrees with an animTimer of 2.5.
                            objects[spikeball].startPosX = x + objects[hinge].width * 0.5f;
                            objects[spikeball].startPosY = mapHeight - hingeRow - 1 + objects[hinge].height * 0.5f;
                            objects[spikeball].degrees = 270.0f;
                            objects[spikeball].animTimer = 2.5f;
                            // A ball object is created at the pivot.
                            int ball = newObject(const_typeBall, objects[spikeball].startPosX, objects[spikeball].startPosY);
                            // The spikeball and the ball both get the chain length in rows between
                            // the hinge and the marker. Example: a hinge in row 4 and a spikeball
                            // in row 9 give a length of 5.
                            objects[spikeball].length = y - hingeRow;
                            objects[ball].length = y - hingeRow;
                        }

                        if (getRawTileGID(x, y, 1) == const_IDArmadillo)
                        {
                            newObject(const_typeArmadillo, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDBlueFish)
                        {
                            newObject(const_typeBlueFish, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDJellyFish)
                        {
                            newObject(const_typeJellyFish, x, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDStatue)
                        {
                            // Like the disappearing tile, this marker is left in layer 1 after its
                            // object is created.
                            newObject(35, x, mapHeight - y - 1);
                        }
                        if (getRawTileGID(x, y, 1) == const_IDBeeVert)
                        {
                            newObject(const_typeBeeVert, x + 0.5f, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                            numberOfEnemies++;
                        }
                        if (getRawTileGID(x, y, 1) == const_IDTimeBonus)
                        {
                            newObject(const_typeTimeBonus, x + 0.5f, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                        }
                        else if (getRawTileGID(x, y, 1) == const_IDFireball)
                        {
                            // The fireball takes its angle, length and direction from the per-cell
                            // `layerObjectData`. `degreesStart` keeps the whole-number part of the
                            // starting angle. The marker tile is not erased.
                            int fireball = newObject(const_typeFireball, x, mapHeight - y - 1);
                            objects[fireball].degrees = layerObjectData[x, y].degrees;
                            objects[fireball].degreesStart = (int)objects[fireball].degrees;
                            objects[fireball].length = layerObjectData[x, y].length;
                            objects[fireball].dx = layerObjectData[x, y].direction;                          
                        }
                        if (getRawTileGID(x, y, 1) == const_IDSpecialStar)
                        {
                            newObject(const_typeBonusItem, x + 0.5f, mapHeight - y - 1);
                            setTileGID(x, y, 1, 0);
                        }
                    }
                }
            }

            // With delta 0 the look-ahead shift does not change, so this call only makes the
            // camera follow and clamp to the player's new position.
            scrollScreen(0);

            //moving objects out of level
            for (int i = 0; i < objects.Length; i++)
            {
                // Objects that start below the bottom edge of the map (y under minus their height)
                // are hidden. Fish are exempt from this.
                if (objects[i].visible && objects[i].typ != const_typeFish && objects[i].positiony < -objects[i].height)
                {
                    objects[i].visible = false;
                }
            }

            return true;
        }

        void playSound(int number)
        {
            // Sound numbers are 1-based and capped at 11 (slots 0 to 10). Anything out of range, or
            // any call while sound is off, is ignored.
            if (mSound && number > 0 && number < 12) soundEffect[number - 1].Play();
        }

        /// <summary>
        /// Returns the index of the closest object that can be shot, is visible, has not been hit,
        /// lies inside the current view and is ahead of the shooter in the player's facing
        /// direction. Returns -1 if there is none.
        /// </summary>
        int getNearestEnemy(float posX, float posY)
        {
            int index = -1;
            double distance = 99999;
            for (int i = 0; i < objects.Length; i++)
            {
                // The view bounds are turned from pixels into tile units by dividing by
                // `tileWidth` on both axes. An object exactly on the view edge is excluded.
                if (objects[i] != null && objects[i].canBeShot && objects[i].visible && objects[i].hit == false && objects[i].positionx > offsetX / tileWidth && objects[i].positionx < (offsetX + mCanvasWidth) / tileWidth && objects[i].positiony > offsetY / tileWidth && objects[i].positiony < (offsetY + mCanvasHeight) / tileWidth)
                {
                    double dist = Math.Sqrt(Math.Pow(posX - objects[i].positionx, 2) + Math.Pow(posY - objects[i].positiony, 2));
                    if (dist < distance)
                    {
                        // When `flipX` is true, only objects to the left of `posX` qualify; when
                        // it is false, only objects to the right qualify. An object at exactly
                        // `posX` never qualifies.
                        if ((posX > objects[i].positionx && imagePlayer.flipX) || (posX < objects[i].positionx && imagePlayer.flipX == false))
                        {
                            index = i;
                            distance = dist;
                        }
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Fires one stone from the first free slot of the ten shot slots. With no stones left, or
        /// with all slots busy, nothing happens and no stone is used.
        /// </summary>
        void newShot(float shotPositionX, float shotPositionY, bool leftDir, float dx)
        {
            if (numberStones <= 0) return;
            for (int i = 0; i < 10; i++)
            {
                if (!shot[i].visible)
                {
                    // Player mode 0 puts the shot on layer 2; any other mode puts it on layer 1.
                    if (imagePlayer.mode == 0)
                    {
                        shot[i].layer = 2;
                    }
                    else
                    {
                        shot[i].layer = 1;
                    }
                    numberStones--;
                    // Using the last stone also removes the special shot. A particle of type 6 is
                    // thrown from the player's body with dx in [-1, 0) and dy in [5.5, 8.5).
                    if (numberStones <= 0)
                    {
                        numberStones = 0;
                        imagePlayer.hasSpecialShot = false;
                        newParticle(imagePlayer.positionx + imagePlayer.width * 0.5f, imagePlayer.positiony + imagePlayer.height * 0.8f, (float)(-1 + generator.NextDouble()), (float)(5.5f + (generator.NextDouble()) * 3), 6, 1);
                    }
                    playSound(10);
                    shot[i].visible = true;
                    // `velX` keeps the unsigned speed so homing shots in `moveShots` can rebuild
                    // their direction from it.
                    shot[i].velX = dx;
                    shot[i].positionx = shotPositionX;
                    // Facing right, the shot starts one scaled player width to the right of the
                    // given x.
                    if (leftDir == false) shot[i].positionx = shotPositionX + imagePlayer.width * scaleFactor;
                    shot[i].positiony = shotPositionY;
                    shot[i].hit = false;
                    shot[i].dy = 0;
                    if (leftDir == true)
                        shot[i].dx = -dx;
                    else
                        shot[i].dx = dx;
                    // A special shot homes only when `getNearestEnemy` finds a target (typ 1,
                    // target index in typ2). Because the flag was already cleared when the last
                    // stone ran out, that final stone always flies straight.
                    if (imagePlayer.hasSpecialShot)
                    {
                        shot[i].typ2 = getNearestEnemy(shot[i].positionx, shot[i].positiony);
                        if (shot[i].typ2 == -1)
                        {
                            shot[i].typ = 0;
                        }
                        else
                        {
                            shot[i].typ = 1;
                        }
                    }
                    else
                    {
                        shot[i].typ = 0;
                    }
                    return;
                }
            }
        }

        //used to create an animated item that has to move somewhere to become active
        void newAnimatedItem(int itemType, float posX, float posY, float targetX, float targetY)
        {
            // Uses the first free slot of 20; if all are busy the item is dropped. The target is
            // stored in `startPosX` and `startPosY`, and dx and dy hold the whole offset to it,
            // which `moveAnimatedItems` walks three times per second.
            for (int i = 0; i < 20; i++)
            {
                if (!animatedItems[i].visible)
                {
                    animatedItems[i].positionx = posX;
                    animatedItems[i].positiony = posY;
                    animatedItems[i].startPosX = targetX;
                    animatedItems[i].startPosY = targetY;
                    animatedItems[i].dx = (targetX - posX);
                    animatedItems[i].dy = (targetY - posY);
                    animatedItems[i].visible = true;
                    animatedItems[i].typ = itemType;
                    return;
                }
            }
        }

        /// <summary>
        /// Each step moves the item `3 * delta` of its total offset, so it arrives in about a third
        /// of a second. Example: an offset of (6, 3) at delta 0.1 moves it (1.8, 0.9).
        /// </summary>
        void moveAnimatedItems(float delta)
        {
            for (int i = 0; i < 20; i++)
            {
                if (animatedItems[i].visible)
                {
                    animatedItems[i].positionx += animatedItems[i].dx * delta * 3.0f;
                    animatedItems[i].positiony += animatedItems[i].dy * delta * 3.0f;
                    // Arrival is judged on the y axis only: the item is hidden once it passes
                    // `startPosY` in the direction of dy.
                    if ((animatedItems[i].dy > 0 && animatedItems[i].positiony > animatedItems[i].startPosY) || (animatedItems[i].dy < 0 && animatedItems[i].positiony < animatedItems[i].startPosY))
                    {
                        animatedItems[i].visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves all visible shots. A shot that has hit something falls, a homing shot steers
        /// diagonally toward its target, and any other shot flies straight and spins. Every shot is
        /// then tested against layer-1 tiles and removed once it is off screen.
        /// </summary>
        void moveShots(float delta)
        {
            float lowY, highY, probeX, lowRow, highRow;
            for (int i = 0; i < 10; i++)
            {
                if (shot[i].visible)
                {
                    // A shot that has hit something keeps only its vertical speed, which changes
                    // by 0.3 of `player_acc` per second.
                    if (shot[i].hit)
                    {
                        shot[i].dy += player_acc * delta * 0.3f;
                        shot[i].positionx = shot[i].positionx;
                        shot[i].positiony = shot[i].positiony + shot[i].dy * delta;
                    }
                    else
                    {
                        // Homing aims half a unit above the target's `positiony` and sets each
                        // axis to plus or minus `velX`, so the shot always travels at 45 degrees,
                        // or level when the heights match exactly.
                        if (shot[i].typ == 1 && shot[i].typ2 >= 0)
                        {
                            float targetX = objects[shot[i].typ2].positionx;
                            float targetY = objects[shot[i].typ2].positiony + 0.5f;
                            float positionX = shot[i].positionx;
                            float positionY = shot[i].positiony;
                            float previousDy = shot[i].dy;

                            if (targetX >= positionX)
                            {
                                if (targetY >= positionY)
                                {
                                    shot[i].dx = shot[i].velX;
                                    shot[i].dy = shot[i].velX;
                                }
                                else
                                {
                                    shot[i].dx = shot[i].velX;
                                    shot[i].dy = -shot[i].velX;
                                }
                            }
                            else
                            {
                                if (targetY >= positionY)
                                {
                                    shot[i].dx = -shot[i].velX;
                                    shot[i].dy = shot[i].velX;
                                }
                                else
                                {
                                    shot[i].dx = -shot[i].velX;
                                    shot[i].dy = -shot[i].velX;
                                }
                            }
                            if (targetY == positionY)
                            {
                                shot[i].dy = 0;
                            }
                            // If the vertical direction reverses compared with the last frame, the
                            // shot has crossed the target's height. It is snapped onto that height
                            // with dy 0, so on the next frame the heights are equal and it flies
                            // level instead of zig-zagging.
                            if ((previousDy < 0 && shot[i].dy > 0) || (previousDy > 0 && shot[i].dy < 0))
                            {
                                shot[i].dy = 0;
                                shot[i].positiony = targetY;
                            }

                            // If the target has been hit, the nearest enemy is looked up again. A
                            // result of -1 ends homing, and the shot keeps its last dx and dy.
                            if (objects[shot[i].typ2].hit)
                            {
                                shot[i].typ2 = getNearestEnemy(shot[i].positionx, shot[i].positiony);
                            }
                        }

                        shot[i].positionx = shot[i].positionx + delta * shot[i].dx;
                        shot[i].positiony = shot[i].positiony + delta * shot[i].dy;
                        if (shot[i].dx > 0)
                        {
                            // The spin runs at 200 degrees per second, clockwise or
                            // counter-clockwise by horizontal direction.
                            shot[i].degrees += delta * 200.0f;
                        }
                        else
                        {
                            shot[i].degrees -= delta * 200.0f;
                        }
                    }

                    // Two probe points 0.2 above and below the shot's y are checked on layer 1.
                    lowY = shot[i].positiony - 0.2f;
                    highY = shot[i].positiony + 0.2f;

                    if (shot[i].dx > 0)
                    {
                        probeX = shot[i].positionx;
                    }
                    else
                    {
                        probeX = shot[i].positionx;
                    }
                    // World y becomes a fractional tile row, so `getTileGID` applies slope and
                    // half-tile shapes. Outside the map's width `getTileGID` returns 1, so a shot
                    // leaving the map sideways counts as a hit.
                    lowRow = mapHeight - lowY;
                    highRow = mapHeight - highY;
                    if (getTileGID(probeX, lowRow, 1) != 0 || getTileGID(probeX, highRow, 1) != 0)
                    {
                        if (shot[i].hit == false)
                        {
                            shot[i].hit = true;
                            shot[i].dx = 0;
                            shot[i].dy = 0;
                        }
                    }

                    //destroy the shot
                    if ((shot[i].positionx * tileWidth - offsetX > mCanvasWidth * 1.1f || shot[i].positionx * tileWidth - offsetX < -0.1 * mCanvasWidth || shot[i].positiony < -shot[i].height))
                    {
                        // A shot is removed when it is more than 10% of the canvas width past
                        // either side of the view, or below the bottom of the map.
                        shot[i].visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Coordinates are truncated to whole tiles, and layers are 1-based (1 to 4 map to indices
        /// 0 to 3). Writes outside the map or to other layers are ignored; the bounds are checked
        /// before truncation, so -0.5 is rejected.
        /// </summary>
        void setTileGID(float tileX, float tileY, int layer, int newID)
        {
            if (!(tileX >= 0 && tileX < mapWidth && tileY >= 0 && tileY < mapHeight && layer >= 1 && layer <= 4)) return;
            gameField[(int)tileX, (int)tileY, layer - 1] = newID;
        }

        /// <summary>
        /// Returns the tile ID at a fractional map position. On layer 1 it may return 0 when the
        /// position falls in the empty part of a shaped tile. For solid hits it stores the surface
        /// offset inside the tile in `tileDiffX` and `tileDiffY` for the caller.
        /// </summary>
        int getTileGID(float tileX, float tileY, int layer)
        {
            if (tileX >= 0 && tileX < mapWidth && tileY >= 0 && tileY < mapHeight && layer >= 1 && layer <= 4)
            {
                // The offsets are cleared on every in-range call, so a caller must read them right
                // after the query that set them.
                tileDiffX = 0.0f;
                tileDiffY = 0.0f;
                int tileID = gameField[(int)tileX, (int)tileY, layer - 1];
                if (layer == 1)
                {
                    //compute scanline collision for slopes and gaps
                    if (tileID >= 24 && tileID <= 26)
                    {
                        // Tiles 24 to 26 are solid only in the upper half of the row, since the
                        // row fraction grows downward; their top offset is 0.5. The bridge tile
                        // below uses the same half-height test but leaves `tileDiffY` at 0.
                        if (tileY - (int)tileY > 0.5f)
                        {
                            tileID = 0;
                        }
                        else
                        {
                            tileDiffY = 0.5f;
                        }
                    }
                    else if (tileID == const_IDBridge + 0)
                    {
                        if (tileY - (int)tileY > 0.5f)
                        {
                            tileID = 0;
                        }
                    }
                    // The left wall is solid for x fractions up to 0.85 and reports an x offset of
                    // 0.15. The right wall below is solid up to 0.75 with an offset of 0.25.
                    if (tileID == const_IDLeftWall)
                    {
                        if (tileX - (int)tileX > 0.85f)
                        {
                            tileID = 0;
                        }
                        else
                        {
                            tileDiffX = 0.15f;
                        }
                    }
                    if (tileID == const_IDRightWall)
                    {
                        if (tileX - (int)tileX > 0.75f)
                        {
                            tileID = 0;
                        }
                        else
                        {
                            tileDiffX = 0.25f;
                        }
                    }
                    // Four tiles form a shallow slope that drops a quarter tile per tile from left
                    // to right. Slope1 runs 0.99 to 0.74, +1 runs 0.75 to 0.5, +2 runs 0.5 to 0.25
                    // and +3 runs 0.25 to 0, measured as the row fraction where the solid part
                    // begins.
                    if (tileID >= const_IDSlope1 && tileID <= const_IDSlope1 + 3)
                    {
                        float slopeHeight;
                        slopeHeight = 0.99f - (tileX - (int)tileX) * 1.0f / 4.0f;
                        if (tileID == const_IDSlope1 + 1) slopeHeight = 0.75f - (tileX - (int)tileX) * 1.0f / 4.0f;
                        else if (tileID == const_IDSlope1 + 2) slopeHeight = 0.5f - (tileX - (int)tileX) * 1.0f / 4.0f;
                        else if (tileID == const_IDSlope1 + 3) slopeHeight = 0.25f - (tileX - (int)tileX) * 1.0f / 4.0f;
                        // Example: Slope1 at x fraction 0.5 gives a height of 0.865. A point at
                        // row fraction 0.9 is solid with `tileDiffY` 0.865; at 0.8 it reads as
                        // empty.
                        if (tileY - (int)tileY < slopeHeight)
                        {
                            tileID = 0;
                        }
                        else
                        {
                            tileDiffY = slopeHeight;
                        }
                    }

                    else if (tileID >= const_IDSlope1 + 4 && tileID <= const_IDSlope1 + 7)

                    {
                        // This is the mirrored set, rising a quarter tile per tile. +4 starts at
                        // 0, +5 at 0.25, +6 at 0.5 and +7, the default, at 0.74, each gaining
                        // `xFraction / 4`.
                        float slopeHeight;
                        slopeHeight = 0.74f + (tileX - (int)tileX) * 1.0f / 4.0f;
                        if (tileID == const_IDSlope1 + 6) slopeHeight = 0.50f + (tileX - (int)tileX) * 1.0f / 4.0f;
                        else if (tileID == const_IDSlope1 + 5) slopeHeight = 0.25f + (tileX - (int)tileX) * 1.0f / 4.0f;
                        else if (tileID == const_IDSlope1 + 4) slopeHeight = 0.00f + (tileX - (int)tileX) * 1.0f / 4.0f;

                        if (tileY - (int)tileY < slopeHeight)
                        {
                            tileID = 0;
                        }
                        else
                        {
                            tileDiffY = slopeHeight;
                        }
                    }
                    else if (tileID == const_IDSlope2)
                    {
                        // A steep slope whose surface moves one whole tile across the tile's
                        // width: the height is 0.99 at the left edge and near 0 at the right.
                        float slopeHeight = 0.99f - (tileX - (int)tileX);
                        if (tileY - (int)tileY < slopeHeight)
                        {
                            tileID = 0;
                        }
                        else
                        {
                            tileDiffY = slopeHeight;
                        }
                    }
                    else if (tileID == const_IDSlope2 + 1)
                    {
                        // The opposite steep slope starts at -0.01. The stored offset is clamped
                        // to 0 so a hit near the left edge never reports a negative height.
                        float slopeHeight = -0.01f + (tileX - (int)tileX);
                        if (tileY - (int)tileY < slopeHeight)
                        {
                            tileID = 0;
                        }
                        else
                        {
                            if (slopeHeight < 0)
                            {
                                slopeHeight = 0;
                            }
                            tileDiffY = slopeHeight;
                        }
                    }
                }

                return tileID;
            }
            else
            {
                // Outside the map's width every layer reads as 1, which blocks sideways movement.
                // Outside its height, or for a layer outside 1 to 4, the result is 0. On these
                // paths `tileDiffX` and `tileDiffY` are left untouched.
                if (tileX < 0 || tileX >= mapWidth)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }

            }
        }

        /// <summary>
        /// Same bounds rules as `getTileGID`, but it returns the stored ID without slope or wall
        /// shaping and without touching `tileDiffX` or `tileDiffY`.
        /// </summary>
        int getRawTileGID(float tileX, float tileY, int layer)
        {
            if (tileX >= 0 && tileX < mapWidth && tileY >= 0 && tileY < mapHeight && layer >= 1 && layer <= 4)
            {
                return gameField[(int)tileX, (int)tileY, layer - 1];
            }
            else
            {
                if (tileX < 0 || tileX >= mapWidth)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Fills the first free cloud slot; with all slots in use nothing is added. The size is
        /// randomised between 0.5x and 1.5x of the sprite width.
        /// </summary>
        void newParticleClouds(float particlePositionX, float particlePositionY, float dx, float dy, int typ1, int typ2)
        {
            // Each cloud starts within ±0.05 of the given point, at a random whole-degree rotation
            // and with one second to live; its height equals its width.
            for (int i = 0; i < particleClouds.Length; i++)
            {
                if (!particleClouds[i].visible)
                {
                    particleClouds[i].visible = true;
                    particleClouds[i].positionx = particlePositionX + (float)(generator.NextDouble() - 0.5) * 0.1f;
                    particleClouds[i].positiony = particlePositionY + (float)(generator.NextDouble() - 0.5) * 0.1f;
                    particleClouds[i].animTimer = 1.0f;
                    particleClouds[i].degrees = generator.Next(360);
                    particleClouds[i].width = (mSpriteParticleCloud.Width) * scaleFactor * (float)(generator.NextDouble() + 0.5);
                    particleClouds[i].height = particleClouds[i].width;
                    particleClouds[i].dy = dy;
                    particleClouds[i].dx = dx;
                    return;
                }
            }
        }

        /// <summary>
        /// Clouds are only aged here: their stored dx and dy are not applied. Each cloud is hidden
        /// once its one-second timer drops below zero.
        /// </summary>
        void moveParticleClouds(float delta)
        {
            for (int i = 0; i < particleClouds.Length; i++)
            {
                if (particleClouds[i].visible)
                {

                    particleClouds[i].animTimer -= delta;
                    if (particleClouds[i].animTimer < 0) particleClouds[i].visible = false;

                }
            }
        }

        /// <summary>
        /// Uses the first free particle slot; if all are busy the particle is dropped. `velX`
        /// scales the spin in `moveParticles`, and types 5 and 6 turn at a tenth of the normal
        /// rate.
        /// </summary>
        void newParticle(float particlePositionX, float particlePositionY, float dx, float dy, int typ1, int typ2)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (!particles[i].visible)
                {
                    particles[i].velX = 1.0f;
                    particles[i].typ = typ1;
                    particles[i].typ2 = typ2;
                    if (typ1 == 5 || typ1 == 6) particles[i].velX = 0.1f;
                    particles[i].visible = true;
                    particles[i].positionx = particlePositionX;
                    particles[i].positiony = particlePositionY;
                    particles[i].hit = false;
                    particles[i].dy = dy;
                    particles[i].dx = dx;
                    return;
                }
            }
        }

        void moveParticles(float delta)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i].visible)
                {
                    // Type 9 rises at 2 units per second and reverses its sideways drift every 0.2
                    // seconds. It is hidden as soon as the layer-2 tile at its position is no
                    // longer water.
                    if (particles[i].typ == 9)
                    {
                        particles[i].positiony = particles[i].positiony + 2.0f * delta;
                        particles[i].positionx = particles[i].positionx + particles[i].dx * delta;
                        particles[i].bubbleTimer -= delta;
                        if (particles[i].bubbleTimer < 0)
                        {
                            particles[i].bubbleTimer = 0.2f;
                            particles[i].dx = -particles[i].dx;
                        }
                        if (getTileGID(particles[i].positionx, mapHeight - particles[i].positiony, 2) != const_IDWater)
                        {
                            particles[i].visible = false;
                        }
                    }
                    else if (particles[i].typ == 10)
                    {
                        // Type 10 is compared with the canvas size and wraps around the screen:
                        // leaving the bottom puts it back at the top, and leaving either side
                        // brings it in from the opposite side. It is never hidden here.
                        particles[i].positionx = particles[i].positionx + particles[i].dx * delta;
                        particles[i].positiony = particles[i].positiony + particles[i].dy * delta;
                        if (particles[i].positiony < -particles[i].height) particles[i].positiony = mCanvasHeight + particles[i].height;
                        if (particles[i].positionx < -particles[i].width)
                        {
                            particles[i].positionx = mCanvasWidth + particles[i].width;
                        }
                        else if (particles[i].positionx > mCanvasWidth)
                        {
                            particles[i].positionx = -particles[i].width;
                        }
                    }
                    else
                    {
                        // Any other type changes its vertical speed by 0.3 of `player_acc` per
                        // second, spins at 100 degrees per second times `velX`, and is hidden
                        // below the bottom of the map.
                        particles[i].dy += player_acc * delta * 0.3f;
                        particles[i].positionx = particles[i].positionx + particles[i].dx * delta;
                        particles[i].positiony = particles[i].positiony + particles[i].dy * delta;
                        if (particles[i].dx > 0)
                        {
                            particles[i].degrees += delta * 100.0f * particles[i].velX;
                        }
                        else
                        {
                            particles[i].degrees -= delta * 100.0f * particles[i].velX;
                        }
                        if (particles[i].positiony < -particles[i].height) particles[i].visible = false;
                    }

                }
            }
        }

        /// <summary>
        /// Ignored while the player is hit. Otherwise it gives an upward speed of 7.48, detaches
        /// the player from any platform and slope, clears the active tile, and locks further jumps
        /// until the lock is released.
        /// </summary>
        void jump()
        {
            if (imagePlayer.hit) return;
            activeTileX = -1;
            activeTileY = -1;
            imagePlayer.dy = 7.48f;
            imagePlayer.standingOnPlatform = -1;
            imagePlayer.lockJump = true;
            imagePlayer.isOnSlope = false;
            if (imagePlayer.mode == 0) playSound(6);

            // A wall jump reverses the horizontal speed unevenly: moving right gives -1.5, moving
            // left gives 1.0, and standing still keeps 0.
            if(wallJumpPossible)
            {
                if (imagePlayer.dx > 0)
                {
                    imagePlayer.dx = -1.5f;
                }
                else if (imagePlayer.dx < 0)
                {
                    imagePlayer.dx = 1.0f;
                }
            }
            // These status checks run after the wall jump, so they override its dx. Status 4 also
            // replaces the jump height with 12.48.
            if (imagePlayer.status == 2)
            {
                imagePlayer.dx = -1.5f;
            }
            if (imagePlayer.status == 3)
            {
                imagePlayer.dx = 1.75f;
            }

            if (imagePlayer.status == 4)
            {
                imagePlayer.dx = 0.5f;
                imagePlayer.dy = 12.48f;
            }
        }

        /// <summary>
        /// Sets the upward speed to 4.63, a smaller bounce than the 7.48 of a normal jump, and
        /// replaces any current vertical speed.
        /// </summary>
        void bumpOffEnemy()
        {
            imagePlayer.dy = 4.63f;
        }

        /// <summary>
        /// Works out the camera in pixels. Horizontally it adds `offsetXOrig`, which follows the
        /// player, to `offsetXShift`, a look-ahead that slides at 450 pixels per second (times
        /// `scaleFactor`). Vertically it keeps the player between 40% and 60% of the canvas height.
        /// </summary>
        void scrollScreen(float delta)
        {
            int playerPosition = (int)(imagePlayer.positionx * tileWidth - offsetX);
            if (playerPosition < mCanvasWidth * 0.5f && imagePlayer.flipX == true)
            {
                offsetXShift -= delta * 450.0f * scaleFactor;
            }
            else if (playerPosition > mCanvasWidth * 0.5f && imagePlayer.flipX == false)
            {
                offsetXShift += delta * 450.0f * scaleFactor;
            }
            // The shift is only ever between -20% of the canvas width and 0. Facing left past the
            // centre pulls the view left; facing right past the centre slides it back to 0.
            if (offsetXShift > 0) offsetXShift = 0;
            if (offsetXShift < mCanvasWidth * -0.2f) offsetXShift = mCanvasWidth * -0.2f;

            // Past the centre, the follow offset keeps the player centred until the view reaches
            // the map's right edge. Example: on an 800-pixel canvas with `offsetXOrig` 0, a player
            // at pixel 500 moves it to 100. Going left, the player is kept at least five tiles
            // from the view's left edge.
            if (imagePlayer.positionx * tileWidth > offsetXOrig + mCanvasWidth / 2)
            {
                if (offsetXOrig + mCanvasWidth < mapWidth * tileWidth) offsetXOrig = imagePlayer.positionx * tileWidth - mCanvasWidth / 2;
                if (offsetXOrig + mCanvasWidth >= mapWidth * tileWidth) offsetXOrig = mapWidth * tileWidth - mCanvasWidth;
            }
            else
            {
                if (imagePlayer.positionx * tileWidth < offsetXOrig + tileWidth * 5)
                {
                    offsetXOrig = imagePlayer.positionx * tileWidth - tileWidth * 5;
                }
            }

            // Moving up, the view follows only while there is half a tile of map left above it.
            // Moving down, `offsetY` is kept at or above 0, the bottom of the map.
            if (imagePlayer.positiony * tileWidth > offsetY + mCanvasHeight * 0.6f)
            {
                if (offsetY + mCanvasHeight + 0.5f * tileWidth < mapHeight * tileWidth) offsetY = imagePlayer.positiony * tileWidth - mCanvasHeight * 0.6f;
            }
            else
            {
                if (imagePlayer.positiony * tileWidth < offsetY + mCanvasHeight * 0.4f)
                {
                    offsetY = imagePlayer.positiony * tileWidth - mCanvasHeight * 0.4f;
                    if (offsetY < 0) offsetY = 0;
                }
            }

            // The final offset is clamped so the view stays at or right of 0 and does not run past
            // the map's right edge.
            offsetX = offsetXOrig + offsetXShift;
            if (offsetX < 0) offsetX = 0;

            if (offsetX + mCanvasWidth >= mapWidth * tileWidth) offsetX = mapWidth * tileWidth - mCanvasWidth;

        }



        /// <summary>
        /// Builds the player's hit box in pixels (world units times `tileWidth`), narrower than the
        /// sprite and shifted by facing direction.
        /// </summary>
        Rectangle getPlayerRect()
        {
            Rectangle playerRect;

            // In mode 0 the box is 0.6 of `playerWidth` wide at full height. It starts 0.4 of the
            // width in when facing right and 0.2 in when `flipX` is set.
            if (imagePlayer.mode == 0)
            {
                playerRect = new Rectangle((int)((imagePlayer.positionx + playerWidth * 0.4f) * tileWidth), (int)(imagePlayer.positiony * tileWidth), (int)(playerWidth * tileWidth * 0.6f), (int)(imagePlayer.height * tileWidth));
                if (imagePlayer.flipX)
                {
                    playerRect = new Rectangle((int)((imagePlayer.positionx + playerWidth * 0.2f) * tileWidth), (int)(imagePlayer.positiony * tileWidth), (int)(playerWidth * tileWidth * 0.6f), (int)(imagePlayer.height * tileWidth));
                }
            }
            else
            {
                // In other modes the box is 0.95 of `playerWidth` wide. It starts 0.3 of the
                // height from `positiony` and is 0.55 of the height tall, with the same
                // facing-dependent x start of 0.1 or 0.2.
                playerRect = new Rectangle((int)((imagePlayer.positionx + playerWidth * 0.1f) * tileWidth), (int)((imagePlayer.positiony + imagePlayer.height * 0.3f) * tileWidth), (int)(playerWidth * tileWidth * 0.95f), (int)(imagePlayer.height * tileWidth * 0.55f));
                if (imagePlayer.flipX)
                {
                    playerRect = new Rectangle((int)((imagePlayer.positionx + playerWidth * 0.2f) * tileWidth), (int)((imagePlayer.positiony + imagePlayer.height * 0.3f) * tileWidth), (int)(playerWidth * tileWidth * 0.95f), (int)(imagePlayer.height * tileWidth * 0.55f));
                }
            }

            return playerRect;
        }

    }
}
