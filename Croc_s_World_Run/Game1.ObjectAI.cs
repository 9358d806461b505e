/*
 * Advances the objects in the objects array by one frame of elapsed time delta, in three passes.
 * The first pass hides objects that have dropped below the bottom of the map. The second plays out
 * hits: the object falls with a flipped sprite or fades out, while a mole instead loses one energy
 * and recovers. Only while gamestate is 1 does the third pass move each visible, unhit object
 * according to its typ, using tile layer 1 through getTileGID and getRawTileGID, where map rows
 * count from the top so that row = mapHeight − y. Some branches spawn objects with newObject, move
 * or read imagePlayer, write tiles with setTileGID, and the end-boss branches act only while
 * endbossActive is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;


using Crocs_World_Run;



namespace Croc_s_World_Run
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Velocities are in map units per unit of delta, so every move below has the form position
        /// += velocity * delta. The passes run in a fixed order: culling, then hits, then movement.
        /// A mole whose hit ends in the second pass has hit set back to false, so the third pass
        /// already moves it in the same frame.
        /// </summary>
        void objectAI(float delta)
        {
            // object disappear if outside of the screen...
            for (int i = 0; i < objects.Length; i++)
            {
                // Objects of const_typeFish are never hidden by this check, so a fish that dips
                // below the map edge stays active; its own branch brings it back up to startPosY.
                if (objects[i].visible == true && objects[i].typ != const_typeFish)
                {
                    // y grows upward, so y below −height means the whole sprite lies under y = 0.
                    // Example: height 2 hides the object once positiony drops below −2.
                    if (objects[i].positiony < -objects[i].height)
                    {
                        objects[i].visible = false;
                    }
                }
            }


            // deal with hitted objects first...
            for (int i = 0; i < objects.Length; i++)
            {
                // Hit objects are resolved here, before any movement, and the movement pass skips
                // them for as long as hit stays true.
                if (objects[i].visible == true)
                {
                    if (objects[i].hit == true)
                    {
                        // Takes the falling-death path when killFrame is 0, when animTimer is
                        // exactly 0, or for a mole whose energy is used up; otherwise the timed
                        // animation below runs. Example: a mole with energy 0 that is hit again
                        // falls instead of flashing.
                        if (objects[i].killFrame == 0 || objects[i].animTimer == 0 || (objects[i].typ == const_typeMole && objects[i].energy <=0))
                        {
                            // simulate moving/falling objects...
                            objects[i].flipY = true;
                            // The same gravity term that most live objects below use, 0.3 ×
                            // player_acc per unit delta, accumulates in dy, so the fall speeds up
                            // frame by frame.
                            objects[i].dy += player_acc * delta * 0.3f;
                            objects[i].positiony += objects[i].dy * delta;
                            // Same limit as the first pass, so a falling corpse vanishes once it
                            // is fully below the map.
                            if (objects[i].positiony < -objects[i].height)
                            {
                                objects[i].visible = false;
                            }
                        }
                        else
                        {
                            // deal with animations...
                            objects[i].animTimer -= delta;
                            // Nothing changes while the timer is still 1.0 or more; only its last
                            // unit of time drives the visible effect.
                            if (objects[i].animTimer < 1.0f)
                            {
                                // Moles are not removed by a timed hit: they sit out the timer and
                                // then recover.
                                if (objects[i].typ == const_typeMole)
                                {
                                    // Once the timer goes negative, the mole becomes unhit, loses
                                    // one energy and stops. Example: energy 2 survives two hits (2
                                    // → 1 → 0), and a third hit then takes the falling path at the
                                    // top of this block.
                                    if (objects[i].animTimer < 0)
                                    {
                                        objects[i].hit = false;
                                        objects[i].energy--;
                                        objects[i].dx = 0;
                                    }
                                }
                                else
                                {
                                    // Other objects are removed when the timer reaches zero; until
                                    // then they fade out.
                                    if (objects[i].animTimer <= 0)
                                    {
                                        objects[i].visible = false;
                                    }
                                    else
                                    {
                                        // Opacity scales with the remaining time on a 0–255 scale.
                                        // Example: animTimer 0.5 gives 127.5, and 0.1 gives 25.5.
                                        objects[i].opacity = objects[i].animTimer/ 1.0f * 255;
                                    }
                                }
                            }
                        }

                    }

                }

            }



            // Outside gamestate 1, objects still finish their hit falls and fades above, but none
            // of them moves by its own logic.
            if (gamestate == 1)
            {
                // general object management...
                for (int i = 0; i < objects.Length; i++)
                {
                    // Only visible objects that are not currently hit are moved.
                    if (objects[i].visible == true)
                    {
                        if (objects[i].hit == false)
                        {
                            // Keeps y from the start of the frame, before the branch below changes
                            // positiony.
                            objects[i].oldPosY = objects[i].positiony;

                            // different object types have different requirements...
                            if (objects[i].typ == const_typeBee)
                            {

                                // moving platform...
                                float nextX = objects[i].positionx + objects[i].dx * delta;

                                // Two probes, at 10% and 90% of the height, so a wall is noticed
                                // whether it touches the foot or the head of the sprite.
                                float lowProbeY = objects[i].positiony + objects[i].height * 0.1f;
                                float highProbeY = objects[i].positiony + objects[i].height * 0.9f;


                                // The probe column lies 1.5 units ahead of nextX when moving right
                                // and at nextX when moving left. Example: nextX 10.2 probes column
                                // 11 to the right or column 10 to the left.
                                int probeCol;
                                if (objects[i].dx > 0) probeCol = (int)(nextX+1.5f);
                                else probeCol = (int)(nextX + 0.0f);


                                // Converts y into a map row counted from the top. Example:
                                // mapHeight 20 and a low probe at y 5.1 give row 14.
                                int lowRow = (int)(mapHeight - lowProbeY);
                                int highRow = (int)(mapHeight - highProbeY);

                                // do colision detection... 
                                if (getTileGID(probeCol, lowRow, 1) != 0 || getTileGID(probeCol, highRow, 1) != 0)
                                {
                                    // On a blocked step the object does not move this frame; it
                                    // reverses dx, and flipX follows the new direction (true when
                                    // heading left).
                                    objects[i].dx = objects[i].dx * -1;
                                    if(objects[i].dx < 0)
                                    {
                                        objects[i].flipX = true;
                                    }
                                    else
                                    {
                                        objects[i].flipX = false;
                                    }

                                }
                                else
                                {
                                    // Only a free step moves the object; y stays the same, so this
                                    // walker travels horizontally only.
                                    objects[i].positionx = nextX;
                                    objects[i].positiony = objects[i].positiony;
                                }



                            }
                            else if (objects[i].typ == const_typeFish)
                            {

                                // falling block...
                                if (objects[i].status == 0)
                                {
                                    // Status 0 applies the usual gravity, so the upward launch set
                                    // on return decays until the fish drops below startPosY.
                                    objects[i].dy += player_acc * delta * 0.3f;
                                    objects[i].positiony += objects[i].dy * delta;
                                    // Dropping below the start height switches the fish to status
                                    // 1.
                                    if (objects[i].positiony < objects[i].startPosY)
                                    {
                                        objects[i].status = 1;
                                    }
                                }
                                else if (objects[i].status == 1)
                                {
                                    // Status 1 uses the gravity term with the opposite sign and
                                    // 0.7 strength, which pushes the fish back up to startPosY.
                                    objects[i].dy -= player_acc * delta * 0.7f;
                                    objects[i].positiony += objects[i].dy * delta;
                                    if (objects[i].positiony > objects[i].startPosY)
                                    {
                                        // When the fish is back above the start height, it is
                                        // pinned to startPosY and relaunched with dy 12.5, so the
                                        // cycle repeats without end.
                                        objects[i].positiony = objects[i].startPosY;
                                        objects[i].dy = 12.5f;
                                        objects[i].status = 0;
                                    }

                                }
                                // The sprite is flipped vertically whenever the fish moves down
                                // (dy ≤ 0).
                                if (objects[i].dy > 0)
                                {
                                    objects[i].flipY = false;
                                }
                                else
                                {
                                    objects[i].flipY = true;
                                }

                            }
                            else if (objects[i].typ == const_typePoisonBug)
                            {

                                // floating platform...
                                float nextX = objects[i].positionx + objects[i].dx * delta;

                                // The height follows a sine of the horizontal position: it swings
                                // ±1 around startPosY, with one full wave every 4π ≈ 12.57 units
                                // of x. Example: nextX = π gives startPosY + 1.
                                float nextY = (float)(objects[i].startPosY + Math.Sin(nextX / 2.0f));

                                // Unlike the walker probes, these are taken at the new height
                                // nextY, because the floating path moves y as well.
                                float lowProbeY = nextY + objects[i].height * 0.1f;
                                float highProbeY = nextY + objects[i].height * 0.9f;

                                // Same leading-column rule as the walker: 1.5 ahead when moving
                                // right, nextX itself when moving left.
                                int probeCol;
                                if (objects[i].dx > 0) probeCol = (int)(nextX + 1.5f);
                                else probeCol = (int)(nextX + 0.0f);


                                int lowRow = (int)(mapHeight - lowProbeY);
                                int highRow = (int)(mapHeight - highProbeY);

                                // do colision detection... 
                                if (getTileGID(probeCol, lowRow, 1) != 0 || getTileGID(probeCol, highRow, 1) != 0)
                                {
                                    // A blocked step reverses direction and keeps both coordinates
                                    // unchanged for this frame.
                                    objects[i].dx = objects[i].dx * -1;
                                    if (objects[i].dx < 0)
                                    {
                                        objects[i].flipX = true;
                                    }
                                    else
                                    {
                                        objects[i].flipX = false;
                                    }

                                }
                                else
                                {
                                    // A free step moves x and y together, keeping the object on
                                    // its sine path.
                                    objects[i].positionx = nextX;
                                    objects[i].positiony = nextY;
                                }

                            }
                            else if (objects[i].typ == const_typeEndBoss && endbossActive == true)
                            {
                                // dist is positive when the player is to the right. A leap starts
                                // within 10 units unless the boss is already leaping (status 1) or
                                // waiting (status 10). Status 2, the landed state, allows a new
                                // leap.
                                float dist = imagePlayer.positionx - objects[i].positionx;
                                if (Math.Abs(dist) < 10.0f && objects[i].status != 1 && objects[i].status != 10) // Schildkröte wirft sich
                                {
                                    // The leap launches with dy 10.7 and a horizontal speed of
                                    // half the distance. Example: the player 6 units to the right
                                    // gives dx 3. Because status is set here, the airborne block
                                    // below already runs in this frame.
                                    objects[i].status = 1;
                                    objects[i].dy = 10.7f;
                                    objects[i].dx = (dist * 0.5f);
                                }


                                // Status 1 is the airborne leap: gravity and horizontal motion
                                // together.
                                if (objects[i].status == 1)
                                {
                                    //  object -> gravity + jump...
                                    objects[i].dy += player_acc * delta * 0.3f;
                                    objects[i].positiony += objects[i].dy * delta;


                                    // Checks for walls at half height. The leading column is 4
                                    // units ahead when moving right and at nextX when moving left.
                                    float probeY = objects[i].positiony + objects[i].height * 0.5f;
                                    int probeCol;
                                    float nextX = objects[i].positionx + objects[i].dx * delta;
                                    if (objects[i].dx > 0) probeCol = (int)(nextX + 4.0f);
                                    else probeCol = (int)(nextX + 0.0f);

                                    int probeRow = (int)(mapHeight - probeY);

                                    // A wall kills the horizontal speed, and the boss keeps
                                    // falling straight down.
                                    if (getTileGID(probeCol, probeRow, 1) != 0)
                                    {
                                        objects[i].dx = 0;
                                    }
                                    else
                                    {
                                        objects[i].positionx = nextX;
                                    }
                                }

                                // Status 10 falls under gravity only, with no horizontal motion.
                                if (objects[i].status == 10)
                                {
                                    //  object -> gravity + jump...
                                    objects[i].dy += player_acc * delta * 0.3f;
                                    objects[i].positiony += objects[i].dy * delta;
                                }

                                // stop on ground..
                                if (objects[i].positiony < objects[i].startPosY)
                                {
                                    // Landing is the fall below startPosY; the boss is snapped
                                    // back to that height, which acts as its floor.
                                    objects[i].positionx = objects[i].positionx;
                                    objects[i].positiony = objects[i].startPosY;

                                    // Landing ends a leap in status 2, ready for the next trigger.
                                    if (objects[i].status == 1)
                                    {
                                        objects[i].status = 2;
                                    }
                                    // In status 10 the wait timer only runs while the boss stands
                                    // on the ground; when it runs out, the boss goes to status 1
                                    // and keeps the dx it already had.
                                    if (objects[i].status == 10)
                                    {
                                        objects[i].disappearTimer -= delta;
                                        if (objects[i].disappearTimer < 0)
                                        {
                                            objects[i].status = 1;
                                        }
                                    }


                                }

                            }
                            else if (objects[i].typ == const_typeEndBoss2 && endbossActive == true)
                            {
                                // Status 10 is a timed fall to the ground before the patrol
                                // starts.
                                if (objects[i].status == 10) // Bein ist am drehen...
                                {

                                    //  object -> gravity + jump...
                                    objects[i].dy += player_acc * delta * 0.3f;
                                    objects[i].positiony += objects[i].dy * delta;

                                    // When the wait ends, checkpointID is set to 8, which is above
                                    // 7, so the first patrol frame sets dy to +1.79 and the boss
                                    // climbs to startPosY + 5.
                                    objects[i].disappearTimer -= delta;
                                    if (objects[i].disappearTimer < 0)
                                    {
                                        objects[i].checkpointID = 8;
                                        objects[i].status = 1;
                                    }

                                    // stop on ground..
                                    if (objects[i].positiony < objects[i].startPosY)
                                    {
                                        // The ground here is startPosY; y is clamped to it.
                                        objects[i].positionx = objects[i].positionx;
                                        objects[i].positiony = objects[i].startPosY;
                                    }
                                }
                                else
                                {
                                    // Patrol mode: moves freely by dx and dy, and the checks below
                                    // keep it inside its band.
                                    objects[i].positionx = objects[i].positionx + objects[i].dx * delta;
                                    objects[i].positiony = objects[i].positiony + objects[i].dy * delta;


                                    // chopper blades turns in both directions...
                                    if (objects[i].dx < 0 && objects[i].positionx < objects[i].startPosX - 8)
                                    {
                                        // Each turn at the ±8 edge around startPosX increments
                                        // checkpointID, which counts the passes.
                                        objects[i].checkpointID++;
                                        objects[i].dx = -objects[i].dx;
                                    }
                                    if (objects[i].dx > 0 && objects[i].positionx > objects[i].startPosX + 8)
                                    {
                                        objects[i].checkpointID++;
                                        objects[i].dx = -objects[i].dx;
                                    }
                                    // After the second turn (count above 1), dy is set to −1.79 to
                                    // descend. From the eighth turn on (count above 7), the later
                                    // assignment wins and dy is +1.79 to climb. Both are set again
                                    // each frame, and the limit checks below cancel them at the
                                    // band edges.
                                    if (objects[i].checkpointID > 1)
                                    {
                                        objects[i].dy = -1.79f;
                                    }
                                    if (objects[i].checkpointID > 7)
                                    {
                                        objects[i].dy = 1.79f;
                                    }

                                    // The descent stops at startPosY + 1 and the climb at
                                    // startPosY + 5. Reaching the top resets the count to 0, so
                                    // the cycle runs: two passes high, descend, passes low until
                                    // the count exceeds 7, climb.
                                    if (objects[i].dy < 0 && objects[i].positiony < objects[i].startPosY + 1)
                                    {
                                        objects[i].dy = 0;
                                    }
                                    if (objects[i].dy > 0 && objects[i].positiony > objects[i].startPosY + 5)
                                    {
                                        objects[i].dy = 0;
                                        objects[i].checkpointID = 0;
                                    }

                                    // disappearTimer is reused as a spawn clock. Every 0.75 units
                                    // of time a type 28 object is created at the center of the
                                    // boss. A timer left negative by status 10 delays the first
                                    // drop by that overshoot.
                                    objects[i].disappearTimer += delta;
                                    if (objects[i].disappearTimer > 0.75f)
                                    {
                                        newObject(28, objects[i].positionx + objects[i].width * 0.5f, objects[i].positiony + objects[i].height * 0.5f);
                                        objects[i].disappearTimer = 0;
                                    }
                                }

                            }
                            else if (objects[i].typ == const_typeEndBoss3 && endbossActive == true && imagePlayer.hit == false)
                            {
                                // The boss only acts while the player is not hit. Status 10 is a
                                // pause that counts disappearTimer down.
                                if (objects[i].status == 10) // start pause...
                                {
                                    objects[i].disappearTimer -= delta;
                                    // typ2 = 1 marks that the first volley after the pause
                                    // includes a third projectile.
                                    objects[i].typ2 = 1;
                                    if (objects[i].disappearTimer < 0)
                                    {
                                        objects[i].status = 0;
                                        // Setting the timer to 2.0 means the first frame in the
                                        // other state adds delta, passes the > 2.0 test and fires
                                        // right away.
                                        objects[i].disappearTimer = 2.0f; // fire coconuts
                                    }
                                }
                                else
                                {
                                    // Moves by dx, then points dx toward the player while keeping
                                    // its size, so the boss chases at a constant speed and turns
                                    // when it passes the player.
                                    objects[i].positionx = objects[i].positionx + objects[i].dx * delta;
                                    if (objects[i].positionx < imagePlayer.positionx)
                                    {
                                        objects[i].dx = (float)Math.Abs(objects[i].dx);
                                    }
                                    else
                                    {
                                        objects[i].dx = -(float)Math.Abs(objects[i].dx);
                                    }

                                    // start coconut throw...
                                    objects[i].disappearTimer += delta;
                                    // The accumulated time fires a volley every 2.0 units, after
                                    // which the timer resets to 0.
                                    if (objects[i].disappearTimer > 2.0f)
                                    {
                                        // The throw starts at the left edge, or at the right edge
                                        // (x + width) when the boss moves right.
                                        float throwX = objects[i].positionx;
                                        if (objects[i].dx > 0)
                                        {
                                            throwX = objects[i].positionx + objects[i].width;
                                        }
                                        // The index returned by newObject is used directly in
                                        // objects. If it is above i, the new coconut also moves in
                                        // this same pass.
                                        int coconut = newObject(29, throwX, objects[i].positiony + objects[i].height * 0.2f);
                                        // The first projectile leaves at 20% height with dx equal
                                        // to the horizontal distance to the player, clamped to ±8,
                                        // and dy = 2.7. Example: the player 5 units to the right
                                        // gives dx 5; 20 units gives 8.
                                        objects[coconut].dx = (imagePlayer.positionx - objects[i].positionx) * 1.0f;
                                        if (objects[coconut].dx > 8.0f) objects[coconut].dx = 8.0f;
                                        if (objects[coconut].dx < -8.0f) objects[coconut].dx = -8.0f;
                                        objects[coconut].dy = 900.0f * 0.003f;
										
                                        // The second projectile leaves at half height with 0.9 ×
                                        // the distance, clamped to ±6, and dy = 6.0. Example: a
                                        // distance of 5 gives 4.5.
                                        coconut = newObject(29, throwX, objects[i].positiony + objects[i].height * 0.5f);
                                        objects[coconut].dx = (imagePlayer.positionx - objects[i].positionx) * 0.9f;
                                        if (objects[coconut].dx > 6.0f) objects[coconut].dx = 6.0f;
                                        if (objects[coconut].dx < -6.0f) objects[coconut].dx = -6.0f;
                                        objects[coconut].dy = 2000f * 0.003f;

                                        // The extra third projectile after a pause starts from the
                                        // center, with 0.1 × the distance clamped to ±0.5 and dy
                                        // 10, making a high, nearly vertical throw. typ2 is
                                        // cleared so later volleys have two projectiles.
                                        if (objects[i].typ2 == 1)
                                        {
                                            objects[i].typ2 = 0;
                                            coconut = newObject(29, objects[i].positionx + objects[i].width * 0.5f, objects[i].positiony + objects[i].height * 0.5f);
                                            objects[coconut].dx = (imagePlayer.positionx - objects[i].positionx) * 0.1f;
                                            if (objects[coconut].dx > 0.5f) objects[coconut].dx = 0.5f;
                                            if (objects[coconut].dx < -0.5f) objects[coconut].dx = -0.5f;
                                            objects[coconut].dy = 10.0f;
                                        }


                                        objects[i].disappearTimer = 0.0f;
                                    }
                                }
                            }
                            else if (objects[i].typ == 27 && endbossActive == true)
                            {
                                // Status 10 is the waiting state: gravity and a countdown.
                                if (objects[i].status == 10) // jump + wait on the ground...
                                {
                                    // gravity...
                                    objects[i].dy += player_acc * delta * 0.3f;
                                    objects[i].disappearTimer -= delta;
                                    // Below startPosY the vertical speed is zeroed, so the object
                                    // stays near that height until the timer runs out.
                                    if (objects[i].positiony < objects[i].startPosY)
                                    {
                                        objects[i].dy = 0.0f;
                                    }
                                    // When the timer expires, the object rises at dy 3.5 in status
                                    // 0.
                                    if (objects[i].disappearTimer < 0)
                                    {
                                        objects[i].dy = 3.5f;
                                        objects[i].status = 0;
                                    }
                                    // y is applied after the checks, so the zeroed or relaunch
                                    // speed already counts in this frame.
                                    objects[i].positiony += objects[i].dy * delta;
                                }
                                else
                                if (objects[i].status == 1) // simulate bomb jumping out of shell...
                                {
                                    // Status 1 is the drop started from status 0 with dy −7.15.
                                    // disappearTimer counts up from 0, and after 1.5 units the
                                    // object rises again at 3.5.
                                    objects[i].positiony += objects[i].dy * delta;

                                    objects[i].disappearTimer += delta;
                                    if (objects[i].disappearTimer > 1.5f)
                                    {
                                        objects[i].dy = 3.5f;
                                        // start jump...
                                        objects[i].status = 0;
                                    }

                                    // The drop stops once y falls below startPosY − 1; the object
                                    // waits there for the rest of the 1.5 units.
                                    if (objects[i].dy < 0 && objects[i].positiony < objects[i].startPosY - 1)
                                    {
                                        objects[i].dy = 0;
                                    }

                                }
                                else
                                {
                                    // Status 0 tracks the player: it moves, then points dx toward
                                    // the player at the same speed.
                                    objects[i].positionx = objects[i].positionx + objects[i].dx * delta;
                                    objects[i].positiony = objects[i].positiony + objects[i].dy * delta;
                                    if (objects[i].positionx < imagePlayer.positionx)
                                    {
                                        objects[i].dx = (float)Math.Abs(objects[i].dx);
                                    }
                                    else
                                    {
                                        objects[i].dx = -(float)Math.Abs(objects[i].dx);
                                    }

                                    // The drop triggers when the x positions are within 1 unit of
                                    // each other (a window 2 units wide). Example: the player at
                                    // 12.0 triggers for boss x between 11.0 and 13.0.
                                    if(objects[i].positionx > imagePlayer.positionx-1.0f && objects[i].positionx < imagePlayer.positionx + 1.0f)
                                    {
                                        // start jump...
                                        objects[i].dy = -7.15f;
                                        objects[i].disappearTimer = 0;
                                        objects[i].status = 1;
                                    }

                                    // The rise stops at startPosY + 5, so in status 0 the object
                                    // cruises at that height.
                                    if (objects[i].dy > 0 && objects[i].positiony > objects[i].startPosY + 5)
                                    {
                                        objects[i].dy = 0;
                                    }
                                }


                            }
                            else if (objects[i].typ == 28)
                            {
                                //  object -> gravity
                                objects[i].dy += player_acc * delta * 0.3f;
                                // Type 28 has no horizontal motion: it falls under gravity and is
                                // hidden below y = 0.
                                objects[i].positionx = objects[i].positionx;
                                objects[i].positiony += objects[i].dy * delta;
                                if (objects[i].positiony < 0)
                                {
                                    objects[i].visible = false;
                                }
                            }
                            else if (objects[i].typ == 29)
                            {
                                //  object -> gravity
                                objects[i].dy += player_acc * delta * 0.3f;
                                // Type 29 falls under gravity and also travels by dx. Type 29 is
                                // the typ created by the throws above, so they follow an arc, and
                                // they too are hidden below y = 0.
                                objects[i].positionx = objects[i].positionx + objects[i].dx * delta;
                                objects[i].positiony += objects[i].dy * delta;
                                if (objects[i].positiony < 0)
                                {
                                    objects[i].visible = false;
                                }
                            }
                            else if (objects[i].typ == 17) // fake bird...
                            {
                                //  object -> gravity
                                objects[i].dy += player_acc * delta * 0.3f;
                                objects[i].positionx = objects[i].positionx;
                                objects[i].positiony += objects[i].dy * delta;
                                // Status is reset to 0 each frame and only becomes 1 while the
                                // player is near.
                                objects[i].status = 0; // wait

                                // Within 4 units of the player, each landing below startPosY
                                // becomes a new hop with dy 8.15, so the object hops repeatedly
                                // while the player stays close.
                                if (Math.Abs(imagePlayer.positionx - objects[i].positionx) < 4.0f)
                                {
                                    objects[i].status = 1;
                                    if (objects[i].positiony < objects[i].startPosY)
                                    {
                                        objects[i].positionx = objects[i].positionx;
                                        objects[i].positiony = objects[i].startPosY;
                                        objects[i].dy = 8.15f;
                                    }
                                }
                                else
                                if (objects[i].positiony < objects[i].startPosY)
                                {
                                    // Away from the player it just lands and rests at startPosY.
                                    objects[i].positionx = objects[i].positionx;
                                    objects[i].positiony = objects[i].startPosY;
                                }

                                // dx is set to +1 or −1 to point toward the player.
                                if (objects[i].positionx < imagePlayer.positionx)
                                {
                                    objects[i].dx = 1.0f;
                                }
                                else
                                {
                                    objects[i].dx = -1.0f;
                                }
                            }

                            // A plain if rather than else if, so a second branch chain starts
                            // here; it is tested after the first chain has run for the same
                            // object. These four types share one walking routine.
                            if (objects[i].typ == const_typeSnail || objects[i].typ == const_typeHedgehog || objects[i].typ == const_typeCrab || objects[i].typ == const_typeArmadillo)
                            {// misc stuff...

                                // fake bomb/flyfrog...
                                float fallY = objects[i].positiony;
                                float nextX = objects[i].positionx + objects[i].dx * delta;
                                // The wall probe is at half height and the floor probe is 0.2 of
                                // the height below the feet. The horizontal probe sits 0.75 past
                                // nextX in either direction.
                                float wallProbeY = objects[i].positiony + objects[i].height * 0.5f;
                                float floorProbeY = objects[i].positiony - objects[i].height * 0.2f;
                                float probeX;
                                float floorProbeX;
                                if (objects[i].dx > 0)
                                {
                                    probeX = nextX + 0.75f;
                                    floorProbeX = nextX + 0.75f;
                                }
                                else
                                {
                                    probeX = nextX + 0.75f;
                                    floorProbeX = nextX + 0.75f;
                                }
                                // Rows are kept as floats here, since these getTileGID calls take
                                // float coordinates.
                                float row = mapHeight - wallProbeY;
                                float floorRow = mapHeight - floorProbeY;

                                // While moving, if the floor is missing both one unit left and one
                                // unit right of the probe, the walker starts to fall: dx is saved
                                // in limitX1, horizontal motion stops and dy −1 starts the fall.
                                if (objects[i].dx != 0 && getTileGID(floorProbeX - 1.0f, floorRow, 1) == 0 && getTileGID(floorProbeX + 1.0f, floorRow, 1) == 0) // falling down...
                                {
                                    objects[i].limitX1 = objects[i].dx;
                                    objects[i].dx = 0;
                                    objects[i].dy = -1.0f;
                                }
                                else
                                if (getTileGID(floorProbeX, floorRow, 1) == 0 || (((objects[i].dx > 0) && (getTileGID(probeX + 1.0f, row, 1) != 0 && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2 && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2Edge && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2LevelTile)) ||
                                    ((objects[i].dx < 0) && (getTileGID(probeX - 0.5f, row, 1) != 0 && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2 + 1) && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2Edge + 1) && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2LevelTile + 1)))
                                    ))
                                { // abort move...
                                    // Turning keeps the speed, reverses its sign and sets flipX
                                    // for the new direction; the position is not advanced in this
                                    // frame.
                                    objects[i].dx = objects[i].dx * -1.0f;
                                    if (objects[i].dx < 0)
                                    {
                                        objects[i].flipX = true;
                                    }
                                    else
                                    {
                                        objects[i].flipX = false;
                                    }
                                }
                                else
                                {
                                    // A free step moves x, then the floor checks below adjust y.
                                    objects[i].positionx = nextX;

                                    // check border collision floor...
                                    row = mapHeight - objects[i].positiony - 0.01f;
                                    // A solid tile at the feet lifts the walker to the top of that
                                    // tile. Example: mapHeight 20, y 3.0 gives row 16.99, Ceiling −
                                    // 0.01 stays 16.99, and y becomes 20 − 16 − tileDiffY = 4 −
                                    // tileDiffY.
                                    if (getRawTileGID(probeX, row, 1) != 0)
                                    {
                                        // check tile0
                                        row = (float)Math.Ceiling(row) - 0.01f;
                                        // The result of this call is discarded; the call runs just
                                        // before tileDiffY is read on the next line.
                                        getTileGID(probeX, row, 1);
                                        objects[i].positiony = mapHeight - (int)(row) - tileDiffY; // border
                                    }
                                    else if ((getRawTileGID(probeX, row + 1.0f, 1) >= const_IDSlope1 && getRawTileGID(probeX, row + 1.0f, 1) <= (const_IDSlope1 + 7)) ||
                                        (getRawTileGID(probeX, row + 1.0f, 1) >= const_IDSlope2 && getRawTileGID(probeX, row + 1.0f, 1) <= (const_IDSlope2 + 1)))
                                    { // check tile1
                                        // If the walker's own cell is empty but the tile one row
                                        // lower is one of the slope IDs (const_IDSlope1 to +7, or
                                        // const_IDSlope2 to +1), it is placed on that lower tile
                                        // instead, so it follows a downward slope.
                                        row = (float)Math.Ceiling(row + 1.0f) - 0.01f;
                                        getTileGID(probeX, row, 1);
                                        objects[i].positiony = mapHeight - (int)(row) - tileDiffY; // border
                                    }
                                    else if (objects[i].positiony - (int)Math.Floor(objects[i].positiony) < 0.02f)
                                    {
                                        // On flat ground, a y that lies less than 0.02 above a
                                        // whole number is rounded down. Example: 4.015 becomes 4,
                                        // which removes small drift.
                                        objects[i].positiony = (int)Math.Floor(objects[i].positiony);
                                    }
                                }

                                // dy < 0 means falling: gravity applies, and the walker lands on
                                // the first solid tile under the column (int)(x + 0.5).
                                if (objects[i].dy < 0)
                                {
                                    //  object -> gravity...
                                    objects[i].dy += player_acc * delta * 0.3f;

                                    objects[i].positionx = objects[i].positionx;
                                    objects[i].positiony = objects[i].positiony + objects[i].dy * delta;

                                    fallY = objects[i].positiony;
                                    probeX = (int)(objects[i].positionx + 0.5f);
                                    row = (int)(mapHeight - fallY);
                                    if (getTileGID(probeX, row, 1) != 0)
                                    {
                                        objects[i].positionx = objects[i].positionx;
                                        // Landing sets y to the top of the hit tile and restores
                                        // the dx saved in limitX1. Example: mapHeight 20 and y 3.7
                                        // give row 16, and y becomes 4.
                                        objects[i].positiony = mapHeight - row;
                                        objects[i].dy = 0;
                                        objects[i].dx = objects[i].limitX1;
                                    }
                                }
                            }
                            else if (objects[i].typ == const_typeMole)
                            {// misc stuff...

                                // fake bomb/flyfrog...
                                float fallY = objects[i].positiony;
                                // Same probing as the walker routine above; the difference lies in
                                // how this type reacts to a blocked step and how it chases.
                                float nextX = objects[i].positionx + objects[i].dx * delta;
                                float wallProbeY = objects[i].positiony + objects[i].height * 0.5f;
                                float floorProbeY = objects[i].positiony - objects[i].height * 0.2f;
                                float probeX;
                                float floorProbeX;
                                if (objects[i].dx > 0)
                                {
                                    probeX = nextX + 0.75f;
                                    floorProbeX = nextX + 0.75f;
                                }
                                else
                                {
                                    probeX = nextX + 0.75f;
                                    floorProbeX = nextX + 0.75f;
                                }
                                float row = mapHeight - wallProbeY;
                                float floorRow = mapHeight - floorProbeY;

                                // Same fall test as the walkers: the speed is saved in limitX1
                                // before the fall starts.
                                if (objects[i].dx != 0 && getTileGID(floorProbeX - 1.0f, floorRow, 1) == 0 && getTileGID(floorProbeX + 1.0f, floorRow, 1) == 0) // falling down...
                                {
                                    objects[i].limitX1 = objects[i].dx;
                                    objects[i].dx = 0;
                                    objects[i].dy = -1.0f;
                                }
                                else
                                if (getTileGID(floorProbeX, floorRow, 1) == 0 || (((objects[i].dx > 0) && (getTileGID(probeX + 1.0f, row, 1) != 0 && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2 && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2Edge && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2LevelTile)) ||
                                    ((objects[i].dx < 0) && (getTileGID(probeX - 0.5f, row, 1) != 0 && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2 + 1) && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2Edge + 1) && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2LevelTile + 1)))
                                    ))
                                { // abort move...
                                    // A blocked step stops the mole instead of turning it; the
                                    // speed builds up again from the player-tracking code below.
                                    objects[i].dx = 0.0f;
                                    if (objects[i].dx < 0)
                                    {
                                        objects[i].flipX = true;
                                    }
                                    else
                                    {
                                        objects[i].flipX = false;
                                    }
                                }
                                else
                                {
                                    // A free step moves x and then snaps y to the floor or slope,
                                    // exactly as for the walkers.
                                    objects[i].positionx = nextX;

                                    // check border collision floor...
                                    row = mapHeight - objects[i].positiony - 0.01f;
                                    if (getRawTileGID(probeX, row, 1) != 0)
                                    {
                                        // check tile0
                                        row = (float)Math.Ceiling(row) - 0.01f;
                                        getTileGID(probeX, row, 1);
                                        // Lifts the mole to the top of the solid tile at its feet,
                                        // minus tileDiffY.
                                        objects[i].positiony = mapHeight - (int)(row) - tileDiffY; // border
                                    }
                                    else if ((getRawTileGID(probeX, row + 1.0f, 1) >= const_IDSlope1 && getRawTileGID(probeX, row + 1.0f, 1) <= (const_IDSlope1 + 7)) ||
                                        (getRawTileGID(probeX, row + 1.0f, 1) >= const_IDSlope2 && getRawTileGID(probeX, row + 1.0f, 1) <= (const_IDSlope2 + 1)))
                                    { // check tile1
                                        row = (float)Math.Ceiling(row + 1.0f) - 0.01f;
                                        getTileGID(probeX, row, 1);
                                        // Places the mole on the slope tile one row lower.
                                        objects[i].positiony = mapHeight - (int)(row) - tileDiffY; // border
                                    }
                                    else if (objects[i].positiony - (int)Math.Floor(objects[i].positiony) < 0.02f)
                                    {
                                        // Rounds y down when it lies less than 0.02 above a whole
                                        // number.
                                        objects[i].positiony = (int)Math.Floor(objects[i].positiony);
                                    }



                                }


                                //// GORILLA -> LOOK AT PLAYER...
                                if (objects[i].positionx < imagePlayer.positionx)
                                {
                                    // Accelerates toward the player at 1.5 units/s² (per unit
                                    // delta), with speed capped at ±5. Example: delta 0.1 adds
                                    // 0.15, so starting from rest it takes about 3.3 units of time
                                    // to reach the cap. Overshooting the player reverses the
                                    // acceleration, so the mole sways around the player.
                                    objects[i].dx += delta * 1.5f;
                                    if (objects[i].dx > 5.0f)
                                    {
                                        objects[i].dx = 5.0f;
                                    }
                                }
                                else
                                {
                                    objects[i].dx -= delta * 1.5f;
                                    if (objects[i].dx < -5.0f)
                                    {
                                        objects[i].dx = -5.0f;
                                    }
                                }

                                // Same falling and landing as the walkers; landing restores the
                                // speed from limitX1.
                                if (objects[i].dy < 0)
                                {
                                    //  object -> gravity...
                                    objects[i].dy += player_acc * delta * 0.3f;

                                    objects[i].positionx = objects[i].positionx;
                                    objects[i].positiony = objects[i].positiony + objects[i].dy * delta;

                                    fallY = objects[i].positiony;
                                    probeX = (int)(objects[i].positionx + 0.5f);
                                    row = (int)(mapHeight - fallY);
                                    if (getTileGID(probeX, row, 1) != 0)
                                    {
                                        objects[i].positionx = objects[i].positionx;
                                        objects[i].positiony = mapHeight - row;
                                        objects[i].dy = 0;
                                        objects[i].dx = objects[i].limitX1;
                                    }
                                }

                            }
                            else if (objects[i].typ == const_typeFastEnemy)
                            {

                                // jumping bomb...
                                if (objects[i].dx != 0 && Math.Abs(imagePlayer.positionx - objects[i].positionx) < 15.0f) // bomb attack...
                                {
                                    // This type only moves while it has a speed and the player is
                                    // within 15 units; otherwise it keeps its place unless it is
                                    // falling.
                                    float fallY = objects[i].positiony;
                                    float nextX = objects[i].positionx + objects[i].dx * delta;
                                    float wallProbeY = objects[i].positiony + objects[i].height * 0.5f;
                                    // The floor probe here is half the height below the feet,
                                    // lower than the walkers' 0.2.
                                    float floorProbeY = objects[i].positiony - objects[i].height * 0.5f;
                                    float probeX;
                                    if (objects[i].dx > 0)
                                        probeX = nextX + 0.75f;
                                    else
                                        probeX = nextX + 0.75f;
                                    float row = mapHeight - wallProbeY;

                                    // Only walls reverse this enemy; it does not turn at ledges.
                                    // The same slope IDs are let through as for the walkers.
                                    if (objects[i].dx > 0 && (getTileGID(probeX + 1.0f, row, 1) != 0 && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2 && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2Edge && getTileGID(probeX + 1.0f, row, 1) != const_IDSlope2LevelTile) ||
                                        objects[i].dx < 0 && (getTileGID(probeX - 0.5f, row, 1) != 0 && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2 + 1) && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2Edge + 1) && getTileGID(probeX - 0.5f, row, 1) != (const_IDSlope2LevelTile + 1))
                                        )
                                    { // abort move...
                                        objects[i].dx = objects[i].dx * -1.0f;
                                        if (objects[i].dx < 0)
                                        {
                                            objects[i].flipX = true;
                                        }
                                        else
                                        {
                                            objects[i].flipX = false;
                                        }
                                    }
                                    else
                                    {
                                        objects[i].positionx = nextX;

                                        // check border collision floor...
                                        row = mapHeight - objects[i].positiony - 0.01f;
                                        // After the step, y is snapped onto a solid or slope tile
                                        // exactly as the walkers do.
                                        if (getRawTileGID(probeX, row, 1) != 0)
                                        {
                                            // check tile0
                                            row = (float)Math.Ceiling(row) - 0.01f;
                                            getTileGID(probeX, row, 1);
                                            objects[i].positiony = mapHeight - (int)(row) - tileDiffY; // border
                                        }
                                        else if ((getRawTileGID(probeX, row + 1.0f, 1) >= const_IDSlope1 && getRawTileGID(probeX, row + 1.0f, 1) <= (const_IDSlope1 + 7)) || (getRawTileGID(probeX, row + 1.0f, 1) >= const_IDSlope2 && getRawTileGID(probeX, row + 1.0f, 1) <= (const_IDSlope2 + 1)))
                                        { // check tile1
                                            row = (float)Math.Ceiling(row + 1.0f) - 0.01f;
                                            getTileGID(probeX, row, 1);
                                            objects[i].positiony = mapHeight - (int)(row) - tileDiffY; // border
                                        }
                                        else if (objects[i].positiony - (int)Math.Floor(objects[i].positiony) < 0.02f)
                                        {
                                            objects[i].positiony = (int)Math.Floor(objects[i].positiony);
                                        }
                                    }

                                    // Ledge test after the move, half the height below the feet:
                                    // the column is (int)nextX, or the next column when moving
                                    // left. An empty raw tile there saves dx in limitX1 and starts
                                    // a fall with dy −1.
                                    fallY = objects[i].positiony - objects[i].height * 0.5f;
                                    probeX = (int)(nextX);
                                    if (objects[i].dx < 0) probeX++;
                                    row = (int)(mapHeight - fallY);
                                    if (getRawTileGID(probeX, row, 1) == 0)
                                    {
                                        objects[i].limitX1 = objects[i].dx;
                                        objects[i].dx = 0;
                                        objects[i].dy = -1.0f;
                                    }
                                }
                                else
                                if (objects[i].dy < 0)
                                {
                                    //  object -> gravity...
                                    objects[i].dy += player_acc * delta * 0.3f;

                                    objects[i].positionx = objects[i].positionx;
                                    objects[i].positiony = objects[i].positiony + objects[i].dy * delta;

                                    float fallY = objects[i].positiony;
                                    int probeX = (int)(objects[i].positionx + 0.5f);
                                    int row = (int)(mapHeight - fallY);
                                    if (getTileGID(probeX, row, 1) != 0)
                                    {
                                        objects[i].positionx = objects[i].positionx;
                                        // Landing places the enemy on top of the tile and restores
                                        // the saved dx, so the run can go on.
                                        objects[i].positiony = mapHeight - row;
                                        objects[i].dy = 0;
                                        objects[i].dx = objects[i].limitX1;
                                    }
                                }
                            }
                            else if (objects[i].isCollectableItem == true)
                            {
                                //  object -> gravity + jump...
                                objects[i].dy += player_acc * delta * 0.3f;
                                // Horizontal speed is scaled by 5.7 on top of delta. Example: dx 1
                                // and delta 0.016 move the item about 0.091 units. Gravity builds
                                // dy as for the other objects.
                                objects[i].positionx += objects[i].dx * delta * 5.7f;
                                objects[i].positiony += objects[i].dy * delta;

                                // check collision - x axis...
                                if (objects[i].dx != 0)
                                {
                                    // The wall probe looks one step past the position it has just
                                    // moved to, at half height. A wall reverses dx, so the item
                                    // bounces off instead of stopping.
                                    float nextX = objects[i].positionx + objects[i].dx * delta * 5.7f;
                                    float probeY = objects[i].positiony + objects[i].height * 0.5f;

                                    int probeCol;
                                    if (objects[i].dx > 0) probeCol = (int)(nextX + 1.5f);
                                    else probeCol = (int)(nextX + 0.0f);

                                    int row = (int)(mapHeight - probeY);

                                    if (getTileGID(probeCol, row, 1) != 0)
                                    {
                                        objects[i].dx = -objects[i].dx;
                                    }
                                }
                                // Landing is only checked while falling. It sets y to the tile top
                                // and clears dy but keeps dx.
                                if (objects[i].dy < 0)
                                {
                                    float fallY = objects[i].positiony;

                                    int probeX = (int)(objects[i].positionx + 0.5f);
                                    int row = (int)(mapHeight - fallY);
                                    if (getTileGID(probeX, row, 1) != 0)
                                    {
                                        objects[i].positionx = objects[i].positionx;
                                        objects[i].positiony = mapHeight - row;
                                        objects[i].dy = 0;

                                    }
                                }
                            }
                            else if (objects[i].typ == const_typePlatform)
                            { // special enemy type -> linear moving platform...
                                // A platform with a nonzero dy moves only vertically; with dy 0 it
                                // moves only horizontally. Both move at 1.8 × speed per unit of
                                // delta.
                                if (objects[i].dy != 0)
                                {
                                    objects[i].positionx = objects[i].positionx;
                                    objects[i].positiony = objects[i].positiony + delta * 1.8f * objects[i].dy;
                                    // The vertical range runs from limitY2 (bottom) to limitY1
                                    // (top). Reversal happens only after the limit is crossed, so
                                    // a platform may overshoot by one frame's step.
                                    if (objects[i].dy > 0 && objects[i].positiony > objects[i].limitY1)
                                    {
                                        objects[i].dy = -objects[i].dy;
                                    }
                                    else
                                    if (objects[i].dy < 0 && objects[i].positiony < objects[i].limitY2)
                                    {
                                        objects[i].dy = -objects[i].dy;
                                    }
                                }
                                else
                                {
                                    objects[i].positionx = objects[i].positionx + delta * 1.8f * objects[i].dx;
                                    objects[i].positiony = objects[i].positiony;
                                    // A player whose standingOnPlatform is this object's index is
                                    // carried by the same step. Example: dx 1 and delta 0.5 move
                                    // both by 0.9, so the player keeps their place on the
                                    // platform.
                                    if (imagePlayer.standingOnPlatform == i)
                                    {
                                        imagePlayer.positionx = imagePlayer.positionx + delta * 1.8f * objects[i].dx;
                                    }
                                    // The horizontal range runs from limitX1 (left) to limitX2
                                    // (right).
                                    if (objects[i].dx > 0 && objects[i].positionx > objects[i].limitX2)
                                    {
                                        objects[i].dx = -objects[i].dx;
                                    }
                                    else
                                    if (objects[i].dx < 0 && objects[i].positionx < objects[i].limitX1)
                                    {
                                        objects[i].dx = -objects[i].dx;
                                    }
                                }
                            }
                            else if (objects[i].typ == const_typeSpikeball)
                            {// special enemy type -> linear moving platform...
                                // animTimer serves as the swing phase, moving between 0 and 5 at
                                // dx = ±1 per unit delta. At each end it is clamped and dx flips,
                                // giving a pendulum that takes 5 units of time per side.
                                objects[i].animTimer += objects[i].dx * delta;
                                if (objects[i].animTimer > 5)
                                {
                                    objects[i].animTimer = 5;
                                    objects[i].dx = -1;
                                }
                                else
                                if (objects[i].animTimer < 0)
                                {
                                    objects[i].animTimer = 0;
                                    objects[i].dx = 1;
                                }
                                // The eased phase fraction p gives an angle of 225 + 90p degrees,
                                // so the ball swings through 225°–315°, below the pivot at
                                // startPos. Example: p 0.5 gives 270°, straight below at distance
                                // length.
                                float swingAngle = EaseCubicInOutGetPercentage(objects[i].animTimer, 5.0f) * 90.0f + 225.0f;
                                float radius = objects[i].length;
                                float swingX = (float)(radius * Math.Cos(DegreesToRadians(swingAngle)) + objects[i].startPosX);
                                float swingY = (float)(radius * Math.Sin(DegreesToRadians(swingAngle)) + objects[i].startPosY);
                                // The sprite is rotated by −(angle + 90). Example: 270° gives
                                // −360°. The object two slots later in the array gets the same
                                // rotation.
                                objects[i].degrees = -(swingAngle + 90.0f);
                                objects[i + 2].degrees = objects[i].degrees;

                                objects[i].positionx = swingX;
                                objects[i].positiony = swingY;
                            }
                            else if (objects[i].typ == 30) // special enemy type -> linear moving platform...
                            {
                                // Moves vertically by dy. Once it is more than 3 units above
                                // startPosY, it is hidden and writes const_IDDoor2 into three
                                // stacked tiles of layer 1.
                                objects[i].positiony = objects[i].positiony + objects[i].dy * delta;
                                if (objects[i].positiony > objects[i].startPosY + 3.0f)
                                {
                                    objects[i].visible = false;
                                    // maxEnergy and energy are read here as the column and the top
                                    // row, and the rows energy, energy − 1 and energy − 2 are set.
                                    setTileGID(objects[i].maxEnergy, objects[i].energy, 1, const_IDDoor2);
                                    setTileGID(objects[i].maxEnergy, objects[i].energy - 1.0f, 1, const_IDDoor2);
                                    setTileGID(objects[i].maxEnergy, objects[i].energy - 2.0f, 1, const_IDDoor2);
                                }

                            }
                            else if (objects[i].typ == 32) // special enemy type -> moving enemy (pig) 
                            {
                                // Same wall-bounce walking as the const_typeBee branch: probes at
                                // 10% and 90% of the height, with the leading column 1.5 ahead
                                // when moving right.
                                float nextX = objects[i].positionx + objects[i].dx * delta;
                                float lowProbeY = objects[i].positiony + objects[i].height * 0.1f;
                                float highProbeY = objects[i].positiony + objects[i].height * 0.9f;
                                int probeCol;
                                if (objects[i].dx > 0) probeCol = (int)(nextX + 1.5f);
                                else probeCol = (int)(nextX + 0.0f);

                                int lowRow = (int)(mapHeight - lowProbeY);
                                int highRow = (int)(mapHeight - highProbeY);

                                // do colision detection... 
                                if (getTileGID(probeCol, lowRow, 1) != 0 || getTileGID(probeCol, highRow, 1) != 0)
                                {
                                    // A blocked step reverses dx and flipX without moving.
                                    objects[i].dx = objects[i].dx * -1;
                                    if (objects[i].dx < 0)
                                    {
                                        objects[i].flipX = true;
                                    }
                                    else
                                    {
                                        objects[i].flipX = false;
                                    }
                                }
                                else
                                {
                                    objects[i].positionx = nextX;
                                    objects[i].positiony = objects[i].positiony;
                                }
                            }
                            else if (objects[i].typ == const_typeJellyFish)
                            { // special enemy type -> UP/DOWN moving enemy (pig) 
                                // Moves vertically only. The probes lie 30% of the width left and
                                // right of x.
                                float nextY = objects[i].positiony + objects[i].dy * delta;
                                float leftProbeX = objects[i].positionx - objects[i].width * 0.3f;
                                float rightProbeX = objects[i].positionx + objects[i].width * 0.3f;
                                int probeRow;
                                // Moving up checks the row of nextY + 2, moving down the row of
                                // nextY + 1. Example: mapHeight 20 and nextY 5.4 give row 13 going
                                // up and row 14 going down.
                                if (objects[i].dy > 0) probeRow = mapHeight - (int)(nextY + 2);
                                else probeRow = mapHeight - (int)(nextY + 1);

                                int leftCol = (int)(leftProbeX);
                                int rightCol = (int)(rightProbeX);

                                // do colision detection... 
                                if (getTileGID(leftCol, probeRow, 1) != 0 || getTileGID(rightCol, probeRow, 1) != 0 || getTileGID(leftCol, probeRow, 2) != const_IDWater || getTileGID(rightCol, probeRow, 2) != const_IDWater)
                                {
                                    // The jellyfish reverses when a probe finds a solid layer-1
                                    // tile or a layer-2 tile that is not const_IDWater, which
                                    // keeps it inside water.
                                    objects[i].dy = objects[i].dy * -1;

                                }
                                else
                                {
                                    objects[i].positiony = nextY;
                                }
                            }
                            else
                            if (objects[i].typ == 34)
                            {
                                // fish bullet
                                float nextX = objects[i].positionx - objects[i].dx * delta;
                                // Moves by −dx, so a positive dx carries it toward smaller x.
                                // Checks the column (int)nextX at 10% and 90% of the height.
                                float lowProbeY = objects[i].positiony + objects[i].height * 0.1f;
                                float highProbeY = objects[i].positiony + objects[i].height * 0.9f;
                                int probeCol = (int)(nextX);

                                int lowRow = (int)(mapHeight - lowProbeY);
                                int highRow = (int)(mapHeight - highProbeY);

                                // do colision detection... 
                                if (getTileGID(probeCol, lowRow, 1) != 0 || getTileGID(probeCol, highRow, 1) != 0)
                                {
                                    // A wall hides the object instead of bouncing it.
                                    objects[i].visible = false;
                                }
                                else
                                {
                                    objects[i].positionx = nextX;
                                    objects[i].positiony = objects[i].positiony;
                                }
                            }
                            else
                            if (objects[i].typ == 35)
                            {
                                // fish -> throw bullets
                                objects[i].dx -= delta;
                                // dx serves as a reload timer. The fish shoots while the player is
                                // within 15 tiles on either side.
                                if (Math.Abs(objects[i].positionx - imagePlayer.positionx) < 15.0f && objects[i].dx < 0)
                                {
                                    // throw bullet...
                                    newObject(34, objects[i].positionx, objects[i].positiony - 0.2f);
                                    // After a shot the reload counter restarts at 2.0, so there is
                                    // at most one shot per 2 units of time.
                                    objects[i].dx = 2.0f;
                                }
                            }
                            else
                            if (objects[i].typ == 36) // special enemy type -> fun platform for testing...
                            {
                                //  object -> gravity + jump...
                                objects[i].positiony += objects[i].dy * delta;
                                // Past 1.5 units above startPosY, dy decreases by 2 per unit
                                // delta, down to −2.5. Past 1.5 below, it increases up to +2.5.
                                // Inside the band the speed is left unchanged, so the object
                                // overshoots and bobs around startPosY.
                                if (objects[i].positiony > objects[i].startPosY + 1.5f)
                                {
                                    objects[i].dy -= 2.0f * delta;
                                    if (objects[i].dy < -2.5f)
                                    {
                                        objects[i].dy = -2.5f;
                                    }
                                }
                                else
                                    if (objects[i].positiony < objects[i].startPosY - 1.5f)
                                {
                                    objects[i].dy += 2.0f * delta;
                                    if (objects[i].dy > 2.5f)
                                    {
                                        objects[i].dy = 2.5f;
                                    }
                                }

                                // flipX is true while the object is to the right of the player,
                                // which keeps it facing the player.
                                if (objects[i].positionx > imagePlayer.positionx)
                                {
                                    objects[i].flipX = true;
                                }
                                else
                                {
                                    objects[i].flipX = false;
                                }
                            }
                            else
                            if (objects[i].typ == 40) // penguin flips
                            {
                                // Spins at 100 degrees per unit delta for each unit of dx.
                                // Example: dx 1 and delta 0.5 add 50 degrees; a negative dx spins
                                // the other way.
                                objects[i].degrees = objects[i].degrees + delta * 100.0f * objects[i].dx;
                            }
                        }
                    }
                }
            }
        }
    }
}
