/*
 * Builds pixel hitboxes for level objects and settles each frame's contacts between the player,
 * the player's shots and those objects. collisionDetection walks the objects array once per call.
 * For each live object it first tests the ten shot slots, then tests the player against a
 * rectangle, a circle collider or a chain of fireball segments, and dispatches by object type to
 * pickups, checkpoints, timed platforms, stomps or damage. Stomp kills only set a flag, so
 * bumpOffEnemy runs once after the loop. Damage strips protection in a fixed order before
 * playerDieAnimation, and loseLife resets the inventory and picks the next gamestate.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Croc_s_World_Run
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    /// 
    
    public partial class Game1 : Game
    {
        /// <summary>
        /// Converts the object's tile-unit position and size into a pixel Rectangle by multiplying
        /// by tileWidth, then shrinks it per type. The default is built first and any matching type
        /// branch below replaces it, so a later match overrides an earlier one. objects[index] must
        /// be non-null.
        /// </summary>
        Rectangle getObjectRect(int index)
        {
            // By default the hitbox trims 5 % off each side horizontally. For example, width 1 and
            // tileWidth 64 gives an x offset of 3.2 px and a width of (int)57.6, which is 57.
            Rectangle hitbox = new Rectangle((int)((objects[index].positionx + objects[index].width * 0.05f) * tileWidth), (int)((objects[index].positiony) * tileWidth), (int)(objects[index].width * 0.9f * tileWidth), (int)(objects[index].height * tileWidth));

            // Keeps the right 70 % of the width and the top 90 % of the height. For example, width
            // 1 at tileWidth 64 starts 19.2 px in and is (int)44.8, which is 44 px wide.
            if (objects[index].typ == const_typeBee)
            {
                //Wasp
                hitbox = new Rectangle((int)((objects[index].positionx + objects[index].width * 0.3f) * tileWidth), (int)((objects[index].positiony) * tileWidth), (int)(objects[index].width * tileWidth * 0.7f), (int)(objects[index].height * tileWidth * 0.9f));

                // When flipped, the box starts at the object's left edge instead, so the trimmed
                // 30 % moves from the left side to the right side.
                if (objects[index].flipX)
                {
                    hitbox = new Rectangle((int)((objects[index].positionx) * tileWidth), (int)((objects[index].positiony) * tileWidth), (int)(objects[index].width * tileWidth * 0.7f), (int)(objects[index].height * tileWidth * 0.9f));
                }
            }

            // Unlike the default, this box is 2 % wider than the object rather than narrower, and
            // 90 % as tall.
            if (objects[index].typ == const_typePlatform)
            {
                //Platform
                hitbox = new Rectangle((int)((objects[index].positionx) * tileWidth), (int)((objects[index].positiony) * tileWidth + objects[index].height * 0.25f), (int)(objects[index].width * tileWidth * 1.02f), (int)(objects[index].height * tileWidth * 0.9f));
            }

            // Here positionx and positiony act as the centre: the box starts 0.35 widths left and
            // 0.4 heights off that point and is 70 % wide and 60 % tall. With width 1 and
            // tileWidth 64 the left edge is 22.4 px left of the centre.
            if (objects[index].typ == const_typeSpikeball)
            {
                //Coconut
                hitbox = new Rectangle((int)((objects[index].positionx) * tileWidth - objects[index].width * tileWidth * 0.35f), (int)((objects[index].positiony) * tileWidth - objects[index].height * tileWidth * 0.4f), (int)(objects[index].width * tileWidth * 0.7f), (int)(objects[index].height * tileWidth * 0.6f));
            }

            // Keeps the middle 60 % of the width; the 0.0f offset and 1.0f factor leave the
            // vertical extent unchanged.
            if (objects[index].typ == const_typeFire)
            {
                //firefly
                hitbox = new Rectangle((int)((objects[index].positionx + objects[index].width * 0.2f) * tileWidth), (int)((objects[index].positiony + objects[index].height * 0.0f) * tileWidth), (int)(objects[index].width * tileWidth * 0.6f), (int)(objects[index].height * tileWidth * 1.0f));
            }

            // This box ignores the object's width and height and is always a thin strip 0.95 tile
            // wide and 0.25 tile tall, offset 0.9 tile in y. Because 0.025 is a double, the x sum
            // is computed in double before the cast.
            if (objects[index].typ == 19)
            {
                //Platform that disappears
                hitbox = new Rectangle((int)((objects[index].positionx + 0.025) * tileWidth), (int)((objects[index].positiony + 0.9f) * tileWidth), (int)(tileWidth * 0.95f), (int)(0.25f * tileWidth));
            }

            // Keeps the middle 60 % of the width at full height.
            if (objects[index].typ == 27)
            {
                //Snail
                hitbox = new Rectangle((int)((objects[index].positionx + objects[index].width * 0.2f) * tileWidth), (int)((objects[index].positiony) * tileWidth), (int)(objects[index].width * tileWidth * 0.6f), (int)(objects[index].height * tileWidth));
            }

            // Insets 10 % on every side. For a 1×1 object at tileWidth 64 that is a 6.4 px inset
            // and a (int)51.2, or 51 px, square.
            if (objects[index].typ == const_typeBlueFish)
            {
                //Turtle
                hitbox = new Rectangle((int)((objects[index].positionx + objects[index].width * 0.1f) * tileWidth), (int)((objects[index].positiony + objects[index].height * 0.1f) * tileWidth), (int)(objects[index].width * tileWidth * 0.8f), (int)(objects[index].height * tileWidth * 0.8f));
            }

            return hitbox;
        }

        /// <summary>
        /// Circle-versus-rectangle overlap test used for objects flagged isCircle. It folds the
        /// circle centre into one quadrant of the rectangle, rejects when it is too far on either
        /// axis, accepts when it lies within the rectangle's width or height band, and otherwise
        /// checks the distance to the nearest corner.
        /// </summary>
        bool CircleIntersectsRect(float circleX, float circleY, float circleRadius, Rectangle rect)
        {
            // Circle inputs are in tile units and are scaled to pixels to match rect. For example,
            // a radius of 0.5 with tileWidth 64 becomes 32 px.
            circleX = circleX * tileWidth;
            circleY = circleY * tileWidth;
            circleRadius = circleRadius * tileWidth;

            if (circleY < 0 && circleY > mapHeight && (circleX + circleRadius) > rect.X && (circleX + circleRadius) < rect.X + rect.Width)
            {
                return true;
            }

            // Get the absolute position the distance between 
            // the circle center and the rect
            float distX = Math.Abs(circleX - rect.Center.X);
            float distY = Math.Abs(circleY - rect.Center.Y);


            // rect.Width / 2 is integer division. For example, a 64 px wide rect and a 32 px
            // radius reject any centre whose distX is more than 64.
            if (distX > rect.Width / 2 + circleRadius)
            {
                return false;
            }
            if (distY > rect.Height / 2 + circleRadius)
            {
                return false;
            }

            // By this point distY is within reach, so a centre over the rectangle's horizontal
            // span must overlap; the same reasoning applies to the next check for y.
            if (distX <= (rect.Width / 2))
            {
                return true;
            }
            if (distY <= (rect.Height / 2))
            {
                return true;
            }

            // Only the corner region is left, so compare the squared distance from the nearest
            // corner with radius squared. For example, half extents 32, distX 40, distY 40 and
            // radius 12 give 8²+8² = 128 ≤ 144, so the circle touches.
            if ((distX - rect.Width / 2) * (distX - rect.Width / 2) + (distY - rect.Height / 2) * (distY - rect.Height / 2) <= circleRadius * circleRadius)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears endbossActive, then scans every tile in layer 1 and destroys each one whose raw
        /// GID is const_IDDoor2. The scan costs mapWidth × mapHeight lookups and is called once,
        /// when an end boss's energy reaches 0.
        /// </summary>
        void destroyDoors()
        {
            endbossActive = false;
            for (int x = 0; x < mapWidth; x++)
            {
                for (int y = 0; y < mapHeight; y++)
                {
                    if (getRawTileGID(x, y, 1) == const_IDDoor2)
                    {
                        destroyStoneBlock(x, y, 1);
                    }
                }
            }

        }

        /// <summary>
        /// delta is the frame time in seconds and is used only by the disappearing-platform branch.
        /// playerRect is taken once at the start, so player movement for the frame must already be
        /// applied; objects are handled in array order.
        /// </summary>
        void collisionDetection(float delta)
        {
            Rectangle playerRect = getPlayerRect();


            // Stomps are collected here so that landing on several enemies in one frame still
            // bounces the player only once, after the loop.
            bool stompBounce = false;

            for (int i = 0; i < objects.Length; i++)
            {
                // Objects already marked hit no longer react to shots or to the player, even while
                // they stay visible.
                if (objects[i] == null || objects[i].visible == false || objects[i].hit == true)
                {
                    continue;
                }
                else
                {
                    bool endBossCollision = false;

                    // Builds a chain of 0.6-tile squares, starting 0.2 tile into the object's cell
                    // and stepping 0.65 tile along the object's degrees, with sin driving x and
                    // cos driving y. For example, degrees 90 at tileWidth 64 moves each segment
                    // 41.6 px in x and about 0 in y.
                    if (objects[i].typ == const_typeFireball)
                    {
                        double px = objects[i].positionx * tileWidth + tileWidth * 0.2f;
                        double py = objects[i].positiony * tileWidth + tileWidth * 0.2f;
                        for (int segment = 0; segment < objects[i].length; segment++)
                        {
                            Rectangle endBossRect = new Rectangle((int)px, (int)py, (int)(tileWidth * 0.6f), (int)(tileWidth * 0.6f));
                            if (playerRect.Intersects(endBossRect))
                            {
                                endBossCollision = true;
                                // Setting segment to length ends the scan at the first touching
                                // segment.
                                segment = (int)objects[i].length;
                            }
                            px += Math.Sin(DegreesToRadians(objects[i].degrees)) * tileWidth * 0.65f;
                            py += Math.Cos(DegreesToRadians(objects[i].degrees)) * tileWidth * 0.65f;
                        }
                    }

                    // Computed once per object and shared by the shot test and the player test
                    // below.
                    Rectangle objectRect = getObjectRect(i);

                    // Exactly ten shot slots are scanned, so the shot array must hold at least ten
                    // entries.
                    for (int shotIndex = 0; shotIndex < 10; shotIndex++)
                    {
                        if (shot[shotIndex].visible == true && shot[shotIndex].hit == false)
                        {
                            if (objects[i].canBeShot)
                            {
                                Rectangle shotRect = new Rectangle((int)(shot[shotIndex].positionx * tileWidth), (int)(shot[shotIndex].positiony * tileWidth), (int)(shot[shotIndex].width * tileWidth), (int)(shot[shotIndex].height * tileWidth));

                                if (objectRect.Intersects(shotRect))
                                {
                                    // End bosses absorb shots: the shot is spent but the boss
                                    // takes no damage. Boss energy is reduced only by the stomp
                                    // branch further down.
                                    if (objects[i].isEndBoss == false)
                                    {
                                        playSound(2);
                                        objects[i].hit = true;
                                        if (objects[i].killFrame != 0)
                                        {
                                            objects[i].animTimer = 3;
                                        }
                                        shot[shotIndex].hit = true;
                                        shot[shotIndex].dy = 0;
                                        score += 30;
                                        enemiesKilled++;
                                    }
                                    else
                                    {
                                        shot[shotIndex].hit = true;
                                        shot[shotIndex].dy = 0;
                                    }
                                }
                            }
                        }
                    }

                    // Three ways to touch the player. The rectangle test is skipped while status
                    // is 10. The circle test uses the object position plus its centre delta and a
                    // radius of half the width, all in tile units. The third is any fireball
                    // segment from above.
                    if (
                        //Normale Kollisions Abfrage
                        (objects[i].isCircle == false && objectRect.Intersects(playerRect) && objects[i].status != 10)
                        || 
                        //Kollision für Kreiscollider
                        (objects[i].isCircle == true && CircleIntersectsRect(objects[i].positionx + objects[i].deltaCenterPositionx, objects[i].positiony + objects[i].deltaCenterPositiony, objects[i].width*0.5f, playerRect)) 
                        || 
                        //Kollisionsabfrage für End Boss Elektroball
                        (endBossCollision == true))
                    {
                        if (objects[i].typ == const_typeJewel)
                        {
                            //Jewel
                            playSound(3);
                            objects[i].hit = true;
                            objects[i].visible = false;
                            score += 10;
                            // Converts the jewel's world position to screen space: x minus
                            // offsetX, and y flipped against mCanvasHeight plus offsetY, each
                            // centred by half the sprite size. The animation then heads for an x
                            // near the right edge derived from the lives GUI width.
                            newAnimatedItem(1, (objects[i].positionx * tileWidth) - offsetX - mSpriteObjects[0, 0].Width * scaleFactor * 0.5f, mCanvasHeight - (objects[i].positiony * tileWidth) + offsetY - mSpriteObjects[0, 0].Height * scaleFactor * 0.5f, (int)(mCanvasWidth - mSpriteGUILives.Width * scaleFactor * 2.1f), (mSpriteGUILives.Width * scaleFactor) * 0.05f);

                            jewelsCollected++;
                            bonus++;
                            // Every 100th jewel since the last reset grants one extra life and
                            // resets the bonus counter to 0.
                            if (bonus > 99)
                            {
                                playSound(11);
                                lives++;
                                bonus = 0;
                            }
                        }
                        else if (objects[i].typ == const_typeBonusItem)
                        {
                            //Star
                            playSound(3);
                            objects[i].hit = true;
                            objects[i].visible = false;
                            score += 100;
                            numberOfSpecialStars++;
                            newAnimatedItem(2, (objects[i].positionx * tileWidth) - offsetX - mSpriteObjects[0, 0].Width * scaleFactor * 0.5f, mCanvasHeight - (objects[i].positiony * tileWidth) + offsetY - mSpriteObjects[0, 0].Height * scaleFactor * 0.5f, (int)(mCanvasWidth - mSpriteGUILives.Width * scaleFactor * 3.3f), (mSpriteGUILives.Width * scaleFactor) * 0.05f);
                            
                        }
                        else if (objects[i].typ == const_typeTimeBonus)
                        {
                            //Clock
                            playSound(3);
                            objects[i].hit = true;
                            objects[i].visible = false;
                            // Adds 99 to leveltime for each clock collected.
                            leveltime += 99;
                        }
                        else if (objects[i].typ == const_typeCheckpoint || objects[i].typ == 14)
                        {
                            //Checkpoint with Crocs in it!
                            objects[i].typ = 14;
                            // Rewriting the type to 14 keeps the object in this branch on later
                            // frames. checkpointHit is refreshed on every frame the player
                            // overlaps it.
                            objects[i].numberFrames = 4;
                            checkpointHit = objects[i].checkpointID;

                        }
                        else if (objects[i].typ == 19)
                        {
                            //Platform that disappears

                            objects[i].disappearTimer += delta;

                            // Thresholds are tested from highest to lowest, so only the latest
                            // stage applies: 0.15, 0.3 and 0.45 s swap in the stage tiles, and
                            // past 0.6 s the tile is cleared and the object hidden so it stops
                            // colliding. The timer advances only while the player overlaps, and
                            // the object's y is flipped against mapHeight to address the tile
                            // grid.
                            if(objects[i].disappearTimer > 0.6f)
                            {
                                setTileGID(objects[i].positionx, mapHeight - objects[i].positiony, 1, 0);
                                imagePlayer.lockJump = true;
                                objects[i].visible = false;
                            }
                            else if(objects[i].disappearTimer > 0.45f)
                            {
                                setTileGID(objects[i].positionx, mapHeight - objects[i].positiony, 1, const_IDDisappearingTile4);
                            }
                            else if (objects[i].disappearTimer > 0.3f)
                            {
                                setTileGID(objects[i].positionx, mapHeight - objects[i].positiony, 1, const_IDDisappearingTile3);
                            }
                            else if (objects[i].disappearTimer > 0.15f)
                            {
                                setTileGID(objects[i].positionx, mapHeight - objects[i].positiony, 1, const_IDDisappearingTile2);
                            }


                            float timer = objects[i].disappearTimer;
                            // Spawns a particle whenever the timer crosses a tenth-of-a-second
                            // boundary. For example, a timer of 0.32 with delta 0.03 gives
                            // (int)3.2 = 3 against (int)2.9 = 2, so one particle is spawned.
                            if ((int)(timer * 10) != (int)((timer-delta) * 10))
                            {
                                newParticle(objects[i].positionx + (float)(generator.NextDouble()), objects[i].positiony + (float)generator.NextDouble(), 0, 0, 7, generator.Next(3) + 1);
                            }

                        }
                        else
                        {
                            // A stomp needs canBeJumpedOn and a falling player (dy < 0), though
                            // any dy counts for an end boss. The player's previous y must also be
                            // above the object's previous y plus half the rect height. For
                            // example, oldPosY 5 at tileWidth 64 with a 64 px rect gives a 352 px
                            // threshold, so oldPlayerY must exceed 5.5 tiles. Using last frame's
                            // positions stops a player who is already inside from counting as a
                            // landing.
                            if (
                                (objects[i].canBeJumpedOn == true && ((objects[i].isEndBoss == false && imagePlayer.dy < 0) || objects[i].isEndBoss == true)) 
                                && (oldPlayerY * tileWidth > (objects[i].oldPosY * tileWidth) + objectRect.Height * 0.5f))
                            {
                                // Records which object the player stands on and re-enables
                                // jumping; continue skips the pickup and damage logic for this
                                // object.
                                if (objects[i].typ == const_typePlatform || objects[i].typ == 19)
                                {
                                    //On Platform
                                    imagePlayer.standingOnPlatform = i;
                                    imagePlayer.lockJump = false;
                                    continue;
                                }
                                else if (objects[i].isEndBoss == false)
                                {
                                    playSound(2);
                                    objects[i].hit = true;
                                    score += 30;
                                    enemiesKilled++;
                                    if (objects[i].killFrame != 0)
                                    {
                                        objects[i].animTimer = 3;
                                    }
                                    stompBounce = true;
                                    continue;
                                }
                                else if(objects[i].isEndBoss == true)
                                {
                                    // Status 10 is a grace state: further stomps do nothing,
                                    // rectangle contact is ignored and damage is skipped.
                                    // disappearTimer is reused as a random 2–4 s value.
                                    if (objects[i].status != 10)
                                    {
                                        objects[i].energy--;
                                        objects[i].status = 10;
                                        objects[i].disappearTimer = 2+(float)(generator.NextDouble()*2);
                                        objects[i].dy = 0;
                                        // Energy must reach exactly 0, so a boss with energy 3
                                        // falls on the third stomp. It then scores 500 and opens
                                        // the doors.
                                        if (objects[i].energy == 0)
                                        {
                                            playSound(2);
                                            score += 500;
                                            enemiesKilled++;
                                            objects[i].hit = true;
                                            destroyDoors();
                                        }
                                    }
                                    stompBounce = true;
                                    continue;
                                }
                            }
                            // Pickups and damage happen only while gamestate is 1 and the object
                            // is not in status 10.
                            if (gamestate == 1 && objects[i].status != 10)
                            {
                                if (objects[i].isCollectableItem == true)
                                {
                                    // These three types are taken only at status 1, but continue
                                    // runs in either case, so touching them never falls through to
                                    // damage.
                                    if (objects[i].typ == 5 || objects[i].typ == 6 || objects[i].typ == 20)
                                    {
                                        //Item Collected!
                                        if (objects[i].status == 1)
                                        {
                                            playSound(7);
                                            objects[i].hit = true;
                                            objects[i].visible = false;

                                            if (objects[i].typ == 5)
                                            {
                                                //Item Helmet                                         

                                                imagePlayer.hasHelmet = true;
                                            }
                                            else if (objects[i].typ == 6)
                                            {
                                                numberStones += 20;
                                            }
                                            else if (objects[i].typ == 20)
                                            {
                                                numberStones += 20;
                                                imagePlayer.hasSpecialShot = true;
                                            }
                                        }
                                        continue;
                                    }
                                    else if (objects[i].status == 1 && objects[i].typ == 21)
                                    {
                                        objects[i].hit = true;
                                        objects[i].visible = false;
                                        imagePlayer.invincibleTimer = 10;
                                        imagePlayer.hasInvincibleShield = true;
                                    }
                                    else if (objects[i].status == 1 && objects[i].typ == 22)
                                    {
                                        objects[i].hit = true;
                                        objects[i].visible = false;
                                        imagePlayer.hasFireHelmet = true;
                                    }

                                }
                                else
                                {
                                    //Kill player for every NOT on platform and not stomping
                                    if (
                                        objects[i].killsPlayer == true 
                                        || endBossCollision == true)
                                    {
                                        // While invincibleTimer is above 0 the player takes no
                                        // damage. With the shield, shootable objects touched are
                                        // killed, given dy 5 and scored like a shot kill.
                                        if (imagePlayer.invincibleTimer > 0)
                                        {
                                            if (imagePlayer.hasInvincibleShield == true && objects[i].canBeShot == true)
                                            {
                                                objects[i].hit = true;
                                                objects[i].dy = 5;
                                                score += 30;
                                                enemiesKilled++;
                                                playSound(2);
                                            }
                                        }
                                        else for (int st = 0; st < 1; st++)
                                            {
                                                // The surrounding loop runs once so that break can
                                                // skip the rest. A fire helmet makes fire-type
                                                // objects harmless.
                                                if (imagePlayer.hasFireHelmet == true && objects[i].typ == const_typeFire)
                                                {
                                                    break;
                                                }
                                                // Protection is used up in order: special shot, then
                                                // the stone stock, then the helmet, and death only
                                                // when none is left. Each hit removes one layer,
                                                // also drops the fire helmet and gives 2 s of
                                                // invincibility; losing stones clears all of them,
                                                // not one.
                                                if (imagePlayer.hasSpecialShot == true)
                                                {
                                                    playSound(5);
                                                    imagePlayer.hasSpecialShot = false;
                                                    imagePlayer.hasFireHelmet = false;
                                                    imagePlayer.invincibleTimer = 2;
                                                    newParticle(imagePlayer.positionx + imagePlayer.width * 0.5f, imagePlayer.positiony + imagePlayer.height * 0.8f, -1 + (float)generator.NextDouble(), 5 + (float)generator.NextDouble(), 20, 1);
                                                }
                                                else if (numberStones > 0)
                                                {
                                                    playSound(5);
                                                    numberStones = 0;
                                                    imagePlayer.hasFireHelmet = false;
                                                    imagePlayer.invincibleTimer = 2;
                                                    newParticle(imagePlayer.positionx + imagePlayer.width * 0.5f, imagePlayer.positiony + imagePlayer.height * 0.8f, -1 + (float)generator.NextDouble(), 5 + (float)generator.NextDouble(), 6, 1);
                                                }
                                                else if (imagePlayer.hasHelmet == true)
                                                {
                                                    playSound(5);
                                                    imagePlayer.hasHelmet = false;
                                                    imagePlayer.hasFireHelmet = false;
                                                    imagePlayer.invincibleTimer = 2;
                                                    newParticle(imagePlayer.positionx + imagePlayer.width * 0.5f, imagePlayer.positiony + imagePlayer.height * 0.8f, -1 + (float)generator.NextDouble(), 5 + (float)generator.NextDouble(), 5, 1);
                                                }
                                                else
                                                {
                                                    playerDieAnimation();
                                                }
                                            }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            // One bounce covers every stomp made in this call.
            if (stompBounce)
            {
                bumpOffEnemy();                
            }
        }

        /// <summary>
        /// Guarded by imagePlayer.hit, so further touches after the first play the sound and bounce
        /// only once and lock jumping.
        /// </summary>
        void playerDieAnimation()
        {
            if (imagePlayer.hit == false)
            {
                playSound(5);
                bumpOffEnemy();
                imagePlayer.hit = true;
                imagePlayer.lockJump = true;
            }
        }

        /// <summary>
        /// Clears power-ups, stones, bonus and special stars. In editor mode it restores the
        /// player, rebuilds the editor objects and returns without costing a life. Otherwise a life
        /// is taken and gamestate becomes 2 once lives drop below 0, else 3; for example, lives 0
        /// becomes -1 and yields 2.
        /// </summary>
        void loseLife()
        {
            imagePlayer.mode = 0;
            imagePlayer.hasHelmet = false;
            imagePlayer.hasSpecialShot = false;
            imagePlayer.hasFireHelmet = false;
            imagePlayer.flipX = false;
            numberStones = 0;
            bonus = 0;
            numberOfSpecialStars = 0;

            //If is in editor mode!
            if (editorMode == true)
            {
                imagePlayer.mode = 0;
                imagePlayer.dx = 0;
                imagePlayer.dy = 0;
                imagePlayer.hit = false;
                editorComeFromMenu = true;
                gamestate = (int)gameStates.editor;
                editorCreateObjects();
                processGamefield();
                return;
            }

            playSound(1);
            lives--;
            // showAds runs on every life lost; the interstitial is shown only when the game ends.
            showAds();
            if (lives < 0)
            {
                gamestate = 2;
                showInterstitialAd();
            }
            else
            {
                gamestate = 3;
            }
            imagePlayer.dx = 0;
            imagePlayer.dy = 0;
        }

        // cubic easing in - accelerating from zero velocity 
        float EaseCubicInGetPercentage(float pSecondsElapsed, float pDuration)
        {
            // pDuration must be non-zero; the ratio is not clamped, so elapsed past duration gives
            // values above 1. For example, 0.5 of 1 s gives 0.125.
            return EaseCubicInGetValue(pSecondsElapsed / pDuration);
        }

        float EaseCubicInGetValue(float pPercentage)
        {
            return (pPercentage * pPercentage * pPercentage);
        }

        // cubic easing out - decelerating to zero velocity 
        float EaseCubicOutGetPercentage(float pSecondsElapsed, float pDuration)
        {
            return EaseCubicOutGetValue(pSecondsElapsed / pDuration);
        }

        float EaseCubicOutGetValue(float pPercentage)
        {
            // Computes 1 + (p − 1)³; for example, p 0.5 gives 1 − 0.125 = 0.875.
            float oneMinus = (pPercentage - 1f);
            return 1f + (oneMinus * oneMinus * oneMinus);
        }
        // cubic easing in/out - acceleration until halfway, then deceleration 
        float EaseCubicInOutGetPercentage(float pSecondsElapsed, float pDuration)
        {
            // Both halves meet at 0.5 when p is 0.5. For example, p 0.25 gives 0.5 × 0.5³ = 0.0625
            // and p 0.75 gives 0.5 + 0.5 × 0.875 = 0.9375.
            float percentage = (pSecondsElapsed / pDuration);
            if (percentage < 0.5f)
            {
                return 0.5f * (EaseCubicInGetValue(2f * percentage));
            }

            return 0.5f + 0.5f * (EaseCubicOutGetValue(2f * percentage - 1f));

        }

        double angleBetweenPoints(float x1, float y1, float x2, float y2)
        {
            float deltaX = x2 - x1;
            // Returns degrees in −180..180, measured from +x toward +y; for example, (0,0) to
            // (0,1) gives 90.
            return Math.Atan2(y2 - y1, deltaX) * 180 / Math.PI;
        }

        //End Class
    }
}
