/*
 * Creates and configures game objects in a fixed pool of sprites, and provides the drawing, music
 * and lookup helpers the rest of Game1 calls. newObject picks a free slot in this.objects, fills
 * it with shared defaults, overrides them per type number, and returns the slot index so the
 * caller can tune the object further. The text, box, grid and line helpers all issue draws through
 * this.spriteBatch, so they belong between that batch's Begin and End calls. The text helpers
 * share one scheme: scale is halved, optionally shrunk to fit maxWidth, and with a bitmap font an
 * offset copy is drawn first in a background colour chosen from the foreground colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using Windows.Storage;
using Windows.Storage.Streams;
namespace Croc_s_World_Run
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Places a new object of the given type at tile position (posX, posY) and returns the
        /// index of the slot it occupies. A slot counts as free while its visible flag is false, so
        /// any object hidden later, here or elsewhere, frees its slot for the next call.
        /// </summary>
        private int newObject(int type, float posX, float posY)
        {
            // Linear search from slot 0 for the first sprite that is not visible; the first free
            // slot always wins, so freed low slots are reused before higher ones.
            int slot = 0;
            while (this.objects[slot].visible)
            {
                slot++;
                // When every slot is visible the search stops at the last index, and the object
                // held there is replaced by the new one.
                if (slot >= this.objects.Length)
                {
                    slot = this.objects.Length - 1;
                    break;
                }
            }
            // The slot gets a fresh sprite, so nothing from a previous occupant survives; fields
            // this method never sets keep the sprite type's own defaults.
            this.objects[slot] = new Crocs_World_Run.sprite();
            this.objects[slot].typ = type;
            this.objects[slot].anchorPointx = 0f;
            this.objects[slot].anchorPointy = 0f;
            // Base values below apply to every type; each switch case then changes only what
            // differs for its type.
            this.objects[slot].killsPlayer = true;

            // A killFrame of 0 is the default; only the snail, crab and mole cases set a non-zero
            // value.
            this.objects[slot].killFrame = 0;
            // Size is measured in tiles: the pixel size of the first frame, scaled, divided by the
            // tile width. For example, a 128 pixel frame at scaleFactor 1 with tileWidth 64 is
            // 2 tiles wide. Type numbers start at 1, so the sprite table row is type - 1, and a
            // type of 0 or below indexes out of range.
            this.objects[slot].width = this.mSpriteObjects[type - 1, 0].Width * scaleFactor / tileWidth;
            this.objects[slot].height = this.mSpriteObjects[type - 1, 0].Height * scaleFactor / tileWidth;
            // Objects start as non-circular, shootable and jump-on-able; cases for collectables,
            // hazards and scenery switch these off as needed.
            this.objects[slot].isCircle = false;
            this.objects[slot].canBeShot = true;
            this.objects[slot].canBeJumpedOn = true;
            this.objects[slot].isCollectableItem = false;
            // Setting visible marks the slot as taken for later newObject searches; it can still
            // be cleared at the end if the object starts too far above the level.
            this.objects[slot].visible = true;
            this.objects[slot].animDelta = 1;
            this.objects[slot].animMirror = false;
            this.objects[slot].hit = false;
            // This later value replaces the 0 assigned above, so every type starts with
            // anchorPointy 1 unless its case sets another value, as the spikeball (0.5) and ball
            // (0) cases do.
            this.objects[slot].anchorPointy = 1f;
            // Layer 2 is the default; some cases move objects to layer 1 or layer 3.
            this.objects[slot].layer = 2;
            // energy and maxEnergy both start at 1; the end boss cases raise both together so the
            // two are equal when the object is created.
            this.objects[slot].energy = 1f;
            this.objects[slot].maxEnergy = 1f;
            this.objects[slot].isEndBoss = false;
            // Default frame rate; most animated types override it, for example the jewel with 0.08
            // and the bee with 0.02.
            this.objects[slot].frameRate = 0.2f;
            // Type numbers choose the per-type setup; numbered cases without a named constant are
            // set up the same way as the others, and unknown numbers fall to the default branch.
            switch (type)
            {
                // Most types store positionx as posX - 0.5, shifting the object half a tile to the
                // left of the requested column; for example posX 10 gives positionx 9.5.
                case const_typeJewel:
                    this.objects[slot].numberFrames = 11;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].frameRate = 0.08f;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].layer = 1;
                    this.objects[slot].isCircle = true;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    // For circular objects deltaCenterPosition is the offset from the position to
                    // the circle's centre; half the width and height puts it in the middle of the
                    // sprite, e.g. 0.5 and 0.5 for a 1 by 1 tile sprite.
                    this.objects[slot].deltaCenterPositionx = this.objects[slot].width * 0.5f;
                    this.objects[slot].deltaCenterPositiony = this.objects[slot].height * 0.5f;
                    break;
                // The bee keeps its default vertical speed and moves only by dx; its frameRate of
                // 0.02 is one of the smallest values set in this method.
                case const_typeBee:
                    this.objects[slot].numberFrames = 4;
                    this.objects[slot].dx = 3.5f;
                    this.objects[slot].frameRate = 0.02f;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                // The fish is raised by its own height so its top sits one sprite height above
                // posY; it is also the only type exempt from the off-screen hide check at the end.
                case const_typeFish:
                    this.objects[slot].numberFrames = 8;
                    this.objects[slot].layer = 1;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].dy = 12.5f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY - this.objects[slot].height;
                    // startPosY records the adjusted starting height, which types with vertical
                    // motion keep alongside their current positiony.
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    break;
                case const_typeSnail:
                    this.objects[slot].numberFrames = 7;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].killFrame = 7;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].animMirror = true;
                    break;
                // Types 5 and 6 are collectables centred vertically on posY: a sprite 1 tile high
                // at posY 4 gets positiony 3.5; they differ only in dx (1 versus 3.3).
                case 5:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dy = 7.48f;
                    this.objects[slot].dx = 1f;
                    // status starts at 1 for types 5, 6, 20 and 21 and at 0 for types 22, 23 and
                    // the end bosses.
                    this.objects[slot].status = 1;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY - this.objects[slot].height * 0.5f;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isCollectableItem = true;
                    break;
                case 6:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dy = 7.48f;
                    this.objects[slot].dx = 3.3f;
                    this.objects[slot].status = 1;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY - this.objects[slot].height * 0.5f;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isCollectableItem = true;
                    break;
                case const_typeHedgehog:
                    this.objects[slot].numberFrames = 8;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                // The crab's killFrame equals its frame count of 9, and the snail's (7) likewise
                // matches its 7 frames.
                case const_typeCrab:
                    this.objects[slot].numberFrames = 9;
                    this.objects[slot].dx = 1.78f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].killFrame = 9;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                // A numberFrames of 0 is used by several non-animated types such as the platform,
                // spikeball, hinge and ball.
                case const_typePlatform:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].killsPlayer = false;
                    break;
                // The spikeball uses its centre as anchor (0.5, 0.5), so positionx and positiony
                // are taken from posX and posY without the half-tile shift.
                case const_typeSpikeball:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].layer = 3;
                    this.objects[slot].anchorPointx = 0.5f;
                    this.objects[slot].anchorPointy = 0.5f;
                    this.objects[slot].dx = 1f;
                    this.objects[slot].isCircle = true;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].deltaCenterPositionx = 0f;
                    // With a centre anchor the collision circle stays horizontally centred and is
                    // moved up by a tenth of the sprite height, e.g. -0.2 for a 2 tile high
                    // sprite.
                    this.objects[slot].deltaCenterPositiony = -this.objects[slot].height * 0.1f;
                    break;
                case const_typeHinge:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].layer = 3;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].canBeShot = false;
                    break;
                // The ball is anchored horizontally at its centre and vertically at 0, so posX is
                // used unshifted.
                case const_typeBall:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].anchorPointx = 0.5f;
                    this.objects[slot].anchorPointy = 0f;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    break;

                // The checkpoint takes the current value of counterCheckpoint as its ID; this
                // method reads the counter but never changes it, so successive checkpoints share
                // an ID unless the caller updates it between calls.
                case const_typeCheckpoint:
                    this.objects[slot].numberFrames = 1;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].frameRate = 0.3f;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].checkpointID = counterCheckpoint;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    break;
                case const_typePoisonBug:
                    this.objects[slot].numberFrames = 4;
                    this.objects[slot].dx = 3.57f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    break;

                // The fast enemy starts moving with a negative dx, and limitX1 keeps a copy of
                // that starting dx (-3.57).
                case const_typeFastEnemy:
                    this.objects[slot].numberFrames = 6;
                    this.objects[slot].dx = -3.57f;
                    this.objects[slot].limitX1 = this.objects[slot].dx;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                case const_typeJumper:
                    this.objects[slot].numberFrames = 8;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].animMirror = true;
                    break;
                // Fire starts at a random point in its 5 frame cycle, a value in [0, 5), so
                // several fires placed side by side do not animate in step.
                case const_typeFire:
                    this.objects[slot].numberFrames = 5;
                    this.objects[slot].animFrame = (float)(this.generator.NextDouble() * 5.0);
                    this.objects[slot].dx = 0f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].deltaCenterPositionx = this.objects[slot].width * 0.5f;
                    this.objects[slot].deltaCenterPositiony = this.objects[slot].height * 0.5f;
                    break;
                // Type 19 replaces the texture-derived size with a fixed 1 by 1.2 tiles; the
                // texture row is still read above, so type 19 still needs an entry in
                // mSpriteObjects.
                case 19:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].width = 1f;
                    this.objects[slot].height = 1.2f;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].killsPlayer = false;
                    break;
                // Types 20 to 23 share one setup: raised by their full height, dx 0.89,
                // collectable and harmless; 20 and 21 start with status 1, 22 and 23 with status
                // 0.
                case 20:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].status = 1;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY - this.objects[slot].height;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isCollectableItem = true;
                    break;
                case 21:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].status = 1;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY - this.objects[slot].height;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isCollectableItem = true;
                    break;
                case 22:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].status = 0;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY - this.objects[slot].height;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isCollectableItem = true;
                    break;
                case 23:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].status = 0;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY - this.objects[slot].height;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isCollectableItem = true;
                    break;
                // End bosses get more energy than the default 1, and maxEnergy is copied from
                // energy so the two start equal: 7 for this boss and the third, 5 for the second
                // boss and type 27.
                case const_typeEndBoss:
                    this.objects[slot].numberFrames = 4;
                    this.objects[slot].animMirror = true;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].status = 0;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isEndBoss = true;
                    this.objects[slot].energy = 7f;
                    this.objects[slot].maxEnergy = this.objects[slot].energy;
                    break;
                // This boss and type 27 store both startPosX and startPosY, keeping their shifted
                // starting point in both axes.
                case const_typeEndBoss2:
                    this.objects[slot].numberFrames = 4;
                    this.objects[slot].dx = 2.68f;
                    this.objects[slot].dy = 1.79f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].status = 0;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].startPosX = this.objects[slot].positionx;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isEndBoss = true;
                    this.objects[slot].energy = 5f;
                    this.objects[slot].maxEnergy = this.objects[slot].energy;
                    break;
                case const_typeEndBoss3:
                    this.objects[slot].numberFrames = 10;
                    this.objects[slot].animMirror = true;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].status = 0;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isEndBoss = true;
                    this.objects[slot].energy = 7f;
                    this.objects[slot].maxEnergy = this.objects[slot].energy;
                    break;
                case 27:
                    this.objects[slot].numberFrames = 8;
                    this.objects[slot].dx = 2.68f;
                    this.objects[slot].dy = 3.57f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].status = 0;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].startPosX = this.objects[slot].positionx;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].isEndBoss = true;
                    this.objects[slot].energy = 5f;
                    this.objects[slot].maxEnergy = this.objects[slot].energy;
                    break;
                // Types 28 and 29 are identical circular hazards except that 29 also cannot be
                // jumped on.
                case 28:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].dy = 0f;
                    this.objects[slot].frameRate = 0.05f;
                    this.objects[slot].killsPlayer = true;
                    this.objects[slot].isCircle = true;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].deltaCenterPositionx = this.objects[slot].width * 0.5f;
                    this.objects[slot].deltaCenterPositiony = this.objects[slot].height * 0.5f;
                    break;
                case 29:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].dy = 0f;
                    this.objects[slot].frameRate = 0.05f;
                    this.objects[slot].killsPlayer = true;
                    this.objects[slot].isCircle = true;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].deltaCenterPositionx = this.objects[slot].width * 0.5f;
                    this.objects[slot].deltaCenterPositiony = this.objects[slot].height * 0.5f;
                    break;
                // Type 30 is placed one tile above posY, is drawn on layer 1, takes the current
                // checkpoint counter as its ID, and is neither harmful, shootable nor
                // jump-on-able.
                case 30:
                    this.objects[slot].numberFrames = 0;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].dy = 3.57f;
                    this.objects[slot].layer = 1;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY - 1f;
                    this.objects[slot].startPosY = this.objects[slot].positiony;
                    this.objects[slot].checkpointID = counterCheckpoint;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].canBeJumpedOn = false;
                    break;
                case const_typeArmadillo:
                    this.objects[slot].numberFrames = 8;
                    this.objects[slot].dx = 2.89f;
                    this.objects[slot].frameRate = 0.05f;
                    this.objects[slot].canBeJumpedOn = true;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                case const_typeBlueFish:
                    this.objects[slot].numberFrames = 5;
                    this.objects[slot].animMirror = true;
                    this.objects[slot].dx = 1.5f;
                    this.objects[slot].layer = 1;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                case const_typeJellyFish:
                    this.objects[slot].numberFrames = 11;
                    this.objects[slot].animMirror = true;
                    this.objects[slot].dy = 0.89f;
                    this.objects[slot].isCircle = true;
                    this.objects[slot].deltaCenterPositionx = this.objects[slot].width * 0.5f;
                    this.objects[slot].deltaCenterPositiony = this.objects[slot].height * 0.5f;
                    this.objects[slot].layer = 1;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                // Type 34 has the largest dx in this method (10) and stays jump-on-able but cannot
                // be shot.
                case 34:
                    this.objects[slot].numberFrames = 1;
                    this.objects[slot].dx = 10f;
                    this.objects[slot].canBeJumpedOn = true;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;
                // Type 35 is shifted half a tile to the right instead of the left and sets no
                // numberFrames, keeping the sprite's default for that field.
                case 35:
                    this.objects[slot].dx = 2f;
                    this.objects[slot].positionx = posX + 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    break;
                // Unlike the fish and jumper, the vertical bee stores the unshifted posY as
                // startPosY, which here equals its positiony since y is not adjusted.
                case const_typeBeeVert:
                    this.objects[slot].numberFrames = 4;
                    this.objects[slot].dy = 2.5f;
                    this.objects[slot].frameRate = 0.02f;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].startPosY = posY;
                    break;
                case const_typeTimeBonus:
                    this.objects[slot].numberFrames = 3;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].animMirror = true;
                    this.objects[slot].frameRate = 0.2f;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].layer = 1;
                    this.objects[slot].isCircle = true;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].deltaCenterPositionx = this.objects[slot].width * 0.5f;
                    this.objects[slot].deltaCenterPositiony = this.objects[slot].height * 0.5f;
                    break;

                // The mole starts with energy 2 while maxEnergy keeps the base value of 1.
                case const_typeMole:
                    this.objects[slot].numberFrames = 7;
                    this.objects[slot].dx = 0.89f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].energy = 2f;
                    this.objects[slot].killFrame = 8;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    break;

                // The fireball is the only type here that sets length (4 tiles) and uses posX
                // without the half-tile shift.
                case const_typeFireball:
                    this.objects[slot].numberFrames = 1;
                    this.objects[slot].dx = 1f;
                    this.objects[slot].length = 4f;
                    this.objects[slot].frameRate = 0.1f;
                    this.objects[slot].positionx = posX;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].canBeJumpedOn = false;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].canBeShot = false;
                    break;
                case const_typeBonusItem:
                    this.objects[slot].numberFrames = 11;
                    this.objects[slot].dx = 0f;
                    this.objects[slot].frameRate = 0.08f;
                    this.objects[slot].killsPlayer = false;
                    this.objects[slot].layer = 1;
                    this.objects[slot].isCircle = true;
                    this.objects[slot].canBeShot = false;
                    this.objects[slot].positionx = posX - 0.5f;
                    this.objects[slot].positiony = posY;
                    this.objects[slot].deltaCenterPositionx = this.objects[slot].width * 0.5f;
                    this.objects[slot].deltaCenterPositiony = this.objects[slot].height * 0.5f;
                    break;
                // Unknown type numbers get only the base values; no position is assigned, so
                // positionx and positiony keep the sprite's defaults.
                default:
                    break;
            }
            // An object whose top lies more than its own height above the level's zero line starts
            // hidden, which also leaves its slot free for the next call; e.g. height 2 with
            // positiony -2.5 is hidden, -1.5 is not.
            if (this.objects[slot].typ != const_typeFish && this.objects[slot].positiony < -this.objects[slot].height)
            {
                this.objects[slot].visible = false;
            }
            // The grid cell comes from the requested posX and posY, not the adjusted position:
            // posX 10.7 and posY 3.2 give gridX 10 and gridY 4.
            this.objects[slot].gridX = (int)posX;
            this.objects[slot].gridY = (int)posY + 1;
            // The returned index is valid even when the object was hidden above, so callers can
            // still set further fields on it.
            return slot;
        }

        //textOutPut String to print
        //xpos,ypos text position, horizontal middle aligned
        //c text color
        //font spritefont

        public int drawText(string output, int x, int y, Color c, SpriteFont font, float scale, int maxWidth = 0)
        {
            // The scale passed in is halved first, so a scale of 1 draws the font at half its
            // native size.
            scale = scale * 0.5f;
            // With a positive maxWidth the scale shrinks in steps of 0.05 until the measured width
            // fits; e.g. a 400 pixel string at scale 0.5 is 200 wide, and with maxWidth 150 it
            // goes 0.45, 0.40, 0.35 and stops at 140 pixels.
            if (maxWidth > 0)
            {
                while (font.MeasureString(output).X * scale > maxWidth)
                {
                    scale -= 0.05f;
                }
            }
            // The unscaled size is measured once; every position below multiplies it by the final
            // scale.
            Vector2 textSize = font.MeasureString(output);

            // retX is the left edge of the horizontally centred text: the half width is cut to a
            // whole number before scaling, so x 400, width 201 and scale 0.5 give 400 - 100 * 0.5
            // = 350.
            int retX = (int)(x - (int)textSize.X / 2 * scale);

            // With a bitmap font a second copy is drawn behind the text; textColor2 and textColor3
            // each have their own background colour, and any other colour uses textColorBG1.
            if (this.bitmapFont)
            {
                Color textcolorbg = this.textColorBG1;
                if (c == this.textColor2)
                {
                    textcolorbg = this.textColorBG2;
                }
                if (c == this.textColor3)
                {
                    textcolorbg = this.textColorBG3;
                }
                // In this branch the returned left edge is that of the background copy, shifted
                // right by 4 * scaleFactor * scale pixels.
                retX = (int)(x - (int)(textSize.X / 2f - 4f * scaleFactor) * scale);
                // The background copy is offset right and down by 4 * scaleFactor * scale and is
                // drawn before the foreground call so the foreground text is drawn over it.
                this.spriteBatch.DrawString(font, output, new Vector2((int)(x - (int)(textSize.X / 2f - 4f * scaleFactor) * scale), y - (int)(textSize.Y / 2f - 4f * scaleFactor) * scale), textcolorbg, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            }
            // The foreground is centred on x horizontally and on y vertically, using the same
            // whole-number halving as retX.
            this.spriteBatch.DrawString(font, output, new Vector2((int)(x - (int)textSize.X / 2 * scale), y - (int)textSize.Y / 2 * scale), c, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            return retX;
        }

        /// <summary>
        /// Draws a frame around rect from eight textures: four edge strips first, then four corner
        /// pieces on top of them; the inside of the rectangle is not filled.
        /// </summary>
        public void drawBox(Rectangle rect)
        {
            // Top and bottom strips start 10 percent of the top piece's scaled width in from each
            // side and are 20 percent narrower than rect, so the corners drawn later cover their
            // ends.
            this.spriteBatch.Draw(this.mSpriteBoxO, new Rectangle((int)(rect.X + 0.1f * this.mSpriteBoxO.Width * scaleFactor), rect.Y, (int)(rect.Width - 0.2f * this.mSpriteBoxO.Width * scaleFactor), (int)(this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            // The bottom strip is placed so its lower edge meets rect's bottom, using the height
            // of the lower left corner piece as the offset.
            this.spriteBatch.Draw(this.mSpriteBoxU, new Rectangle((int)(rect.X + 0.1f * this.mSpriteBoxO.Width * scaleFactor), (int)((float)rect.Y + rect.Height - this.mSpriteBoxLU.Height * scaleFactor), (int)(rect.Width - 0.2f * this.mSpriteBoxO.Width * scaleFactor), (int)(this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            // Left and right strips are inset vertically by 10 percent of the top piece's scaled
            // height at each end, mirroring the horizontal inset of the top and bottom strips.
            this.spriteBatch.Draw(this.mSpriteBoxL, new Rectangle((int)((float)rect.X), (int)(rect.Y + 0.1f * this.mSpriteBoxO.Height * scaleFactor), (int)(this.mSpriteBoxO.Width * scaleFactor), (int)(rect.Height - 0.2f * this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxR, new Rectangle((int)((float)rect.X + rect.Width - this.mSpriteBoxRO.Width * scaleFactor), (int)(rect.Y + 0.1f * this.mSpriteBoxO.Height * scaleFactor), (int)(this.mSpriteBoxO.Width * scaleFactor), (int)(rect.Height - 0.2f * this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            // Corners are drawn last at their own scaled sizes, each snapped to its corner of
            // rect, so they overlap the strip ends.
            this.spriteBatch.Draw(this.mSpriteBoxLO, new Rectangle((int)((float)rect.X), (int)((float)rect.Y), (int)(this.mSpriteBoxLO.Width * scaleFactor), (int)(this.mSpriteBoxLO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxRO, new Rectangle((int)((float)rect.X + rect.Width - this.mSpriteBoxRO.Width * scaleFactor), (int)((float)rect.Y), (int)(this.mSpriteBoxRO.Width * scaleFactor), (int)(this.mSpriteBoxRO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxLU, new Rectangle((int)((float)rect.X), (int)((float)rect.Y + rect.Height - this.mSpriteBoxLU.Height * scaleFactor), (int)(this.mSpriteBoxLU.Width * scaleFactor), (int)(this.mSpriteBoxLU.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxRU, new Rectangle((int)((float)rect.X + rect.Width - this.mSpriteBoxRU.Width * scaleFactor), (int)((float)rect.Y + rect.Height - this.mSpriteBoxRU.Height * scaleFactor), (int)(this.mSpriteBoxRU.Width * scaleFactor), (int)(this.mSpriteBoxRU.Height * scaleFactor)), Color.White);
        }
		//textOutPut String to print
		//xpos,ypos text position, left aligned
		//c text color
		//font spritefont
		public void drawTextLeftAligned(string output, int x, int y, Color c, SpriteFont font, float scale, int maxWidth)
        {
            // Halves the scale like drawText, but a too-wide string is shrunk in one proportional
            // step instead of in 0.05 steps.
            scale *= 0.5f;
            if (maxWidth > 0 && font.MeasureString(output).X * scale > maxWidth)
            {
                // The factor maxWidth / current width makes the text exactly maxWidth wide: a 400
                // pixel string at scale 0.5 is 200 wide, and with maxWidth 150 the scale becomes
                // 0.5 * 0.75 = 0.375.
                scale *= maxWidth / (font.MeasureString(output).X * scale);
            }
            Vector2 textSize = font.MeasureString(output);
            // Here only textColor2 has its own background colour; every other colour, textColor3
            // included, uses textColorBG1.
            if (this.bitmapFont)
            {
                Color textcolorbg = this.textColorBG1;
                if (c == this.textColor2)
                {
                    textcolorbg = this.textColorBG2;
                }
                // The background copy is shifted right by 4 * scaleFactor * scale and down by 4 *
                // scaleFactor * scale, matching the offset used by drawText.
                this.spriteBatch.DrawString(font, output, new Vector2((int)(x + 4f * scaleFactor * scale), y - (int)(textSize.Y / 2f - 4f * scaleFactor) * scale), textcolorbg, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            }
            // The text starts at x and is centred vertically on y.
            this.spriteBatch.DrawString(font, output, new Vector2(x, y - (int)textSize.Y / 2 * scale), c, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
        }
		//textOutPut String to print
		//xpos,ypos text position, horizontal right aligned
		//c text color
		//font spritefont
		public void drawTextRightAligned(string output, int x, int y, Color c, SpriteFont font, float scale, int maxWidth)
        {
            // Same scaling and fitting as drawTextLeftAligned; the text is then placed so its
            // right edge lands on x.
            scale *= 0.5f;
            if (maxWidth > 0 && font.MeasureString(output).X * scale > maxWidth)
            {
                scale *= maxWidth / (font.MeasureString(output).X * scale);
            }
            Vector2 textSize = font.MeasureString(output);
            if (this.bitmapFont)
            {
                Color textcolorbg = this.textColorBG1;
                if (c == this.textColor2)
                {
                    textcolorbg = this.textColorBG2;
                }
                // In this method the background copy is shifted by 4 * scaleFactor pixels in both
                // directions without multiplying by the text scale, so its offset does not shrink
                // with smaller text.
                this.spriteBatch.DrawString(font, output, new Vector2((int)(x - (int)textSize.X * scale + 4f * scaleFactor), y - (int)textSize.Y / 2 * scale + 4f * scaleFactor), textcolorbg, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            }
            // The left edge is x minus the full scaled width, e.g. x 600, width 200, scale 0.5
            // puts the text at 500.
            this.spriteBatch.DrawString(font, output, new Vector2((int)(x - (int)textSize.X * scale), y - (int)textSize.Y / 2 * scale), c, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Starts looping background music for the given number, but only when the game has control
        /// of the media player and the music setting mMusic is on.
        /// </summary>
        private void playMusic(int number)
        {
            // GameHasControl is false while the user plays their own music, so in that case
            // nothing is started.
            if (global::Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl && this.mMusic)
            {
                // Repeat is turned on before the switch, so it is set even when the number matches
                // no case and no track starts.
                global::Microsoft.Xna.Framework.Media.MediaPlayer.IsRepeating = true;
                switch (number)
                {
                    case 1:
                        global::Microsoft.Xna.Framework.Media.MediaPlayer.Play(this.music2);
                        break;
                    case 2:
                        global::Microsoft.Xna.Framework.Media.MediaPlayer.Play(this.music2);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Stops playback only when the game controls the media player, so music the user started
        /// is left running.
        /// </summary>
        private void stopMusic()
        {
            if (global::Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl)
            {
                global::Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
            }
        }

        /// <summary>
        /// Looks up a string by key through this.loader and returns its result unchanged.
        /// </summary>
        private string loaderGetString(string str)
        {
            return this.loader.GetString(str);
        }

        /// <summary>
        /// Maps an ID to a 128 by 128 pixel cell of a sheet laid out 11 cells per row, with ID 1 at
        /// the top-left cell.
        /// </summary>
        private Rectangle getRectFromID(int id)
        {
            // Negative IDs return the top-left cell at (0, 0).
            Rectangle result = new Rectangle(0, 0, 128, 128);
            if (id < 0)
            {
                return result;
            }
            // ID 13 gives column (12 % 11) = 1 and row (12 / 11) = 1, so the cell starts at (128,
            // 128); ID 11 is the last cell of the first row at (1280, 0).
            result.X = (id - 1) % 11 * 128;
            result.Y = (id - 1) / 11 * 128;
            return result;
        }

        /// <summary>
        /// Draws a half-transparent grey tile grid over the canvas that scrolls with offsetX and
        /// offsetY, using DrawLine for each 1 pixel line.
        /// </summary>
        private void drawEditorGrid()
        {
            this.editorShowGrid = true;
            if (this.editorShowGrid)
            {
                Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                // Vertical lines are spaced tileWidth apart and shifted left by offsetX modulo
                // tileWidth, so they follow horizontal scrolling without drawing lines past one
                // tile.
                for (int i = 0; i < this.mCanvasWidth; i += this.tileWidth)
                {
                    this.DrawLine(this.spriteBatch, new Vector2(i - this.offsetX % this.tileWidth, 0f), new Vector2(i - this.offsetX % this.tileWidth, this.mCanvasHeight), 1, color);
                }
                // rowOffset lines the rows up with the bottom of the canvas: a 720 pixel high
                // canvas with 64 pixel tiles leaves 720 % 64 = 16, giving an offset of 14.
                int rowOffset = this.mCanvasHeight % this.tileWidth - 2;
                for (int j = 0; j < this.mCanvasHeight; j += this.tileWidth)
                {
                    // Horizontal lines add offsetY modulo tileWidth, so vertical scrolling shifts
                    // them in the opposite sense to how offsetX shifts the columns.
                    this.DrawLine(this.spriteBatch, new Vector2(0f, j + this.offsetY % this.tileWidth + rowOffset), new Vector2(this.mCanvasWidth, j + this.offsetY % this.tileWidth + rowOffset), 1, color);
                }
            }
        }

        /// <summary>
        /// Draws a line of the given width from start to end with the 1x1 pixel texture, rotated
        /// to the line's angle.
        /// </summary>
        private void DrawLine(SpriteBatch batch, Vector2 start, Vector2 end, int width, Color color)
        {
            // The vector from start to end gives both the angle and the length of the line.
            Vector2 edge = end - start;
            // Atan2 returns the angle in radians from -pi to pi, which SpriteBatch uses as the
            // rotation.
            float angle = (float)Math.Atan2(edge.Y, edge.X);
            // The pixel texture is stretched to a rectangle as long as the line and width pixels
            // thick, rotated about its top-left corner at start; the length is cut to a whole
            // number, so a line shorter than 1 pixel draws nothing.
            batch.Draw(this.pixel, new Rectangle((int)start.X, (int)start.Y, (int)edge.Length(), width), null, color, angle, Vector2.Zero, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws the outline of a rectangle with lines of the given width.
        /// </summary>
        private void DrawBox(SpriteBatch batch, Rectangle rect, int width, Color color)
        {
            // Each side is a strip of thickness width inside rect; the strips overlap at the
            // corners, and a width of more than half the rectangle's size makes opposite strips
            // overlap too.
            batch.Draw(this.pixel, new Rectangle(rect.X, rect.Y, rect.Width, width), color);
            batch.Draw(this.pixel, new Rectangle(rect.X, rect.Bottom - width, rect.Width, width), color);
            batch.Draw(this.pixel, new Rectangle(rect.X, rect.Y, width, rect.Height), color);
            batch.Draw(this.pixel, new Rectangle(rect.Right - width, rect.Y, width, rect.Height), color);
        }
    }
}
