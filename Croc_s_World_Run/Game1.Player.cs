/*
 * Moves the player through the tile map once per frame and resolves collisions, in a world where y
 * grows upward and tile rows are found as mapHeight minus y. movePlayer runs in a fixed order: it
 * picks gravity for land or water mode, moves sideways against wall, bridge and slope tiles, then
 * moves vertically against floors or ceilings, and finally sticks the player to a moving platform.
 * It shares game-wide state with the rest of Game1, mainly imagePlayer, objects, wallJumpPossible
 * and the tileDiffX/tileDiffY values read after getTileGID calls. Landing on spikes costs one
 * upgrade or the player's life, and bumping blocks from below spawns items through
 * destroyStoneBlock. initObjects and initReplay reset this state, and only initReplay clears the
 * player's upgrades.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



using System.Net.Http;
using System.Xml.Serialization;
using Crocs_World_Run;

namespace Croc_s_World_Run {
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Game {

        /// <summary>
        /// Converts degrees to radians by scaling with pi/180, so 180 becomes pi.
        /// </summary>
        public double DegreesToRadians(double angle) {
            return (Math.PI / 180) * angle;
        }
        /// <summary>
        /// Inverse of DegreesToRadians; calcAngle uses it to turn Math.Atan results into degrees.
        /// </summary>
        double RadianToDegree(double angle) {
            return angle * (180.0 / Math.PI);
        }

        /// <summary>
        /// Returns a whole-degree heading from point 1 to point 2, measured clockwise from the
        /// direction of decreasing y. A point straight toward smaller y gives 0, toward larger x
        /// gives 90, toward larger y gives 180 and toward smaller x gives 270. Fractions are cut
        /// off by the int cast, so 44.9 becomes 44.
        /// </summary>
        int calcAngle( float x1, float y1, float x2, float y2 )
        {
            int angle;

            // The four axis-aligned cases are handled first so the Atan branches below never
            // divide by a zero y difference.
            if(y1 - y2 == 0 && x1 > x2)
            { 
                angle = 270;    
                return angle;   
            } 
            else if(y1 - y2 == 0 && x1 < x2)
            { 
                angle = 90;     
                return angle;   
            } 
            else if(x1 - x2 == 0 && y1 < y2)
            { 
                angle = 180;    
                return angle;   
            }
            else if(x1 - x2 == 0 && y1 > y2)
            { 
                angle = 0;      
                return angle;   
            }
            else if(x2>=x1 && y2<=y1)
            {
                // Quadrant with larger x and smaller y gives 0 to 90; for example (0,10) to (10,0)
                // gives atan(10/10) = 45.
                angle = (int)RadianToDegree(Math.Atan(((x2-x1) / (y1-y2))));
                return angle;
            }
            else if(x2>=x1 && y2>=y1)
            {
                // Larger x and larger y gives 90 to 180; for example (0,0) to (10,10) gives 180 -
                // 45 = 135.
                angle = (int)(180 - RadianToDegree(Math.Atan(((x2-x1) / (y2-y1)))));
                return angle;
            }
            else if(x2<=x1 && y2<=y1)
            {
                // Smaller x and smaller y gives 270 to 360; for example (10,10) to (0,0) gives 360
                // - 45 = 315.
                angle = (int)(360 - RadianToDegree(Math.Atan(((x1-x2) / (y1-y2)))));
                return angle;
            }
            else
            {
                // Remaining quadrant, smaller x and larger y, gives 180 to 270; for example (10,0)
                // to (0,10) gives 180 + 45 = 225.
                angle = (int)(180 + RadianToDegree(Math.Atan(((x1-x2) / (y2-y1)))));
                return angle;
            }
        }

        /// <summary>
        /// Advances the player by delta seconds. Horizontal speed is dx times 5.7, and vertical
        /// speed is applied twice over as 2 * dy * delta. Each axis is tested against layer 1 tiles
        /// before the position is committed, and a blocked move snaps the player to the tile edge.
        /// While the player is hit, only a plain fall without collision is applied.
        /// </summary>
        void movePlayer( float delta )
        {
            // Movement and collisions run only in gamestate 1 or 4 and only while the player is
            // not hit.
            if(imagePlayer.hit == false && (gamestate == 1 || gamestate == 4))
            {
                // The position from before this frame's move is saved in shared fields for code
                // outside this method.
                oldPlayerX = imagePlayer.positionx;
                oldPlayerY = imagePlayer.positiony;

                // Holds the sideways distance for this frame; its sign follows dx, so it is
                // negative when moving left.
                float stepX = imagePlayer.dx * 5.7f * delta;

                float newY = 0;
                float newX = 0;


                // wallJumpPossible still holds last frame's value here, because it is cleared
                // further down. While airborne against a wall, a cloud particle is spawned every
                // 0.1 seconds, offset 1.5 to the right when facing right.
                if( wallJumpPossible == true && imagePlayer.lockJump == true )
                {		
                    timerCloudCreate -= delta;
                    if(timerCloudCreate < 0)
                    {
                        timerCloudCreate = 0.1f;
                        float cloudX = imagePlayer.positionx;
                        if(imagePlayer.dx > 0)
                            cloudX = imagePlayer.positionx  + 1.5f;
                        newParticleClouds(cloudX, imagePlayer.positiony, 0, 0, 0, 0);
                    }
                }
                // Mode 0 is land movement; the else branch is water, which mode 1 stands for in
                // the water check below.
                if(imagePlayer.mode == 0)
                {

                    // Gravity: player_acc is -36 after initObjects, so dy drops by 10.8 per
                    // second, and negative dy means falling.
                    imagePlayer.dy = imagePlayer.dy + player_acc * delta * 0.3f;
                    // Sliding against a wall caps the fall speed at -2 before the wall test below
                    // decides whether a wall jump stays possible.
                    if(wallJumpPossible == true)
                        if(imagePlayer.dy < -2.0f)
                            imagePlayer.dy = -2.0f;


                    // When hashButton3 is 0 while rising, three times more gravity is added, so
                    // the total pull is four times normal and the jump ends sooner.
                    if(hashButton3 == 0)
                        if(imagePlayer.dy > 0.0f)
                        {
                            imagePlayer.dy = imagePlayer.dy + player_acc * 3.0f * delta * 0.3f;
                        }
                }
                else
                {
                    // Bubbles rise from the side of the sprite the player faces, at 80 percent of
                    // the width facing right and 20 percent facing left.
                    imagePlayer.bubbleTimer -= delta;
                    if(imagePlayer.bubbleTimer < 0)
                    {
                        if(imagePlayer.flipX == false)
                        {
                            newParticle(imagePlayer.positionx + (imagePlayer.width * 0.8f) , imagePlayer.positiony + (imagePlayer.height * 0.5f), 1.0f, (0.0f), 9, 0);
                        }
                        else
                        {
                            newParticle(imagePlayer.positionx + (imagePlayer.width * 0.2f) , imagePlayer.positiony + (imagePlayer.height * 0.5f), 1.0f, (0.0f), 9, 0);
                        }
                        // The next bubble comes after a random wait between 0.5 and 1.0 seconds.
                        imagePlayer.bubbleTimer = (float)(0.5f + generator.NextDouble() * 0.5f);
                    }
                    // Jumping is always allowed in water.
                    imagePlayer.lockJump = false;
                    // Upward speed is damped at 4.5 times the gravity rate. Otherwise dy is
                    // replaced each frame rather than accumulated, so the player sinks at a steady
                    // speed; with player_acc -36 and delta 1/60, dy is -1.2.
                    if(imagePlayer.dy > 0.0f)
                        imagePlayer.dy = imagePlayer.dy + player_acc * 15f * delta * 0.3f;
                    else
                        imagePlayer.dy = player_acc * delta * 2;
                }


                // Cleared here and set again only if the horizontal test below finds a wall while
                // the player is airborne.
                wallJumpPossible = false;

                // newY is only a candidate; the vertical collision test below decides whether it
                // is applied.
                newY = imagePlayer.positiony + 2.0f * imagePlayer.dy * delta;


                // A timer of exactly 0 still enters once, goes negative and restores full opacity,
                // after which the block is skipped until the timer is set again.
                if(imagePlayer.invincibleTimer >= 0)
                {
                    imagePlayer.invincibleTimer -= delta;

                    // Random alpha each frame makes the player flicker while invincible.
                    imagePlayer.opacity = generator.Next(255);

                    if(imagePlayer.invincibleTimer <= 0)
                    {
                        imagePlayer.opacity = 255;
                        imagePlayer.hasInvincibleShield = false;
                    }			
                }
                // Water is tested on layer 2 at half a tile right of positionx and 0.2 above the
                // feet.
                float playerX = imagePlayer.positionx + 0.5f;
                float waterCheckY;
                // Converts world y, which grows upward, into a tile row that grows downward.
                waterCheckY = mapHeight - imagePlayer.positiony - 0.2f;
                if(imagePlayer.mode == 1)
                {
                    // Leaving water: no layer 2 tile at the probe switches to land mode, marks the
                    // player airborne and keeps 75 percent of the vertical speed.
                    if(getTileGID(playerX, waterCheckY, 2) == 0)
                    {
                        imagePlayer.mode = 0;
                        // set jump wait to 0 until falling down again
                        imagePlayer.lockJump = true;
                        // The exit position is applied at once; the vertical section below may
                        // still overwrite it from the same newY.
                        imagePlayer.dy = imagePlayer.dy * 0.75f;


                        imagePlayer.positiony = newY;
                    }
                }
                else if(imagePlayer.mode == 0)
                {
                    // Only the exact water tile ID switches to water mode; other layer 2 tiles
                    // leave the mode unchanged.
                    if(getTileGID(playerX, waterCheckY, 2) == const_IDWater)
                    {
                        imagePlayer.mode = 1;
                    }
                }


                if(imagePlayer.dx < 0.0f)
                {
                    // Three probe heights, at 10, 50 and 90 percent of the sprite height, stand
                    // for the feet, middle and head.
                    float footY = imagePlayer.positiony + (imagePlayer.height * 0.1f);
                    float midY = imagePlayer.positiony + (imagePlayer.height * 0.5f);
                    float headY = imagePlayer.positiony + (imagePlayer.height * 0.9f);


                    // The left edge of the map clamps the move at x = 0.
                    newX = imagePlayer.positionx + stepX;
                    if(newX < 0.0f)
                    {
                        newX = 0.0f;
                    }
                    // The left probe sits a quarter tile inside positionx.
                    float playerX1 = newX + 0.25f;
                    float footRow = mapHeight - footY;
                    float midRow = mapHeight - midY;
                    float headRow = mapHeight - headY;

                    // Debug markers 2 to 4 show the three probe points, turned back into world y
                    // by mapHeight minus the row.
                    debugObjects[2].positionx = playerX1;
                    debugObjects[2].positiony = mapHeight - footRow;
                    debugObjects[2].visible = true;

                    debugObjects[3].positionx = playerX1;
                    debugObjects[3].positiony = mapHeight - midRow;
                    debugObjects[3].visible = true;

                    debugObjects[4].positionx = playerX1;
                    debugObjects[4].positiony = mapHeight - headRow;
                    debugObjects[4].visible = true;

                    imagePlayer.flipX = true;
                    // Bridges never block sideways movement, so any bridge tile at any probe
                    // height lets the move through.
                    if((getTileGID(playerX1, footRow, 1) == const_IDBridge) || (	// Bridge
                        getTileGID(playerX1, midRow, 1) == const_IDBridge) || (getTileGID(playerX1, headRow, 1) == const_IDBridge)) {
                        imagePlayer.positionx = newX;
                    } else if((((getTileGID(playerX1, footRow, 1) != 0) && (
                            getTileGID(playerX1, footRow, 1) != const_IDSlope2Edge + 1) && // Tile ID of round end part of slope is not allowed either
                        (getTileGID(playerX1, footRow, 1) != const_IDSlope2LevelTile)) || ((
                            getTileGID(playerX1, midRow, 1) != 0) || (		
                            getTileGID(playerX1, headRow, 1) != 0))) &&
                        getRawTileGID(playerX1, footRow, 1) != const_IDSlope2 + 1 && // Tile ID of round top part of slope is not allowed either
                        (getRawTileGID(playerX1, footRow, 1) < const_IDSlope1 + 4 || getRawTileGID(playerX1, footRow, 1) > const_IDSlope1 + 7)) {
                        // The return value is ignored, so this call matters only for the shared
                        // state it updates before tileDiffX is read on the next line.
                        getTileGID(playerX1, midRow, 1);
                        // Snaps the left probe onto the right edge of the blocking tile: a probe
                        // at 7.6 gives positionx 8 - tileDiffX - 0.25.
                        imagePlayer.positionx = (int)playerX1 + 1 - tileDiffX - 0.25f;

                        //Wall jump
                        if(imagePlayer.lockJump == true) {
                            wallJumpPossible = true;
                        }
                    }
                    // If Player is just touching the lower part of slope, allow him to slide up it
                    else if((getTileGID(playerX1, footRow, 1) != 0) || (getTileGID(playerX1, midRow, 1) != 0) || (
                            getTileGID(playerX1, headRow, 1) != 0)) {

                        // Facing left, the slope pieces that may be climbed are const_IDSlope1 + 4
                        // to + 7 and the + 1 variants of the Slope2 IDs; moving right uses the
                        // other set.
                        if((getTileGID(playerX1, footRow, 1) >= const_IDSlope1 + 4 && getTileGID(playerX1, footRow, 1) <= const_IDSlope1 + 7) || (
                                getTileGID(playerX1, footRow, 1) == const_IDSlope2 + 1) || (getRawTileGID(playerX1, footRow, 1) == const_IDSlope2Edge + 1) || (
                                getRawTileGID(playerX1, footRow, 1) == const_IDSlope2LevelTile)) {
                            // On a climbable slope foot the full step is kept, shifted by
                            // tileDiffX.
                            imagePlayer.positionx = newX - tileDiffX;
                        } else {
                            imagePlayer.positionx = (int)playerX1 - tileDiffX;
                        }
                    } else {
                        imagePlayer.positionx = newX;
                    }
                }
                else if(imagePlayer.dx > 0.0f)
                {
                    // Mirrors the left-moving case, probing at the right edge of the player.
                    float footY = imagePlayer.positiony + (imagePlayer.height * 0.1f);
                    float midY = imagePlayer.positiony + (imagePlayer.height * 0.5f);
                    float headY = imagePlayer.positiony + (imagePlayer.height * 0.9f);


                    newX = imagePlayer.positionx + stepX;
                    // The right edge clamps the move at mapWidth - 2 + 0.2, which is 98.2 for a
                    // 100-tile map.
                    if(newX > mapWidth - 2 + 0.2f)
                    {
                        newX = mapWidth - 2 + 0.2f;
                    }
                    // The right probe sits playerWidth to the right of positionx.
                    float playerX2 = newX + playerWidth;
                    float footRow = mapHeight - footY;
                    float midRow = mapHeight - midY;
                    float headRow = mapHeight - headY;

                    debugObjects[2].positionx = playerX2;
                    debugObjects[2].positiony = mapHeight - footRow;
                    debugObjects[2].visible = true;

                    debugObjects[3].positionx = playerX2;
                    debugObjects[3].positiony = mapHeight - midRow;
                    debugObjects[3].visible = true;

                    debugObjects[4].positionx = playerX2;
                    debugObjects[4].positiony = mapHeight - headRow;
                    debugObjects[4].visible = true;

                    imagePlayer.flipX = false;
                    // Bridge tiles at any of the three heights let the move through here too.
                    if((getTileGID(playerX2, footRow, 1) == const_IDBridge) || (	// Bridge
                        getTileGID(playerX2, midRow, 1) == const_IDBridge) || (getTileGID(playerX2, headRow, 1) == const_IDBridge)) {
                        imagePlayer.positionx = newX;
                    } else if((((getTileGID(playerX2, footRow, 1) != 0) && (
                                getTileGID(playerX2, footRow, 1) != const_IDSlope2Edge) && (
                                getTileGID(playerX2, footRow, 1) != const_IDSlope2LevelTile)) || ((getTileGID(playerX2, midRow, 1) != 0) || (
                                getTileGID(playerX2, headRow, 1) != 0))) &&
                            getRawTileGID(playerX2, footRow, 1) != const_IDSlope2 &&
                            (getRawTileGID(playerX2, footRow, 1) < const_IDSlope1 || getRawTileGID(playerX2, footRow, 1) > const_IDSlope1 + 3)) {
                        // Snaps so the right probe lands on the left edge of the blocking tile: a
                        // probe at 12.3 gives positionx + playerWidth = 12 + tileDiffX.
                        imagePlayer.positionx = (int)playerX2 - playerWidth + tileDiffX;

                        //Wall jump
                        if(imagePlayer.lockJump == true) {
                            wallJumpPossible = true;
                        }
                    }

                    // If Player is just touching the lower part of slope, allow him to slide up it
                    else if((getTileGID(playerX2, footRow, 1) != 0) || (getTileGID(playerX2, midRow, 1) != 0) || (
                            getTileGID(playerX2, headRow, 1) != 0)) {
                        // Facing right, the climbable slope pieces are const_IDSlope1 to + 3 and
                        // the base Slope2 and Slope2Edge IDs.
                        if((getRawTileGID(playerX2, footRow, 1) >= const_IDSlope1 && getRawTileGID(playerX2, footRow, 1) <= const_IDSlope1 + 3) || (
                                getRawTileGID(playerX2, footRow, 1) == const_IDSlope2) || (getRawTileGID(playerX2, footRow, 1) == const_IDSlope2Edge) || (
                                getRawTileGID(playerX2, footRow, 1) == const_IDSlope2LevelTile)) {
                            imagePlayer.positionx = newX;
                            tileDiffY = 0; // Always use tileDiffY calculated for lower Slopes
                        } else {
                            imagePlayer.positionx = (int)playerX2 - playerWidth + tileDiffX;
                        }
                    } else {
                        imagePlayer.positionx = newX;
                    }
                }


                // Falling: the floor is probed at the feet at newY.
                if(imagePlayer.dy < 0.0f)
                {
                    // Two foot probes across the sprite, at 45 and 85 percent of playerWidth
                    // facing right and mirrored to 25 and 65 percent facing left.
                    float playerX1b = imagePlayer.positionx + (playerWidth * 0.45f);
                    float playerX2b = imagePlayer.positionx + (playerWidth * 0.85f);


                    if(imagePlayer.flipX == true)
                    {
                        playerX1b = imagePlayer.positionx + (playerWidth * 0.25f);
                        playerX2b = imagePlayer.positionx + (playerWidth * 0.65f);
                    }

                    // The tile row at the feet after the candidate fall.
                    float feetRow = mapHeight - newY;
                    float posX1 = playerX1b;
                    float posX2 = playerX2b;
                    debugObjects[0].positionx = posX1;
                    debugObjects[0].positiony = mapHeight - feetRow;
                    debugObjects[0].visible = true;

                    debugObjects[1].positionx = posX2;
                    debugObjects[1].positiony = mapHeight - feetRow;
                    debugObjects[1].visible = true;


                    int footTile1 = getTileGID(posX1, feetRow, 1);
                    int footTile2 = getTileGID(posX2, feetRow, 1);

                    // Any non-empty tile under either probe counts as a landing. Its symbol
                    // decides imagePlayer.status, and its type then decides spikes, door or a
                    // normal floor.
                    if(footTile1 != 0 || footTile2 != 0)
                    {
                        // Pause symbols act once per tile, and activeTileX/activeTileY remember
                        // the last one triggered. If probe 1 sees an already triggered symbol,
                        // probe 2 is checked instead.
                        if( footTile1 == const_IDSymbolPause || footTile2 == const_IDSymbolPause )
                        {
                            // The tile half a tile to the left must also be a pause symbol before
                            // it triggers.
                            if(footTile1 == const_IDSymbolPause && ((activeTileX != (int)posX1) || (activeTileY != (int)feetRow)))	// Symbol not triggered yet?
                            {
                                if(getTileGID(posX1 - 0.5f, feetRow, 1) == const_IDSymbolPause)	// Was jump done near the symbol?
                                {
                                    activeTileX = (int)posX1;
                                    activeTileY = (int)feetRow;
                                    imagePlayer.status = 0;	//MSG_START_HIDE;
                                }
                            }
                            else if(footTile2 == const_IDSymbolPause)
                            {
                                if((activeTileX != (int)posX2) || (activeTileY != (int)feetRow))	// Symbol not triggered yet?
                                    if(getTileGID(posX2 - 0.5f, feetRow, 1) == const_IDSymbolPause)	// Was jump done near the symbol?
                                    {
                                        activeTileX = (int)posX2;
                                        activeTileY = (int)feetRow;
                                        imagePlayer.status = 0;	//MSG_START_HIDE;
                                    }
                            }			
                        }
                        else if( footTile1 == const_IDSymbolArrowLeft || footTile2 == const_IDSymbolArrowLeft )
                        {
                            imagePlayer.status = 2; //MSG_START_TEXT_LEFT;
                        }
                        else if( footTile1 == const_IDSymbolArrowRight || footTile2 == const_IDSymbolArrowRight )
                        {
                            imagePlayer.status = 3; //MSG_START_TEXT_RIGHT;
                        }
                        else if( footTile1 == const_IDSymbolArrowUp || footTile2 == const_IDSymbolArrowUp )
                        {
                            imagePlayer.status = 4; //MSG_START_TEXT_UP;
                        }
                        else
                        {						
                            // Any landing on a tile that is not a symbol sets status 1.
                            imagePlayer.status = 1; //MSG_START_TEXT;
                        }


                        // Spikes take the first protection the player has, in this order: special
                        // shot, all stones, helmet. Each one lost gives 2 seconds of invincibility
                        // and a matching particle burst; with none left the player dies. The
                        // player's position is not moved this frame.
                        if(footTile1 == const_IDSpikeBoard || footTile2 == const_IDSpikeBoard) {
                            imagePlayer.lockJump = false;

                            // While invincible the player stands on the spikes, since dy is zeroed
                            // without a snap.
                            if(imagePlayer.invincibleTimer > 0) {
                                imagePlayer.dy = 0;
                            } else if(imagePlayer.hasSpecialShot == true) {
                                playSound(5);

                                imagePlayer.hasSpecialShot = false;
                                imagePlayer.invincibleTimer = 2.0f;
                                // new shooting particles
                                newParticle(imagePlayer.positionx + (imagePlayer.width * 0.5f), imagePlayer.positiony + (imagePlayer.height * 0.8f), -1.0f + (float)generator.NextDouble(), 5.0f + (float)generator.NextDouble(), 20, 1);
                            } else if(numberStones > 0) {
                                playSound(5);

                                numberStones = 0;
                                imagePlayer.invincibleTimer = 2.0f;
                                // new stones particles
                                newParticle(imagePlayer.positionx + (imagePlayer.width * 0.5f), imagePlayer.positiony + (imagePlayer.height * 0.8f), -1.0f + (float)generator.NextDouble(), 5.0f + (float)generator.NextDouble(), 6, 1);
                            } else if(imagePlayer.hasHelmet == true) {
                                playSound(5);

                                imagePlayer.hasHelmet = false;
                                imagePlayer.invincibleTimer = 2.0f;
                                // new helmet particles
                                newParticle(imagePlayer.positionx + (imagePlayer.width * 0.5f), imagePlayer.positiony + (imagePlayer.height * 0.8f), -1.0f + (float)generator.NextDouble(), 5.0f + (float)generator.NextDouble(), 5, 1);
                            } else {
                                playerDieAnimation();
                            }
                        } else if(footTile1 == const_IDDoor1 || footTile2 == const_IDDoor1) {
                            // Landing on the door tile swaps it for a level tile, spawns object
                            // type 30 near it and starts the end boss. Probe 1 takes priority, and
                            // the player is not snapped this frame.
                            if(footTile1 == const_IDDoor1) {
                                setTileGID(posX1, feetRow, 1, const_IDSlope2LevelTile);

                                int door = newObject(30, posX1 - 0.35f, mapHeight - feetRow - 2.25f);
                                // The door object's maxEnergy and energy are set to the tile's
                                // column and the row above it.
                                objects[door].maxEnergy = posX1;
                                objects[door].energy = feetRow - 1.0f;
                                endbossActive = true;
                            } else if(footTile2 == const_IDDoor1) {
                                setTileGID(posX2, feetRow, 1, const_IDSlope2LevelTile);

                                int door = newObject(30, posX2 - 0.35f, mapHeight - feetRow - 2.25f);
                                objects[door].maxEnergy = posX2;
                                objects[door].energy = feetRow - 1.0f;
                                endbossActive = true;
                            }
                        } else {				
                            // Normal floor: the player may jump again and stops falling.
                            imagePlayer.lockJump = false;
                            imagePlayer.dy = 0.0f;

                            // Is player on a slope ?

                            if((getRawTileGID(posX1, feetRow, 1) >= const_IDSlope1 && getTileGID(posX1, feetRow, 1) <= const_IDSlope1 + 7) || (
                                    getRawTileGID(posX2, feetRow, 1) >= const_IDSlope1 && getTileGID(posX2, feetRow, 1) <= const_IDSlope1 + 7) || (
                                    getRawTileGID(posX1, feetRow, 1) == const_IDSlope2) || (
                                    getRawTileGID(posX1, feetRow, 1) == const_IDSlope2 + 1) || (getRawTileGID(posX2, feetRow, 1) == const_IDSlope2) || (
                                    getRawTileGID(posX2, feetRow, 1) == const_IDSlope2 + 1)) {
                                // isOnSlope is true when either probe stands on any slope ID from
                                // either direction set.
                                imagePlayer.isOnSlope = true;
                            } else {
                                imagePlayer.isOnSlope = false;
                            }

                            // Check double slopes like 19 and 20
                            if((getRawTileGID(posX1, feetRow - 1, 1) >= const_IDSlope1 && getTileGID(posX1, feetRow - 1, 1) <= const_IDSlope1 + 7) || (
                                    getRawTileGID(posX2, feetRow - 1, 1) >= const_IDSlope1 && getTileGID(posX2, feetRow - 1, 1) <= const_IDSlope1 + 7) || (
                                    getRawTileGID(posX1, feetRow - 1, 1) == const_IDSlope2) || (
                                    getRawTileGID(posX1, feetRow - 1, 1) == const_IDSlope2 + 1) || (
                                    getRawTileGID(posX2, feetRow - 1, 1) == const_IDSlope2) || (getRawTileGID(posX2, feetRow - 1, 1) == const_IDSlope2 + 1)) {
                                // A slope in the row above means a stacked slope. Lowering feetRow
                                // by 0.01 changes the int row only when it was a whole number,
                                // such as 10.0 becoming 9.99 and so row 9.
                                feetRow -= 0.01f;
                            }

                            // getTileGID is called for the tileDiffY it leaves behind. Probe 1's
                            // value wins, and probe 2's is used only when probe 1 leaves 0.
                            getTileGID(posX2, feetRow, 1);
                            float savedTileDiffY = tileDiffY;
                            getTileGID(posX1, feetRow, 1);
                            if(tileDiffY == 0)
                                tileDiffY = savedTileDiffY;

                            // Puts the feet on top of the floor row: with mapHeight 20 and newY
                            // 5.3, feetRow is 14.7, so positiony is 20 - 14 - tileDiffY = 6 -
                            // tileDiffY.
                            imagePlayer.positiony = mapHeight - (int)feetRow - tileDiffY;
                            // Cleared so a later snap does not reuse this slope offset.
                            tileDiffY = 0;
                        }
                    }
                    else if(footTile1 == 0 || footTile2 == 0)
                    {
                        // Reached when both probes are empty. The fall is applied, and in land
                        // mode the player counts as airborne and cannot jump.
                        imagePlayer.positiony = newY;
                        if(imagePlayer.mode == 0)
                            imagePlayer.lockJump = true;
                    }
                }
                else if(imagePlayer.dy > 0.0f)
                {
                    // Rising: the same two probe columns test the head row instead of the feet.
                    float playerX1b = imagePlayer.positionx + (playerWidth * 0.45f);
                    float playerX2b = imagePlayer.positionx + (playerWidth * 0.85f);


                    if(imagePlayer.flipX == true)
                    {
                        playerX1b = imagePlayer.positionx + (playerWidth * 0.25f);
                        playerX2b = imagePlayer.positionx + (playerWidth * 0.65f);
                    }

                    // The row that contains the top of the sprite at newY.
                    float headRow = mapHeight - newY - imagePlayer.height;
                    float posX1 = playerX1b;
                    float posX2 = playerX2b;
                    debugObjects[0].positionx = posX1;
                    debugObjects[0].positiony = mapHeight - headRow;
                    debugObjects[0].visible = true;

                    debugObjects[1].positionx = posX2;
                    debugObjects[1].positiony = mapHeight - headRow;
                    debugObjects[1].visible = true;


                    // Only non-bridge tiles stop upward motion; jumping up through bridges is
                    // allowed.
                    if((getTileGID(posX1, headRow, 1) != 0 || getTileGID(posX2, headRow, 1) != 0))
                    {
                        if(getTileGID(posX1, headRow, 1) != const_IDBridge &&
                            getTileGID(posX2, headRow, 1) != const_IDBridge)
                        {
                            // Stops the jump and puts the head just under the blocking row: with
                            // mapHeight 20, newY 5.5 and height 1, headRow is 13.5 and positiony
                            // becomes 20 - 14 - 1 = 5.
                            imagePlayer.dy = 0.0f;

                            imagePlayer.positiony = mapHeight - (int)(headRow + 1) - imagePlayer.height + tileDiffY; // erspkage jump in floor tiles
                            tileDiffY = 0;

                            // Test ob Zielblock ein Bomben/Feuerblock ist
                            if(getTileGID(posX1, headRow, 1) >= const_firstStarBlock && getTileGID(posX1, headRow, 1) <= const_firstStarBlock + 9)
                            {								
                                // The ten IDs from const_firstStarBlock up are item blocks. The
                                // hit one becomes a plain stone block, which destroyStoneBlock
                                // with type 2 or 3 leaves in place.
                                setTileGID((int)posX1, (int)headRow, 1, const_IDStoneblock);
                                // For probe 1 the item comes only from gameFieldType: 1, 2 and 3
                                // give 21, 22 and 23, and 0 or any other value gives 5.
                                int itemType = 5;
                                if( gameFieldType[(int)posX1, (int)headRow, 0] != 0)
                                {
                                    if( gameFieldType[(int)posX1, (int)headRow, 0] == 1)
                                    {
                                        itemType = 21;
                                    }
                                    else if( gameFieldType[(int)posX1, (int)headRow, 0] == 2)
                                    {
                                        itemType = 22;
                                    }
                                    else if( gameFieldType[(int)posX1, (int)headRow, 0] == 3)
                                    {
                                        itemType = 23;
                                    }								
                                }
                                // The item spawns at the block's column and at world y mapHeight -
                                // row, the top edge of the block.
                                newObject(itemType, (int)posX1 , mapHeight - (int)(headRow));

                                // Blocks with no field type break with particle type 2; the others
                                // use type 3, which destroyStoneBlock turns into 8.
                                if(gameFieldType[(int)posX1, (int)headRow, 0] == 0)
                                {							
                                    destroyStoneBlock(posX1, headRow, 2);						
                                }
                                else
                                {							
                                    destroyStoneBlock(posX1, headRow, 3);						
                                }
                            }
                            else if(getTileGID(posX2, headRow , 1) >= const_firstStarBlock && getTileGID(posX2, headRow , 1) <= const_firstStarBlock + 9)
                            {						
                                setTileGID((int)posX2, (int)headRow, 1, const_IDStoneblock);
                                int itemType = 5;
                                // For probe 2 with field type 0, the item depends on the player's
                                // current upgrade, checked in this order: fire helmet, special
                                // shot, stones, helmet, and 5 when none apply.
                                if( gameFieldType[(int)posX2, (int)headRow, 0] == 0)
                                {
                                    if(imagePlayer.hasFireHelmet == true)
                                    {
                                        itemType = 21;
                                    }
                                    else if(imagePlayer.hasSpecialShot == true)
                                    {
                                        itemType = 22;
                                    }
                                    else if(numberStones > 0)
                                    {
                                        itemType = 20;
                                    }
                                    else if(imagePlayer.hasHelmet == true)
                                    {
                                        itemType = 6;
                                    }
                                }
                                else if( gameFieldType[(int)posX2, (int)headRow, 0] == 1)
                                {
                                    itemType = 21;
                                }
                                else if( gameFieldType[(int)posX2, (int)headRow, 0] == 2)
                                {
                                    itemType = 22;
                                }
                                else if( gameFieldType[(int)posX2, (int)headRow, 0] == 3)
                                {
                                    itemType = 23;
                                }								

                                newObject(itemType, (int)posX2 , mapHeight - (int)(headRow));

                                if(gameFieldType[(int)posX2, (int)headRow, 0] == 0)
                                {
                                    destroyStoneBlock(posX2, headRow, 2);
                                }
                                else
                                {
                                    destroyStoneBlock(posX2, headRow, 3);
                                }
                            }
                            else if(imagePlayer.hasHelmet == true && getTileGID(posX1, headRow, 1) == const_IDStoneblock)
                            {						
                                // With a helmet a plain stone block is removed completely (type
                                // 1). Probe 1 is checked first.
                                destroyStoneBlock(posX1, headRow, 1);
                            }
                            else if(imagePlayer.hasHelmet == true && getTileGID(posX2, headRow , 1) == const_IDStoneblock)
                            {						
                                destroyStoneBlock(posX2, headRow, 1);
                            }
                        }
                        else
                        {
                            imagePlayer.positiony = newY;
                        }
                    }
                    else
                    {
                        imagePlayer.positiony = newY;
                    }
                }

                // standingOnPlatform holds an index into objects, or -1 for none. Platform contact
                // overrides the tile results above.
                if(imagePlayer.standingOnPlatform != -1)
                {
                    // Only platform type 9 moves the player with it, placing the player 0.8 above
                    // the platform's y.
                    if(objects [imagePlayer.standingOnPlatform].typ == 9)
                    {
                        imagePlayer.positiony = objects [imagePlayer.standingOnPlatform].positiony + 0.8f;
                    }
                    imagePlayer.dy = 0.0f;
                    imagePlayer.lockJump = false;

                    // modified Test 2015: move player out of downcast platforms
                    if(imagePlayer.standingOnPlatform != -1)
                    {
                        // Once the player's and platform's rectangles stop overlapping, the player
                        // is released from the platform and becomes airborne.
                        var playerRect = getPlayerRect();
                        var platformRect = getObjectRect(imagePlayer.standingOnPlatform);

                        if(playerRect.Intersects(platformRect) == false)
                        {
                            imagePlayer.standingOnPlatform = -1;
                            imagePlayer.lockJump = true;
                        }
                    }
                }
            }

            // A hit player falls without tile collision, applying dy * delta once instead of twice
            // as in normal movement.
            if(imagePlayer.hit == true)
            {
                imagePlayer.dy = imagePlayer.dy + player_acc * delta * 0.3f;
                imagePlayer.positiony = imagePlayer.positiony + imagePlayer.dy * delta;
            }
        }


        /// <summary>
        /// Breaks or cracks the block at tile column posX and row posY, playing sound 9 and always
        /// throwing four fragment particles. Only type 1 changes the map or hurts objects.
        /// </summary>
        void destroyStoneBlock( float posX, float posY, int typ )	// Typ 1: Nur Steine, Typ 2: mit einem Schlag, Typ 3: mit mehreren Schlägen (Bombe, Feuer)
        {
            playSound(9);

            if(typ == 1)
            {
                // Type 1 clears the layer 1 tile and also any layer 3 tile in the row above, since
                // posY - 1 is one row up.
                setTileGID((int)posX, (int)posY, 1, 0);

                // destroy wall collision block above also
                if(getTileGID(posX, posY-1, 3) != 0)
                {
                    setTileGID((int)posX, (int)posY-1, 3, 0);
                }

                // destroy all objects hited by this block destroyment
                Rectangle blockRect = new Rectangle((int)(posX * tileWidth), (mapHeight - (int)(posY)) * tileWidth, tileWidth, tileWidth);

                // Every live, not yet hit object that can kill the player and overlaps the block
                // is knocked out, giving 30 points each. The block rectangle uses tileWidth for
                // both sides, in pixels.
                for(int i = 0; i < objects.Length; i++)
                {		
                    if(objects[i] != null && !objects[i].hit && objects[i].killsPlayer)
                    {
                        if(getObjectRect(i).Intersects(blockRect))
                        {
                            objects[i].hit = true;
                            score += 30;
                            enemiesKilled++;
                            objects[i].flipY = true;

                        }
                    }
                }
            }
            // Type 3 is drawn with particle type 8; types 1 and 2 use their own number.
            if(typ == 3)
                typ = 8;

            // The four fragments start at the block's quarter points. The left pieces fly with x
            // speed -1 to 0 and the right pieces with +1 to +2, all with upward speed 5.5 to 6.5,
            // and the last argument numbers the pieces 1 to 4.
            newParticle(posX + 0.2f, mapHeight - posY + 0.2f, (float)(-1.0 + generator.NextDouble()), (float)(5.5 + generator.NextDouble()), typ, 1);
            newParticle(posX + 0.8f, mapHeight - posY + 0.2f, (float)(+1.0 + generator.NextDouble()), (float)(5.5 + generator.NextDouble()), typ, 2);
            newParticle(posX + 0.2f, mapHeight - posY + 0.8f, (float)(-1.0 + generator.NextDouble()), (float)(5.5 + generator.NextDouble()), typ, 3);
            newParticle(posX + 0.8f, mapHeight - posY + 0.8f, (float)(+1.0 + generator.NextDouble()), (float)(5.5 + generator.NextDouble()), typ, 4);
        }

        /// <summary>
        /// Prepares a level start: refills every object slot with a new sprite and resets the
        /// player's motion, gravity, camera offsets and per-level counters. Upgrades such as helmet
        /// or stones are kept.
        /// </summary>
        void initObjects()
        {
            for(int i = 0; i < objects.Length; i++)
            {
                objects [i] = new sprite();
            }



            // Clears motion and contact state so the first movePlayer call starts from rest,
            // detached from platforms and able to jump.
            imagePlayer.dy = 0.0f;
            imagePlayer.dx = 0.0f;
            imagePlayer.hit = false;
            imagePlayer.standingOnPlatform = -1;
            imagePlayer.lockJump = false;
            imagePlayer.invincibleTimer = 0f;
            imagePlayer.hasInvincibleShield = false;


            // The gravity constant that movePlayer scales for land, water and hit falls.
            player_acc = -36.0f;
            offsetY = 0;
            offsetXOrig = 0;

            endbossActive = false;

            imagePlayer.mode = 0;
            bonus = 0;
            numberOfSpecialStars = 0;

            imagePlayer.flipX = false;	
            jewelsCollected = 0;

            // -1 marks that no pause symbol tile has been triggered yet.
            activeTileX = -1;
            activeTileY = -1;
        }

        /// <summary>
        /// Clears the player's inventory and upgrades along with the bonus and collectible
        /// counters, but leaves objects, position and motion untouched; those are reset by
        /// initObjects.
        /// </summary>
        void initReplay() 
        {
            numberStones = 0;

            imagePlayer.mode = 0;
            imagePlayer.hasHelmet = false;
            imagePlayer.hasSpecialShot = false;
            imagePlayer.hasFireHelmet = false;
            imagePlayer.invincibleTimer = 0f;
            imagePlayer.hasInvincibleShield = false;

            bonus = 0;

            numberOfSpecialStars = 0;

            imagePlayer.flipX = false;	
            jewelsCollected = 0;
        }
    }
}
