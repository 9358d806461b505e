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
        /// Per-frame update of every object in objects. Y grows upward, so tile row = mapHeight −
        /// y, and downward motion is negative dy. Most falling uses player_acc scaled by 0.3.
        /// </summary>
        void objectAI(float delta)
        {
            // object disappear if outside of the screen...
            for (int a = 0; a < objects.Length; a++)
            {
                // Falling blocks (typ 3) are exempt because their cycle drops them below their
                // start height on purpose. A block placed low would otherwise be removed
                // mid-cycle.
                if (objects[a].visible == true && objects[a].typ != 3)
                {
                    if (objects[a].positiony < -objects[a].height)
                    {
                        objects[a].visible = false;
                    }
                }
            }


            // deal with hitted objects first...
            for (int a = 0; a < objects.Length; a++)
            {
                if (objects[a].visible == true)
                {
                    if (objects[a].hit == true)
                    {
                        // A hit object drops off screen when it has no kill animation (killFrame 0
                        // or animTimer exactly 0). Typ 38 also drops once its energy is used up.
                        // Otherwise the animation timer below runs.
                        if (objects[a].killFrame == 0 || objects[a].animTimer == 0 || (objects[a].typ == 38 && objects[a].energy <=0))
                        {
                            // simulate moving/falling objects...
                            objects[a].flipY = true;
                            // Keeps falling with reduced gravity until fully below the bottom edge
                            // (y < −height), then disappears.
                            objects[a].dy += player_acc * delta * 0.3f;
                            objects[a].positiony += objects[a].dy * delta;
                            if (objects[a].positiony < -objects[a].height)
                            {
                                objects[a].visible = false;
                            }
                        }
                        else
                        {
                            // deal with animations...
                            objects[a].animTimer -= delta;
                            // Fades out over the last second of the kill animation.
                            if (objects[a].animTimer < 1.0f)
                            {
                                if (objects[a].typ == 38)
                                {
                                    // Typ 38 recovers from a hit instead of fading. When the timer
                                    // passes zero it loses one energy and stops, so the fall case
                                    // above only applies on a later hit, after energy has reached
                                    // zero.
                                    if (objects[a].animTimer < 0)
                                    {
                                        objects[a].hit = false;
                                        objects[a].energy--;
                                        objects[a].dx = 0;
                                    }
                                }
                                else
                                {
                                    if (objects[a].animTimer <= 0)
                                    {
                                        objects[a].visible = false;
                                    }
                                    else
                                    {
                                        // Opacity follows the remaining time, e.g. animTimer 0.5
                                        // gives 127.5 of 255.
                                        objects[a].opacity = objects[a].animTimer/ 1.0f * 255;
                                    }
                                }
                            }
                        }

                    }

                }

            }



            // Only this movement pass depends on gamestate 1. The off-screen check and the
            // hit/fall handling above keep running in every state.
            if (gamestate == 1)
            {
                // general object management...
                for (int a = 0; a < objects.Length; a++)
                {
                    if (objects[a].visible == true)
                    {
                        if (objects[a].hit == false)
                        {
                            // Records the height before this frame's move.
                            objects[a].oldPosY = objects[a].positiony;

                            // different object types have different requirements...
                            if (objects[a].typ == 2)
                            {

                                // moving platform...
                                float tmpX = objects[a].positionx + objects[a].dx * delta;

                                // Walls are probed at 10% and 90% of the height so that low and
                                // high obstacles both block.
                                float tmpY1 = objects[a].positiony + objects[a].height * 0.1f;
                                float tmpY2 = objects[a].positiony + objects[a].height * 0.9f;


                                int tmpCHeckX;
                                // Moving right, the probe sits 1.5 units past positionx, the
                                // leading side. Moving left it is positionx itself.
                                if (objects[a].dx > 0) tmpCHeckX = (int)(tmpX+1.5f);
                                else tmpCHeckX = (int)(tmpX + 0.0f);


                                // Converts height into a tile row counted from the top, e.g.
                                // mapHeight 20 and y 3.4 give row 16.
                                int py = (int)(mapHeight - tmpY1);
                                int py2 = (int)(mapHeight - tmpY2);

                                // do colision detection... 
                                if (getTileGID(tmpCHeckX, py, 1) != 0 || getTileGID(tmpCHeckX, py2, 1) != 0)
                                {
                                    // On a blocked probe the object reverses and stays put this
                                    // frame. The sprite flips to match the new direction.
                                    objects[a].dx = objects[a].dx * -1;
                                    if(objects[a].dx < 0)
                                    {
                                        objects[a].flipX = true;
                                    }
                                    else
                                    {
                                        objects[a].flipX = false;
                                    }

                                }
                                else
                                {
                                    objects[a].positionx = tmpX;
                                    objects[a].positiony = objects[a].positiony;
                                }



                            }
                            else if (objects[a].typ == 3)
                            {

                                // falling block...
                                if (objects[a].status == 0)
                                {
                                    // Typ 3 cycle. Status 0 flies up and falls back under gravity.
                                    // Once below startPosY, status 1 pushes back up at 0.7 ×
                                    // player_acc until it passes startPosY.
                                    objects[a].dy += player_acc * delta * 0.3f;
                                    objects[a].positiony += objects[a].dy * delta;
                                    if (objects[a].positiony < objects[a].startPosY)
                                    {
                                        objects[a].status = 1;
                                    }
                                }
                                else if (objects[a].status == 1)
                                {
                                    objects[a].dy -= player_acc * delta * 0.7f;
                                    objects[a].positiony += objects[a].dy * delta;
                                    if (objects[a].positiony > objects[a].startPosY)
                                    {
                                        objects[a].positiony = objects[a].startPosY;
                                        // Snaps to the start height and relaunches upward at 12.5,
                                        // which restarts the cycle.
                                        objects[a].dy = 12.5f;
                                        objects[a].status = 0;
                                    }

                                }
                                // The sprite is upright while rising and flipped while falling.
                                if (objects[a].dy > 0)
                                {
                                    objects[a].flipY = false;
                                }
                                else
                                {
                                    objects[a].flipY = true;
                                }

                            }
                            else if (objects[a].typ == 15)
                            {

                                // floating platform...
                                float tmpX = objects[a].positionx + objects[a].dx * delta;

                                // Height follows the horizontal position, startPosY + sin(x/2).
                                // That is ±1 unit with one wave every 4π ≈ 12.6 units of x, e.g. x
                                // = π gives startPosY + 1. A blocked platform therefore keeps its
                                // height.
                                float tmpY = (float)(objects[a].startPosY + Math.Sin(tmpX / 2.0f));

                                float tmpY1 = tmpY + objects[a].height * 0.1f;
                                float tmpY2 = tmpY + objects[a].height * 0.9f;

                                int tmpCHeckX;
                                if (objects[a].dx > 0) tmpCHeckX = (int)(tmpX + 1.5f);
                                else tmpCHeckX = (int)(tmpX + 0.0f);


                                int py = (int)(mapHeight - tmpY1);
                                int py2 = (int)(mapHeight - tmpY2);

                                // do colision detection... 
                                if (getTileGID(tmpCHeckX, py, 1) != 0 || getTileGID(tmpCHeckX, py2, 1) != 0)
                                {
                                    objects[a].dx = objects[a].dx * -1;
                                    if (objects[a].dx < 0)
                                    {
                                        objects[a].flipX = true;
                                    }
                                    else
                                    {
                                        objects[a].flipX = false;
                                    }

                                }
                                else
                                {
                                    objects[a].positionx = tmpX;
                                    objects[a].positiony = tmpY;
                                }

                            }
                            else if (objects[a].typ == 24 && endbossActive == true)
                            {
                                float dist = imagePlayer.positionx - objects[a].positionx;
                                // The jump only starts from a state other than 1 (airborne) or 10
                                // (resting), and only within 10 units horizontally.
                                if (Math.Abs(dist) < 10.0f && objects[a].status != 1 && objects[a].status != 10) // Schildkröte wirft sich
                                {
                                    objects[a].status = 1;
                                    objects[a].dy = 10.7f;
                                    // Horizontal speed scales with the distance, so the jump lands
                                    // near the player's position, e.g. 8 units away gives dx 4.
                                    objects[a].dx = (dist * 0.5f);
                                }


                                if (objects[a].status == 1)
                                {
                                    //  object -> gravity + jump...
                                    objects[a].dy += player_acc * delta * 0.3f;
                                    objects[a].positiony += objects[a].dy * delta;


                                    float tmpY1 = objects[a].positiony + objects[a].height * 0.5f;
                                    int tmpCHeckX;
                                    float tmpX = objects[a].positionx + objects[a].dx * delta;
                                    // Moving right, the wall probe is 4 units ahead at mid-height.
                                    // Hitting a wall only zeroes dx; the fall continues.
                                    if (objects[a].dx > 0) tmpCHeckX = (int)(tmpX + 4.0f);
                                    else tmpCHeckX = (int)(tmpX + 0.0f);

                                    int tpy1 = (int)(mapHeight - tmpY1);

                                    if (getTileGID(tmpCHeckX, tpy1, 1) != 0)
                                    {
                                        objects[a].dx = 0;
                                    }
                                    else
                                    {
                                        objects[a].positionx = tmpX;
                                    }
                                }

                                if (objects[a].status == 10)
                                {
                                    //  object -> gravity + jump...
                                    objects[a].dy += player_acc * delta * 0.3f;
                                    objects[a].positiony += objects[a].dy * delta;
                                }

                                // stop on ground..
                                if (objects[a].positiony < objects[a].startPosY)
                                {
                                    objects[a].positionx = objects[a].positionx;
                                    objects[a].positiony = objects[a].startPosY;

                                    // Landing ends the jump with status 2, the state from which
                                    // the next proximity jump can start.
                                    if (objects[a].status == 1)
                                    {
                                        objects[a].status = 2;
                                    }
                                    // disappearTimer only runs down while resting on the ground,
                                    // so the pause starts at touchdown.
                                    if (objects[a].status == 10)
                                    {
                                        objects[a].disappearTimer -= delta;
                                        if (objects[a].disappearTimer < 0)
                                        {
                                            // Switching to 1 while already on the ground lands
                                            // again on the next frame and gives status 2. dy has
                                            // kept growing downward during the rest, so there is
                                            // no new jump.
                                            objects[a].status = 1;
                                        }
                                    }


                                }

                            }
                            else if (objects[a].typ == 25 && endbossActive == true)
                            {
                                // Status 10: gravity plus a countdown that runs whether or not the
                                // ground has been reached.
                                if (objects[a].status == 10) // Bein ist am drehen...
                                {

                                    //  object -> gravity + jump...
                                    objects[a].dy += player_acc * delta * 0.3f;
                                    objects[a].positiony += objects[a].dy * delta;

                                    objects[a].disappearTimer -= delta;
                                    if (objects[a].disappearTimer < 0)
                                    {
                                        // Setting checkpointID to 8 makes the swing branch below
                                        // pick the climbing speed at once, so this state always
                                        // ends with a climb.
                                        objects[a].checkpointID = 8;
                                        objects[a].status = 1;
                                    }

                                    // stop on ground..
                                    if (objects[a].positiony < objects[a].startPosY)
                                    {
                                        objects[a].positionx = objects[a].positionx;
                                        objects[a].positiony = objects[a].startPosY;
                                    }
                                }
                                else
                                {
                                    objects[a].positionx = objects[a].positionx + objects[a].dx * delta;
                                    objects[a].positiony = objects[a].positiony + objects[a].dy * delta;


                                    // chopper blades turns in both directions...
                                    if (objects[a].dx < 0 && objects[a].positionx < objects[a].startPosX - 8)
                                    {
                                        // checkpointID counts the reversals of the ±8 unit swing
                                        // around startPosX.
                                        objects[a].checkpointID++;
                                        objects[a].dx = -objects[a].dx;
                                    }
                                    if (objects[a].dx > 0 && objects[a].positionx > objects[a].startPosX + 8)
                                    {
                                        objects[a].checkpointID++;
                                        objects[a].dx = -objects[a].dx;
                                    }
                                    // After two reversals it sinks at 1.79 per second. The check
                                    // for more than 7 comes after and overrides it, so the eighth
                                    // reversal sends it back up.
                                    if (objects[a].checkpointID > 1)
                                    {
                                        objects[a].dy = -1.79f;
                                    }
                                    if (objects[a].checkpointID > 7)
                                    {
                                        objects[a].dy = 1.79f;
                                    }

                                    // Sinking stops 1 unit above startPosY and climbing stops 5
                                    // above. Reaching the top resets the count, so the cycle
                                    // repeats.
                                    if (objects[a].dy < 0 && objects[a].positiony < objects[a].startPosY + 1)
                                    {
                                        objects[a].dy = 0;
                                    }
                                    if (objects[a].dy > 0 && objects[a].positiony > objects[a].startPosY + 5)
                                    {
                                        objects[a].dy = 0;
                                        objects[a].checkpointID = 0;
                                    }

                                    objects[a].disappearTimer += delta;
                                    // Drops a typ 28 object from its centre every 0.75 s while
                                    // swinging.
                                    if (objects[a].disappearTimer > 0.75f)
                                    {
                                        newObject(28, objects[a].positionx + objects[a].width * 0.5f, objects[a].positiony + objects[a].height * 0.5f);
                                        objects[a].disappearTimer = 0;
                                    }
                                }

                            }
                            else if (objects[a].typ == 26 && endbossActive == true && imagePlayer.hit == false)
                            {
                                // typ2 = 1 marks that the first volley after this pause gets an
                                // extra third coconut.
                                if (objects[a].status == 10) // start pause...
                                {
                                    objects[a].disappearTimer -= delta;
                                    objects[a].typ2 = 1;
                                    if (objects[a].disappearTimer < 0)
                                    {
                                        objects[a].status = 0;
                                        // Starting the timer at 2.0 makes the first volley fire on
                                        // the next frame rather than after a full 2 s.
                                        objects[a].disappearTimer = 2.0f; // fire coconuts
                                    }
                                }
                                else
                                {
                                    objects[a].positionx = objects[a].positionx + objects[a].dx * delta;
                                    // Turns toward the player by sign only; the speed magnitude is
                                    // kept.
                                    if (objects[a].positionx < imagePlayer.positionx)
                                    {
                                        objects[a].dx = (float)Math.Abs(objects[a].dx);
                                    }
                                    else
                                    {
                                        objects[a].dx = -(float)Math.Abs(objects[a].dx);
                                    }

                                    // start coconut throw...
                                    objects[a].disappearTimer += delta;
                                    if (objects[a].disappearTimer > 2.0f)
                                    {
                                        // Throws from the front edge: the right edge when moving
                                        // right, the left edge otherwise.
                                        float TMPKOKOSDELTAX01 = objects[a].positionx;
                                        if (objects[a].dx > 0)
                                        {
                                            TMPKOKOSDELTAX01 = objects[a].positionx + objects[a].width;
                                        }
                                        // The index returned by newObject is used directly in
                                        // objects. If it is above a, the new coconut also moves in
                                        // this same pass.
                                        int newob = newObject(29, TMPKOKOSDELTAX01, objects[a].positiony + objects[a].height * 0.2f);
                                        // Aim scales with the horizontal distance and is capped at
                                        // ±8. A player 5 units right gives dx 5, and 20 units
                                        // right gives 8. The second coconut uses 0.9 × distance,
                                        // capped at ±6.
                                        objects[newob].dx = (imagePlayer.positionx - objects[a].positionx) * 1.0f;
                                        if (objects[newob].dx > 8.0f) objects[newob].dx = 8.0f;
                                        if (objects[newob].dx < -8.0f) objects[newob].dx = -8.0f;
                                        // Upward start speed 2.7. The second coconut gets 6.0, so
                                        // it flies higher and shorter.
                                        objects[newob].dy = 900.0f * 0.003f;
										
                                        newob = newObject(29, TMPKOKOSDELTAX01, objects[a].positiony + objects[a].height * 0.5f);
                                        objects[newob].dx = (imagePlayer.positionx - objects[a].positionx) * 0.9f;
                                        if (objects[newob].dx > 6.0f) objects[newob].dx = 6.0f;
                                        if (objects[newob].dx < -6.0f) objects[newob].dx = -6.0f;
                                        objects[newob].dy = 2000f * 0.003f;

                                        // After a pause, one more coconut is thrown almost
                                        // straight up (dy 10, dx within ±0.5) from the centre.
                                        if (objects[a].typ2 == 1)
                                        {
                                            objects[a].typ2 = 0;
                                            newob = newObject(29, objects[a].positionx + objects[a].width * 0.5f, objects[a].positiony + objects[a].height * 0.5f);
                                            objects[newob].dx = (imagePlayer.positionx - objects[a].positionx) * 0.1f;
                                            if (objects[newob].dx > 0.5f) objects[newob].dx = 0.5f;
                                            if (objects[newob].dx < -0.5f) objects[newob].dx = -0.5f;
                                            objects[newob].dy = 10.0f;
                                        }


                                        objects[a].disappearTimer = 0.0f;
                                    }
                                }
                            }
                            else if (objects[a].typ == 27 && endbossActive == true)
                            {
                                // Status 10 waits until disappearTimer runs out. Below startPosY
                                // it only stops moving and is not snapped back up.
                                if (objects[a].status == 10) // jump + wait on the ground...
                                {
                                    // gravity...
                                    objects[a].dy += player_acc * delta * 0.3f;
                                    objects[a].disappearTimer -= delta;
                                    if (objects[a].positiony < objects[a].startPosY)
                                    {
                                        objects[a].dy = 0.0f;
                                    }
                                    if (objects[a].disappearTimer < 0)
                                    {
                                        objects[a].dy = 3.5f;
                                        objects[a].status = 0;
                                    }
                                    objects[a].positiony += objects[a].dy * delta;
                                }
                                else
                                if (objects[a].status == 1) // simulate bomb jumping out of shell...
                                {
                                    // Status 1 is the dive: it moves at the −7.15 set at the
                                    // trigger with no gravity, and is stopped 1 unit below
                                    // startPosY.
                                    objects[a].positiony += objects[a].dy * delta;

                                    objects[a].disappearTimer += delta;
                                    // The 1.5 s counts from the start of the dive (the timer was
                                    // zeroed there), then it climbs at 3.5.
                                    if (objects[a].disappearTimer > 1.5f)
                                    {
                                        objects[a].dy = 3.5f;
                                        // start jump...
                                        objects[a].status = 0;
                                    }

                                    if (objects[a].dy < 0 && objects[a].positiony < objects[a].startPosY - 1)
                                    {
                                        objects[a].dy = 0;
                                    }

                                }
                                else
                                {
                                    // Any other status is the chase: it follows the player
                                    // horizontally and climbs until 5 units above startPosY.
                                    float tmpX = objects[a].positionx;
                                    objects[a].positionx = objects[a].positionx + objects[a].dx * delta;
                                    objects[a].positiony = objects[a].positiony + objects[a].dy * delta;
                                    if (objects[a].positionx < imagePlayer.positionx)
                                    {
                                        objects[a].dx = (float)Math.Abs(objects[a].dx);
                                    }
                                    else
                                    {
                                        objects[a].dx = -(float)Math.Abs(objects[a].dx);
                                    }

                                    // Dives when within 1 unit of the player horizontally.
                                    if(objects[a].positionx > imagePlayer.positionx-1.0f && objects[a].positionx < imagePlayer.positionx + 1.0f)
                                    {
                                        // start jump...
                                        objects[a].dy = -7.15f;
                                        objects[a].disappearTimer = 0;
                                        objects[a].status = 1;
                                    }

                                    if (objects[a].dy > 0 && objects[a].positiony > objects[a].startPosY + 5)
                                    {
                                        objects[a].dy = 0;
                                    }
                                }


                            }
                            else if (objects[a].typ == 28)
                            {
                                //  object -> gravity
                                objects[a].dy += player_acc * delta * 0.3f;
                                objects[a].positionx = objects[a].positionx;
                                objects[a].positiony += objects[a].dy * delta;
                                // Removed once below height 0, not below −height like other
                                // objects.
                                if (objects[a].positiony < 0)
                                {
                                    objects[a].visible = false;
                                }
                            }
                            else if (objects[a].typ == 29)
                            {
                                //  object -> gravity
                                objects[a].dy += player_acc * delta * 0.3f;
                                objects[a].positionx = objects[a].positionx + objects[a].dx * delta;
                                objects[a].positiony += objects[a].dy * delta;
                                if (objects[a].positiony < 0)
                                {
                                    objects[a].visible = false;
                                }
                            }
                            else if (objects[a].typ == 17) // fake bird...
                            {
                                //  object -> gravity
                                objects[a].dy += player_acc * delta * 0.3f;
                                objects[a].positionx = objects[a].positionx;
                                objects[a].positiony += objects[a].dy * delta;
                                // Status is recomputed every frame: 1 only while the player is
                                // within 4 units.
                                objects[a].status = 0; // wait

                                if (Math.Abs(imagePlayer.positionx - objects[a].positionx) < 4.0f)
                                {
                                    objects[a].status = 1;
                                    // While the player is close, each landing relaunches it at
                                    // 8.15, so it keeps hopping.
                                    if (objects[a].positiony < objects[a].startPosY)
                                    {
                                        objects[a].positionx = objects[a].positionx;
                                        objects[a].positiony = objects[a].startPosY;
                                        objects[a].dy = 8.15f;
                                    }
                                }
                                else
                                if (objects[a].positiony < objects[a].startPosY)
                                {
                                    objects[a].positionx = objects[a].positionx;
                                    objects[a].positiony = objects[a].startPosY;
                                }

                                // dx only records which side the player is on. This branch never
                                // moves x.
                                if (objects[a].positionx < imagePlayer.positionx)
                                {
                                    objects[a].dx = 1.0f;
                                }
                                else
                                {
                                    objects[a].dx = -1.0f;
                                }
                            }

                            // This starts a new if chain instead of continuing the one above. An
                            // object of an earlier type that also has isCollectableItem set
                            // therefore gets both updates in the same frame, while typ
                            // 4/7/8/31/38/16 never reach the collectable branch.
                            if (objects[a].typ == 4 || objects[a].typ == 7 || objects[a].typ == 8 || objects[a].typ == 31)
                            {// misc stuff...

                                // fake bomb/flyfrog...
                                float tmpX = objects[a].positionx;
                                float tmpY = objects[a].positiony;
                                float deltaX = objects[a].positionx + objects[a].dx * delta;
                                // Walls are probed at mid-height and the floor at 20% of the
                                // height below positiony.
                                float deltaY = objects[a].positiony + objects[a].height * 0.5f;
                                float deltaY2 = objects[a].positiony - objects[a].height * 0.2f;
                                float tmpxCheck;
                                float tmpxCheckFloor;
                                if (objects[a].dx > 0)
                                {
                                    // The probe is 0.75 past the next x whichever way the object
                                    // moves. The ±1.0 and −0.5 offsets below pick the side.
                                    tmpxCheck = deltaX + 0.75f;
                                    tmpxCheckFloor = deltaX + 0.75f;
                                }
                                else
                                {
                                    tmpxCheck = deltaX + 0.75f;
                                    tmpxCheckFloor = deltaX + 0.75f;
                                }
                                float py = mapHeight - deltaY;
                                float py2 = mapHeight - deltaY2;

                                // With no floor one unit to either side of the probe, the walker
                                // starts falling. An empty tile only directly under the probe is
                                // handled below by turning round instead, so it drops only over
                                // open air on both sides. The test needs dx != 0, so a falling
                                // walker (dx 0) skips it.
                                if (objects[a].dx != 0 && getTileGID(tmpxCheckFloor - 1.0f, py2, 1) == 0 && getTileGID(tmpxCheckFloor + 1.0f, py2, 1) == 0) // falling down...
                                {
                                    // Parks the walking speed in limitX1 while falling. The
                                    // landing code below copies it back into dx.
                                    objects[a].limitX1 = objects[a].dx;
                                    objects[a].dx = 0;
                                    objects[a].dy = -1.0f;
                                }
                                else
                                if (getTileGID(tmpxCheckFloor, py2, 1) == 0 || (((objects[a].dx > 0) && (getTileGID(tmpxCheck + 1.0f, py, 1) != 0 && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2 && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2Edge && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2LevelTile)) ||
                                    ((objects[a].dx < 0) && (getTileGID(tmpxCheck - 0.5f, py, 1) != 0 && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2 + 1) && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2Edge + 1) && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2LevelTile + 1)))
                                    ))
                                { // abort move...
                                    // The turn happens with no move this frame. It triggers on a
                                    // gap under the probe or on a wall at mid-height. Moving
                                    // right, const_IDSlope2, const_IDSlope2Edge and
                                    // const_IDSlope2LevelTile don't count as walls. Moving left,
                                    // the IDs one above each of those don't, so slopes can be
                                    // walked up.
                                    objects[a].dx = objects[a].dx * -1.0f;
                                    if (objects[a].dx < 0)
                                    {
                                        objects[a].flipX = true;
                                    }
                                    else
                                    {
                                        objects[a].flipX = false;
                                    }
                                }
                                else
                                {
                                    objects[a].positionx = deltaX;

                                    // check border collision floor...
                                    py = mapHeight - objects[a].positiony - 0.01f;
                                    // A solid tile at the feet lifts the walker to the top of that
                                    // tile. Example: mapHeight 20, y 3.0 gives py 16.99, Ceiling −
                                    // 0.01 stays 16.99, and y becomes 20 − 16 − tileDiffY = 4 −
                                    // tileDiffY.
                                    if (getTileGID2(tmpxCheck, py, 1) != 0)
                                    {
                                        // check tile0
                                        py = (float)Math.Ceiling(py) - 0.01f;
                                        int tmpgid = getTileGID(tmpxCheck, py, 1);
                                        objects[a].positiony = mapHeight - (int)(py) - tileDiffY; // border
                                    }
                                    else if ((getTileGID2(tmpxCheck, py + 1.0f, 1) >= const_IDSlope1 && getTileGID2(tmpxCheck, py + 1.0f, 1) <= (const_IDSlope1 + 7)) ||
                                        (getTileGID2(tmpxCheck, py + 1.0f, 1) >= const_IDSlope2 && getTileGID2(tmpxCheck, py + 1.0f, 1) <= (const_IDSlope2 + 1)))
                                    { // check tile1
                                        // When the tile one row below the feet is one of the slope
                                        // IDs (const_IDSlope1..+7 or const_IDSlope2..+1), the
                                        // walker is pulled down onto it so it stays in contact
                                        // going downhill. With mapHeight 20 and y 3.0 this gives 3
                                        // − tileDiffY.
                                        py = (float)Math.Ceiling(py + 1.0f) - 0.01f;
                                        int tmpgid = getTileGID(tmpxCheck, py, 1);
                                        objects[a].positiony = mapHeight - (int)(py) - tileDiffY; // border
                                    }
                                    else if (objects[a].positiony - (int)Math.Floor(objects[a].positiony) < 0.02f)
                                    {
                                        // Removes float drift only when y is less than 0.02 above
                                        // a whole number, e.g. 5.015 becomes 5. Larger fractions
                                        // are left alone.
                                        objects[a].positiony = (int)Math.Floor(objects[a].positiony);
                                    }
                                }

                                // Falling under gravity until a solid tile is found below x + 0.5.
                                if (objects[a].dy < 0)
                                {
                                    //  object -> gravity...
                                    objects[a].dy += player_acc * delta * 0.3f;

                                    tmpX = objects[a].positionx;
                                    objects[a].positionx = objects[a].positionx;
                                    objects[a].positiony = objects[a].positiony + objects[a].dy * delta;

                                    tmpY = objects[a].positiony;
                                    tmpxCheck = (int)(objects[a].positionx + 0.5f);
                                    py = (int)(mapHeight - tmpY);
                                    if (getTileGID(tmpxCheck, py, 1) != 0)
                                    {
                                        objects[a].positionx = objects[a].positionx;
                                        // Lands on top of the solid tile reached. Example:
                                        // mapHeight 20, y falling to 2.7 gives row 17 and y
                                        // becomes 3.
                                        objects[a].positiony = mapHeight - py;
                                        objects[a].dy = 0;
                                        // Restores the walking speed saved when the fall began.
                                        objects[a].dx = objects[a].limitX1;
                                    }
                                }
                            }
                            else if (objects[a].typ == 38)
                            {// misc stuff...

                                // fake bomb/flyfrog...
                                float tmpX = objects[a].positionx;
                                float tmpY = objects[a].positiony;
                                float deltaX = objects[a].positionx + objects[a].dx * delta;
                                float deltaY = objects[a].positiony + objects[a].height * 0.5f;
                                float deltaY2 = objects[a].positiony - objects[a].height * 0.2f;
                                float tmpxCheck;
                                float tmpxCheckFloor;
                                if (objects[a].dx > 0)
                                {
                                    tmpxCheck = deltaX + 0.75f;
                                    tmpxCheckFloor = deltaX + 0.75f;
                                }
                                else
                                {
                                    tmpxCheck = deltaX + 0.75f;
                                    tmpxCheckFloor = deltaX + 0.75f;
                                }
                                float py = mapHeight - deltaY;
                                float py2 = mapHeight - deltaY2;

                                if (objects[a].dx != 0 && getTileGID(tmpxCheckFloor - 1.0f, py2, 1) == 0 && getTileGID(tmpxCheckFloor + 1.0f, py2, 1) == 0) // falling down...
                                {
                                    objects[a].limitX1 = objects[a].dx;
                                    objects[a].dx = 0;
                                    objects[a].dy = -1.0f;
                                }
                                else
                                if (getTileGID(tmpxCheckFloor, py2, 1) == 0 || (((objects[a].dx > 0) && (getTileGID(tmpxCheck + 1.0f, py, 1) != 0 && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2 && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2Edge && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2LevelTile)) ||
                                    ((objects[a].dx < 0) && (getTileGID(tmpxCheck - 0.5f, py, 1) != 0 && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2 + 1) && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2Edge + 1) && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2LevelTile + 1)))
                                    ))
                                { // abort move...
                                    // The gorilla stops at walls and edges instead of turning. The
                                    // acceleration below starts it moving again.
                                    objects[a].dx = 0.0f;
                                    if (objects[a].dx < 0)
                                    {
                                        objects[a].flipX = true;
                                    }
                                    else
                                    {
                                        objects[a].flipX = false;
                                    }
                                }
                                else
                                {
                                    objects[a].positionx = deltaX;

                                    // check border collision floor...
                                    py = mapHeight - objects[a].positiony - 0.01f;
                                    if (getTileGID2(tmpxCheck, py, 1) != 0)
                                    {
                                        // check tile0
                                        py = (float)Math.Ceiling(py) - 0.01f;
                                        int tmpgid = getTileGID(tmpxCheck, py, 1);
                                        objects[a].positiony = mapHeight - (int)(py) - tileDiffY; // border
                                    }
                                    else if ((getTileGID2(tmpxCheck, py + 1.0f, 1) >= const_IDSlope1 && getTileGID2(tmpxCheck, py + 1.0f, 1) <= (const_IDSlope1 + 7)) ||
                                        (getTileGID2(tmpxCheck, py + 1.0f, 1) >= const_IDSlope2 && getTileGID2(tmpxCheck, py + 1.0f, 1) <= (const_IDSlope2 + 1)))
                                    { // check tile1
                                        py = (float)Math.Ceiling(py + 1.0f) - 0.01f;
                                        int tmpgid = getTileGID(tmpxCheck, py, 1);
                                        objects[a].positiony = mapHeight - (int)(py) - tileDiffY; // border
                                    }
                                    else if (objects[a].positiony - (int)Math.Floor(objects[a].positiony) < 0.02f)
                                    {
                                        objects[a].positiony = (int)Math.Floor(objects[a].positiony);
                                    }



                                }


                                //// GORILLA -> LOOK AT PLAYER...
                                if (objects[a].positionx < imagePlayer.positionx)
                                {
                                    // Accelerates toward the player at 1.5 units/s², capped at ±5,
                                    // e.g. from rest it reaches the cap after about 3.3 s.
                                    objects[a].dx += delta * 1.5f;
                                    if (objects[a].dx > 5.0f)
                                    {
                                        objects[a].dx = 5.0f;
                                    }
                                }
                                else
                                {
                                    objects[a].dx -= delta * 1.5f;
                                    if (objects[a].dx < -5.0f)
                                    {
                                        objects[a].dx = -5.0f;
                                    }
                                }

                                if (objects[a].dy < 0)
                                {
                                    //  object -> gravity...
                                    objects[a].dy += player_acc * delta * 0.3f;

                                    tmpX = objects[a].positionx;
                                    objects[a].positionx = objects[a].positionx;
                                    objects[a].positiony = objects[a].positiony + objects[a].dy * delta;

                                    tmpY = objects[a].positiony;
                                    tmpxCheck = (int)(objects[a].positionx + 0.5f);
                                    py = (int)(mapHeight - tmpY);
                                    if (getTileGID(tmpxCheck, py, 1) != 0)
                                    {
                                        objects[a].positionx = objects[a].positionx;
                                        objects[a].positiony = mapHeight - py;
                                        objects[a].dy = 0;
                                        objects[a].dx = objects[a].limitX1;
                                    }
                                }

                            }
                            else if (objects[a].typ == 16)
                            {

                                // jumping bomb...
                                if (objects[a].dx != 0 && Math.Abs(imagePlayer.positionx - objects[a].positionx) < 15.0f) // bomb attack...
                                {
                                    // The bomb only advances while it has a speed and the player
                                    // is within 15 units. Otherwise it stays where it is unless
                                    // falling.
                                    float tmpX = objects[a].positionx;
                                    float tmpY = objects[a].positiony;
                                    float deltaX = objects[a].positionx + objects[a].dx * delta;
                                    float deltaY = objects[a].positiony + objects[a].height * 0.5f;
                                    float deltaY2 = objects[a].positiony - objects[a].height * 0.5f;
                                    float tmpxCheck;
                                    if (objects[a].dx > 0)
                                        tmpxCheck = deltaX + 0.75f;
                                    else
                                        tmpxCheck = deltaX + 0.75f;
                                    float py = mapHeight - deltaY;

                                    if (objects[a].dx > 0 && (getTileGID(tmpxCheck + 1.0f, py, 1) != 0 && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2 && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2Edge && getTileGID(tmpxCheck + 1.0f, py, 1) != const_IDSlope2LevelTile) ||
                                        objects[a].dx < 0 && (getTileGID(tmpxCheck - 0.5f, py, 1) != 0 && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2 + 1) && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2Edge + 1) && getTileGID(tmpxCheck - 0.5f, py, 1) != (const_IDSlope2LevelTile + 1))
                                        )
                                    { // abort move...
                                        objects[a].dx = objects[a].dx * -1.0f;
                                        if (objects[a].dx < 0)
                                        {
                                            objects[a].flipX = true;
                                        }
                                        else
                                        {
                                            objects[a].flipX = false;
                                        }
                                    }
                                    else
                                    {
                                        objects[a].positionx = deltaX;

                                        // check border collision floor...
                                        py = mapHeight - objects[a].positiony - 0.01f;
                                        if (getTileGID2(tmpxCheck, py, 1) != 0)
                                        {
                                            // check tile0
                                            py = (float)Math.Ceiling(py) - 0.01f;
                                            int tmpgid = getTileGID(tmpxCheck, py, 1);
                                            objects[a].positiony = mapHeight - (int)(py) - tileDiffY; // border
                                        }
                                        else if ((getTileGID2(tmpxCheck, py + 1.0f, 1) >= const_IDSlope1 && getTileGID2(tmpxCheck, py + 1.0f, 1) <= (const_IDSlope1 + 7)) || (getTileGID2(tmpxCheck, py + 1.0f, 1) >= const_IDSlope2 && getTileGID2(tmpxCheck, py + 1.0f, 1) <= (const_IDSlope2 + 1)))
                                        { // check tile1
                                            py = (float)Math.Ceiling(py + 1.0f) - 0.01f;
                                            int tmpgid = getTileGID(tmpxCheck, py, 1);
                                            objects[a].positiony = mapHeight - (int)(py) - tileDiffY; // border
                                        }
                                        else if (objects[a].positiony - (int)Math.Floor(objects[a].positiony) < 0.02f)
                                        {
                                            objects[a].positiony = (int)Math.Floor(objects[a].positiony);
                                        }
                                    }

                                    // Checks the tile half a height below positiony at the next
                                    // column. The column is shifted by one when moving left. With
                                    // none there it starts falling; dx is then 0, so the fall
                                    // branch below runs until landing restores dx.
                                    tmpY = objects[a].positiony - objects[a].height * 0.5f;
                                    tmpxCheck = (int)(deltaX);
                                    if (objects[a].dx < 0) tmpxCheck++;
                                    py = (int)(mapHeight - tmpY);
                                    if (getTileGID2(tmpxCheck, py, 1) == 0)
                                    {
                                        objects[a].limitX1 = objects[a].dx;
                                        objects[a].dx = 0;
                                        objects[a].dy = -1.0f;
                                    }
                                }
                                else
                                if (objects[a].dy < 0)
                                {
                                    //  object -> gravity...
                                    objects[a].dy += player_acc * delta * 0.3f;

                                    float tmpX = objects[a].positionx;
                                    objects[a].positionx = objects[a].positionx;
                                    objects[a].positiony = objects[a].positiony + objects[a].dy * delta;

                                    float tmpY = objects[a].positiony;
                                    int tmpxCheck = (int)(objects[a].positionx + 0.5f);
                                    int py = (int)(mapHeight - tmpY);
                                    if (getTileGID(tmpxCheck, py, 1) != 0)
                                    {
                                        objects[a].positionx = objects[a].positionx;
                                        objects[a].positiony = mapHeight - py;
                                        objects[a].dy = 0;
                                        objects[a].dx = objects[a].limitX1;
                                    }
                                }
                            }
                            else if (objects[a].isCollectableItem == true)
                            {
                                //  object -> gravity + jump...
                                objects[a].dy += player_acc * delta * 0.3f;
                                // Horizontal speed is scaled by 5.7 here and in the probe below.
                                objects[a].positionx += objects[a].dx * delta * 5.7f;
                                objects[a].positiony += objects[a].dy * delta;

                                // check collision - x axis...
                                if (objects[a].dx != 0)
                                {
                                    // The wall probe looks one step past the position already
                                    // reached. A hit only reverses dx, without moving back.
                                    float tmpX = objects[a].positionx + objects[a].dx * delta * 5.7f;
                                    float tmpY1 = objects[a].positiony + objects[a].height * 0.5f;

                                    int tmpCHeckX;
                                    if (objects[a].dx > 0) tmpCHeckX = (int)(tmpX + 1.5f);
                                    else tmpCHeckX = (int)(tmpX + 0.0f);

                                    int py = (int)(mapHeight - tmpY1);

                                    if (getTileGID(tmpCHeckX, py, 1) != 0)
                                    {
                                        objects[a].dx = -objects[a].dx;
                                    }
                                }
                                if (objects[a].dy < 0)
                                {
                                    float tmpY = objects[a].positiony;

                                    int tmpxCheck = (int)(objects[a].positionx + 0.5f);
                                    int py = (int)(mapHeight - tmpY);
                                    if (getTileGID(tmpxCheck, py, 1) != 0)
                                    {
                                        objects[a].positionx = objects[a].positionx;
                                        objects[a].positiony = mapHeight - py;
                                        objects[a].dy = 0;

                                    }
                                }
                            }
                            else if (objects[a].typ == 9)
                            { // special enemy type -> linear moving platform...
                                // A nonzero dy makes it a vertical mover; otherwise it moves
                                // horizontally. Both run at 1.8 × speed.
                                if (objects[a].dy != 0)
                                {
                                    objects[a].positionx = objects[a].positionx;
                                    objects[a].positiony = objects[a].positiony + delta * 1.8f * objects[a].dy;
                                    // limitY1 is the upper bound and limitY2 the lower. Reversal
                                    // happens after passing a bound, so it can overshoot by one
                                    // step.
                                    if (objects[a].dy > 0 && objects[a].positiony > objects[a].limitY1)
                                    {
                                        objects[a].dy = -objects[a].dy;
                                    }
                                    else
                                    if (objects[a].dy < 0 && objects[a].positiony < objects[a].limitY2)
                                    {
                                        objects[a].dy = -objects[a].dy;
                                    }
                                }
                                else
                                {
                                    objects[a].positionx = objects[a].positionx + delta * 1.8f * objects[a].dx;
                                    objects[a].positiony = objects[a].positiony;
                                    // A player standing on this platform (matched by array index)
                                    // is moved by the same horizontal step. The vertical mode does
                                    // not move the player here.
                                    if (imagePlayer.standingOnPlatform == a)
                                    {
                                        imagePlayer.positionx = imagePlayer.positionx + delta * 1.8f * objects[a].dx;
                                    }
                                    if (objects[a].dx > 0 && objects[a].positionx > objects[a].limitX2)
                                    {
                                        objects[a].dx = -objects[a].dx;
                                    }
                                    else
                                    if (objects[a].dx < 0 && objects[a].positionx < objects[a].limitX1)
                                    {
                                        objects[a].dx = -objects[a].dx;
                                    }
                                }
                            }
                            else if (objects[a].typ == 10)
                            {// special enemy type -> linear moving platform...
                                // animTimer is a phase from 0 to 5 advanced by dx (±1), so one
                                // sweep takes 5 s before dx flips.
                                objects[a].animTimer += objects[a].dx * delta;
                                if (objects[a].animTimer > 5)
                                {
                                    objects[a].animTimer = 5;
                                    objects[a].dx = -1;
                                }
                                else
                                if (objects[a].animTimer < 0)
                                {
                                    objects[a].animTimer = 0;
                                    objects[a].dx = 1;
                                }
                                // The eased phase scales a 90° arc starting at 225°. With y up,
                                // 270° points straight down from startPos, so the platform hangs
                                // length below it and swings to either side.
                                float xt = EaseCubicInOutGetPercentage(objects[a].animTimer, 5.0f) * 90.0f + 225.0f;
                                float r = objects[a].length;
                                float xx = (float)(r * Math.Cos(DegreesToRadians(xt)) + objects[a].startPosX);
                                float yy = (float)(r * Math.Sin(DegreesToRadians(xt)) + objects[a].startPosY);
                                objects[a].degrees = -(xt + 90.0f);
                                // Writes the same rotation into the object two slots further on,
                                // so a typ 10 object must never sit in either of the last two
                                // array slots, or this index runs past the end of objects.
                                objects[a + 2].degrees = objects[a].degrees;

                                objects[a].positionx = xx;
                                objects[a].positiony = yy;
                            }
                            else if (objects[a].typ == 30) // special enemy type -> linear moving platform...
                            {
                                objects[a].positiony = objects[a].positiony + objects[a].dy * delta;
                                // Once more than 3 units above its start, it disappears for good.
                                if (objects[a].positiony > objects[a].startPosY + 3.0f)
                                {
                                    objects[a].visible = false;
                                    // maxEnergy and energy serve as the tile column and row here.
                                    // Three stacked tiles are set to const_IDDoor2.
                                    setTileGID(objects[a].maxEnergy, objects[a].energy, 1, const_IDDoor2);
                                    setTileGID(objects[a].maxEnergy, objects[a].energy - 1.0f, 1, const_IDDoor2);
                                    setTileGID(objects[a].maxEnergy, objects[a].energy - 2.0f, 1, const_IDDoor2);
                                }

                            }
                            else if (objects[a].typ == 32) // special enemy type -> moving enemy (pig) 
                            {
                                float tmpX = objects[a].positionx + objects[a].dx * delta;
                                float tmpY = objects[a].positiony + objects[a].height * 0.1f;
                                float tmpY2 = objects[a].positiony + objects[a].height * 0.9f;
                                int tmpCHeckX;
                                if (objects[a].dx > 0) tmpCHeckX = (int)(tmpX + 1.5f);
                                else tmpCHeckX = (int)(tmpX + 0.0f);

                                int py = (int)(mapHeight - tmpY);
                                int py2 = (int)(mapHeight - tmpY2);

                                // do colision detection... 
                                if (getTileGID(tmpCHeckX, py, 1) != 0 || getTileGID(tmpCHeckX, py2, 1) != 0)
                                {
                                    objects[a].dx = objects[a].dx * -1;
                                    if (objects[a].dx < 0)
                                    {
                                        objects[a].flipX = true;
                                    }
                                    else
                                    {
                                        objects[a].flipX = false;
                                    }
                                }
                                else
                                {
                                    objects[a].positionx = tmpX;
                                    objects[a].positiony = objects[a].positiony;
                                }
                            }
                            else if (objects[a].typ == 33)
                            { // special enemy type -> UP/DOWN moving enemy (pig) 
                                // Moves vertically. Collisions are probed at ±30% of the width.
                                float tmpY = objects[a].positiony + objects[a].dy * delta;
                                float tmpX1 = objects[a].positionx - objects[a].width * 0.3f;
                                float tmpX2 = objects[a].positionx + objects[a].width * 0.3f;
                                int tmpCHeckY;
                                // Moving up, the probe row is 2 units above positiony; moving down
                                // it is 1 unit above.
                                if (objects[a].dy > 0) tmpCHeckY = mapHeight - (int)(tmpY + 2);
                                else tmpCHeckY = mapHeight - (int)(tmpY + 1);

                                int px1 = (int)(tmpX1);
                                int px2 = (int)(tmpX2);

                                // do colision detection... 
                                if (getTileGID(px1, tmpCHeckY, 1) != 0 || getTileGID(px2, tmpCHeckY, 1) != 0 || getTileGID(px1, tmpCHeckY, 2) != const_IDWater || getTileGID(px2, tmpCHeckY, 2) != const_IDWater)
                                {
                                    // It reverses on a solid tile or when either probe leaves
                                    // const_IDWater on layer 2, which keeps it inside water.
                                    objects[a].dy = objects[a].dy * -1;

                                }
                                else
                                {
                                    objects[a].positiony = tmpY;
                                }
                            }
                            else
                            if (objects[a].typ == 34)
                            {
                                // fish bullet
                                float tmpXr = objects[a].positionx - objects[a].dx * delta;
                                float tmpY1 = objects[a].positiony + objects[a].height * 0.1f;
                                float tmpY2 = objects[a].positiony + objects[a].height * 0.9f;
                                // Moves by −dx, so a positive dx travels left. It disappears on
                                // the first solid tile it reaches.
                                int tmpCHeckX = (int)(tmpXr);

                                int py = (int)(mapHeight - tmpY1);
                                int py2 = (int)(mapHeight - tmpY2);

                                // do colision detection... 
                                if (getTileGID(tmpCHeckX, py, 1) != 0 || getTileGID(tmpCHeckX, py2, 1) != 0)
                                {
                                    objects[a].visible = false;
                                }
                                else
                                {
                                    objects[a].positionx = tmpXr;
                                    objects[a].positiony = objects[a].positiony;
                                }
                            }
                            else
                            if (objects[a].typ == 35)
                            {
                                // fish -> throw bullets
                                objects[a].dx -= delta;
                                // dx serves as a reload timer. The fish shoots while the player is
                                // within 15 tiles on either side.
                                if (Math.Abs(objects[a].positionx - imagePlayer.positionx) < 15.0f && objects[a].dx < 0)
                                {
                                    // throw bullet...
                                    newObject(34, objects[a].positionx, objects[a].positiony - 0.2f);
                                    // Next shot after 2 s.
                                    objects[a].dx = 2.0f;
                                }
                            }
                            else
                            if (objects[a].typ == 36) // special enemy type -> fun platform for testing...
                            {
                                //  object -> gravity + jump...
                                objects[a].positiony += objects[a].dy * delta;
                                // Bobs between 1.5 above and below startPosY, accelerating back at
                                // 2 units/s² with speed capped at 2.5.
                                if (objects[a].positiony > objects[a].startPosY + 1.5f)
                                {
                                    objects[a].dy -= 2.0f * delta;
                                    if (objects[a].dy < -2.5f)
                                    {
                                        objects[a].dy = -2.5f;
                                    }
                                }
                                else
                                    if (objects[a].positiony < objects[a].startPosY - 1.5f)
                                {
                                    objects[a].dy += 2.0f * delta;
                                    if (objects[a].dy > 2.5f)
                                    {
                                        objects[a].dy = 2.5f;
                                    }
                                }

                                if (objects[a].positionx > imagePlayer.positionx)
                                {
                                    objects[a].flipX = true;
                                }
                                else
                                {
                                    objects[a].flipX = false;
                                }
                            }
                            else
                            if (objects[a].typ == 40) // penguin flips
                            {
                                // Spins at 100° per second per unit of dx.
                                objects[a].degrees = objects[a].degrees + delta * 100.0f * objects[a].dx;
                            }
                        }
                    }
                }
            }
        }
    }
}
