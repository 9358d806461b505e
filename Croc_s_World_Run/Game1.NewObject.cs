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
        private int newObject(int type, float posX, float posY)
        {
            int num = 0;
            // Finds the first slot whose object is not visible. A hidden object counts as a free
            // slot, so setting visible to false anywhere else gives its slot back to this pool.
            while (this.objects[num].visible)
            {
                num++;
                // When every slot is in use, the last slot is overwritten rather than the call
                // failing. The object that was there is lost without notice, so callers always get
                // a valid index back.
                if (num >= this.objects.Length)
                {
                    num = this.objects.Length - 1;
                    break;
                }
            }
            // A fresh sprite replaces the slot's contents, so no state carries over from the
            // object that used the slot before. Fields not set below keep the sprite's own
            // defaults.
            this.objects[num] = new Crocs_World_Run.sprite();
            this.objects[num].typ = type;
            this.objects[num].anchorPointx = 0f;
            this.objects[num].anchorPointy = 0f;
            this.objects[num].killsPlayer = true;

            this.objects[num].killFrame = 0;
            // Size is measured in tiles: the pixel size of the first frame, scaled, divided by the
            // tile width. For example, a 128 pixel frame at scaleFactor 1 with tileWidthNew 64 is
            // 2 tiles wide. Type numbers start at 1, so the sprite table row is type - 1, and a
            // type of 0 or below indexes out of range.
            this.objects[num].width = this.mSpriteObjects[type - 1, 0].Width * scaleFactor / (float)tileWidthNew;
            this.objects[num].height = this.mSpriteObjects[type - 1, 0].Height * scaleFactor / (float)tileWidthNew;
            this.objects[num].isCircle = false;
            this.objects[num].canBeShot = true;
            this.objects[num].canBeJumpedOn = true;
            this.objects[num].isCollectableItem = false;
            this.objects[num].visible = true;
            this.objects[num].animDelta = 1;
            this.objects[num].animMirror = false;
            this.objects[num].hit = false;
            // This overrides the 0 set a few lines above, so the default anchor is bottom-left.
            // Cases that set anchorPointy again override it once more.
            this.objects[num].anchorPointy = 1f;
            this.objects[num].layer = 2;
            this.objects[num].energy = 1f;
            this.objects[num].maxEnergy = 1f;
            this.objects[num].isEndBoss = false;
            this.objects[num].frameRate = 0.2f;
            // Each case changes only the fields that differ from the defaults above. Types 14, 39
            // and anything above 41 fall through to default and keep every default, including
            // position 0,0, because only the cases set positionx and positiony.
            switch (type)
            {
                case 1:
                    this.objects[num].numberFrames = 11;
                    this.objects[num].dx = 0f;
                    this.objects[num].frameRate = 0.08f;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].layer = 1;
                    this.objects[num].isCircle = true;
                    this.objects[num].canBeShot = false;
                    // Most types are shifted half a tile left so that an object placed on a grid
                    // cell sits centred on it.
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    // Types marked isCircle take their collision centre as half the width and half
                    // the height in from the position. Type 10 instead uses a centre offset of 0
                    // horizontally and a tenth of its height upward, which matches its centred 0.5
                    // anchor.
                    this.objects[num].deltaCenterPositionx = this.objects[num].width * 0.5f;
                    this.objects[num].deltaCenterPositiony = this.objects[num].height * 0.5f;
                    break;
                case 2:
                    this.objects[num].numberFrames = 4;
                    this.objects[num].dx = 3.5f;
                    this.objects[num].frameRate = 0.02f;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 3:
                    this.objects[num].numberFrames = 8;
                    this.objects[num].layer = 1;
                    this.objects[num].dx = 0f;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].dy = 12.5f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].positionx = posX - 0.5f;
                    // Type 3 is raised by its full height and the raised value is kept as
                    // startPosY, so its vertical movement (dy 12.5) is measured from that raised
                    // start.
                    this.objects[num].positiony = posY - this.objects[num].height;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    break;
                case 4:
                    this.objects[num].numberFrames = 7;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].killFrame = 7;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].animMirror = true;
                    break;
                case 5:
                    // The collectable types set numberFrames to 0. Types 5 and 6 are lifted by
                    // half their height, while types 20 to 23 are lifted by their full height.
                    // Types 5, 6, 20 and 21 start with status 1, and types 22 and 23 start with
                    // status 0.
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dy = 7.48f;
                    this.objects[num].dx = 1f;
                    this.objects[num].status = 1;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY - this.objects[num].height * 0.5f;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isCollectableItem = true;
                    break;
                case 6:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dy = 7.48f;
                    this.objects[num].dx = 3.3f;
                    this.objects[num].status = 1;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY - this.objects[num].height * 0.5f;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isCollectableItem = true;
                    break;
                case 7:
                    this.objects[num].numberFrames = 8;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 8:
                    this.objects[num].numberFrames = 9;
                    this.objects[num].dx = 1.78f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].killFrame = 9;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 9:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].canBeShot = false;
                    this.objects[num].killsPlayer = false;
                    break;
                case 10:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].layer = 3;
                    this.objects[num].anchorPointx = 0.5f;
                    this.objects[num].anchorPointy = 0.5f;
                    this.objects[num].dx = 1f;
                    this.objects[num].isCircle = true;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].deltaCenterPositionx = 0f;
                    this.objects[num].deltaCenterPositiony = -this.objects[num].height * 0.1f;
                    break;
                case 11:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].layer = 3;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].canBeShot = false;
                    break;
                case 12:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].anchorPointx = 0.5f;
                    this.objects[num].anchorPointy = 0f;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    break;

                case 13:
                    this.objects[num].numberFrames = 1;
                    this.objects[num].dx = 0f;
                    this.objects[num].frameRate = 0.3f;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    // The checkpoint takes the current value of counterCheckpoint, so this counter
                    // has to be set before each checkpoint is placed if every checkpoint needs its
                    // own ID.
                    this.objects[num].checkpointID = counterCheckpoint;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    break;
                case 15:
                    this.objects[num].numberFrames = 4;
                    this.objects[num].dx = 3.57f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    break;

                case 16:
                    this.objects[num].numberFrames = 6;
                    this.objects[num].dx = -3.57f;
                    // limitX1 holds a copy of the starting speed of -3.57, so the original speed
                    // can still be read after dx changes.
                    this.objects[num].limitX1 = this.objects[num].dx;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 17:
                    this.objects[num].numberFrames = 8;
                    this.objects[num].dx = 0f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].animMirror = true;
                    break;
                case 18:
                    this.objects[num].numberFrames = 5;
                    // The starting frame is random between 0 and 5. This means several objects of
                    // this type do not animate in step.
                    this.objects[num].animFrame = (float)(this.generator.NextDouble() * 5.0);
                    this.objects[num].dx = 0f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].deltaCenterPositionx = this.objects[num].width * 0.5f;
                    this.objects[num].deltaCenterPositiony = this.objects[num].height * 0.5f;
                    break;
                case 19:
                    this.objects[num].numberFrames = 0;
                    // Type 19 uses a fixed size of 1 by 1.2 tiles instead of the size taken from
                    // its sprite.
                    this.objects[num].width = 1f;
                    this.objects[num].height = 1.2f;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].canBeShot = false;
                    this.objects[num].killsPlayer = false;
                    break;
                case 20:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].status = 1;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY - this.objects[num].height;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isCollectableItem = true;
                    break;
                case 21:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].status = 1;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY - this.objects[num].height;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isCollectableItem = true;
                    break;
                case 22:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].status = 0;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY - this.objects[num].height;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isCollectableItem = true;
                    break;
                case 23:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].status = 0;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY - this.objects[num].height;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isCollectableItem = true;
                    break;
                case 24:
                    this.objects[num].numberFrames = 4;
                    this.objects[num].animMirror = true;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].status = 0;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    // Boss types 24 to 27 set maxEnergy equal to their starting energy. Type 38
                    // raises energy to 2 but leaves maxEnergy at the default of 1.
                    this.objects[num].isEndBoss = true;
                    this.objects[num].energy = 7f;
                    this.objects[num].maxEnergy = this.objects[num].energy;
                    break;
                case 25:
                    this.objects[num].numberFrames = 4;
                    this.objects[num].dx = 2.68f;
                    this.objects[num].dy = 1.79f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].status = 0;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    // Types 25 and 27 move on both axes, so both start coordinates are kept as the
                    // reference point for that movement.
                    this.objects[num].startPosX = this.objects[num].positionx;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isEndBoss = true;
                    this.objects[num].energy = 5f;
                    this.objects[num].maxEnergy = this.objects[num].energy;
                    break;
                case 26:
                    this.objects[num].numberFrames = 10;
                    this.objects[num].animMirror = true;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].status = 0;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isEndBoss = true;
                    this.objects[num].energy = 7f;
                    this.objects[num].maxEnergy = this.objects[num].energy;
                    break;
                case 27:
                    this.objects[num].numberFrames = 8;
                    this.objects[num].dx = 2.68f;
                    this.objects[num].dy = 3.57f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].status = 0;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].startPosX = this.objects[num].positionx;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].isEndBoss = true;
                    this.objects[num].energy = 5f;
                    this.objects[num].maxEnergy = this.objects[num].energy;
                    break;
                case 28:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dx = 0f;
                    this.objects[num].dy = 0f;
                    this.objects[num].frameRate = 0.05f;
                    this.objects[num].killsPlayer = true;
                    this.objects[num].isCircle = true;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].deltaCenterPositionx = this.objects[num].width * 0.5f;
                    this.objects[num].deltaCenterPositiony = this.objects[num].height * 0.5f;
                    break;
                case 29:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dx = 0f;
                    this.objects[num].dy = 0f;
                    this.objects[num].frameRate = 0.05f;
                    this.objects[num].killsPlayer = true;
                    this.objects[num].isCircle = true;
                    this.objects[num].canBeShot = false;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].deltaCenterPositionx = this.objects[num].width * 0.5f;
                    this.objects[num].deltaCenterPositiony = this.objects[num].height * 0.5f;
                    break;
                case 30:
                    this.objects[num].numberFrames = 0;
                    this.objects[num].dx = 0f;
                    this.objects[num].dy = 3.57f;
                    this.objects[num].layer = 1;
                    this.objects[num].positionx = posX;
                    // Placed one tile above the cell. The checkpoint ID is taken from
                    // counterCheckpoint in the same way as type 13.
                    this.objects[num].positiony = posY - 1f;
                    this.objects[num].startPosY = this.objects[num].positiony;
                    this.objects[num].checkpointID = counterCheckpoint;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    this.objects[num].canBeJumpedOn = false;
                    break;
                case 31:
                    this.objects[num].numberFrames = 8;
                    this.objects[num].dx = 2.89f;
                    this.objects[num].frameRate = 0.05f;
                    this.objects[num].canBeJumpedOn = true;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 32:
                    this.objects[num].numberFrames = 5;
                    this.objects[num].animMirror = true;
                    this.objects[num].dx = 1.5f;
                    this.objects[num].layer = 1;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 33:
                    this.objects[num].numberFrames = 11;
                    this.objects[num].animMirror = true;
                    this.objects[num].dy = 0.89f;
                    this.objects[num].isCircle = true;
                    this.objects[num].deltaCenterPositionx = this.objects[num].width * 0.5f;
                    this.objects[num].deltaCenterPositiony = this.objects[num].height * 0.5f;
                    this.objects[num].layer = 1;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 34:
                    this.objects[num].numberFrames = 1;
                    this.objects[num].dx = 10f;
                    this.objects[num].canBeJumpedOn = true;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;
                case 35:
                    this.objects[num].dx = 2f;
                    // This is the only type shifted half a tile right instead of left. It also
                    // keeps the default numberFrames.
                    this.objects[num].positionx = posX + 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    break;
                case 36:
                    this.objects[num].numberFrames = 4;
                    this.objects[num].dy = 2.5f;
                    this.objects[num].frameRate = 0.02f;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].startPosY = posY;
                    break;
                case 37:
                    this.objects[num].numberFrames = 3;
                    this.objects[num].dx = 0f;
                    this.objects[num].animMirror = true;
                    this.objects[num].frameRate = 0.2f;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].layer = 1;
                    this.objects[num].isCircle = true;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].deltaCenterPositionx = this.objects[num].width * 0.5f;
                    this.objects[num].deltaCenterPositiony = this.objects[num].height * 0.5f;
                    break;

                case 38:
                    this.objects[num].numberFrames = 7;
                    this.objects[num].dx = 0.89f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].energy = 2f;
                    this.objects[num].killFrame = 8;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    break;

                case 40:
                    this.objects[num].numberFrames = 1;
                    this.objects[num].dx = 1f;
                    this.objects[num].length = 4f;
                    this.objects[num].frameRate = 0.1f;
                    this.objects[num].positionx = posX;
                    this.objects[num].positiony = posY;
                    this.objects[num].canBeJumpedOn = false;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].canBeShot = false;
                    break;
                case 41:
                    this.objects[num].numberFrames = 11;
                    this.objects[num].dx = 0f;
                    this.objects[num].frameRate = 0.08f;
                    this.objects[num].killsPlayer = false;
                    this.objects[num].layer = 1;
                    this.objects[num].isCircle = true;
                    this.objects[num].canBeShot = false;
                    this.objects[num].positionx = posX - 0.5f;
                    this.objects[num].positiony = posY;
                    this.objects[num].deltaCenterPositionx = this.objects[num].width * 0.5f;
                    this.objects[num].deltaCenterPositiony = this.objects[num].height * 0.5f;
                    break;
                default:
                    break;
            }
            // Objects that start more than their own height above the top edge are hidden at once
            // and so do not take part in play. Type 3 is exempt because its position is raised by
            // its full height at placement, so a type 3 placed on the top row would otherwise be
            // hidden straight away.
            if (this.objects[num].typ != 3 && this.objects[num].positiony < -this.objects[num].height)
            {
                this.objects[num].visible = false;
            }
            // The grid cell is recorded from the requested posX and posY, not from the adjusted
            // position. The +1 on the row turns the placement into the bottom-anchored row. A cast
            // to int truncates toward zero, so a posX of -0.5 gives 0.
            this.objects[num].gridX = (int)posX;
            this.objects[num].gridY = (int)posY + 1;
            return num;
        }

        //textOutPut String to print
        //xpos,ypos text position, horizontal middle aligned
        //c text color
        //font spritefont

        public int drawText(string output, int x, int y, Color c, SpriteFont font, float scale, int maxWidth = 0)
        {
            // Callers pass scales twice the drawn size, so the scale is halved first. With
            // maxWidth above 0, the scale then drops in steps of 0.05 until the text fits. If the
            // scale goes to zero or below, the text has no width and the loop ends.
            scale = scale * 0.5f;
            if (maxWidth > 0)
            {
                while (font.MeasureString(output).X * scale > maxWidth)
                {
                    scale -= 0.05f;
                }
            }
            Vector2 vector = font.MeasureString(output);

            // The returned value is the left edge of the centred text, so callers can place
            // something next to it. In bitmap mode it is recomputed with the shadow offset
            // included.
            int retX = (int)(x - (int)vector.X / 2 * scale);

            // A bitmap font gets a shadow first, drawn 4 scaled units down and to the right in a
            // matching background colour, and the main text is then drawn over it. The order
            // matters because the shadow must sit underneath.
            if (this.bitmapFont)
            {
                Color textcolorbg = this.textColorBG1;
                // textColor3 is checked last, so if it equals textColor2 the third background
                // colour is used.
                if (c == this.textColor2)
                {
                    textcolorbg = this.textColorBG2;
                }
                if (c == this.textColor3)
                {
                    textcolorbg = this.textColorBG3;
                }
                retX = (int)((float)x - (int)(vector.X / 2f - 4f * scaleFactor) * scale);
                this.spriteBatch.DrawString(font, output, new Vector2((float)(int)((float)x - (int)(vector.X / 2f - 4f * scaleFactor) * scale), (float)y - (int)(vector.Y / 2f - 4f * scaleFactor) * scale), textcolorbg, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            }
            this.spriteBatch.DrawString(font, output, new Vector2((float)(int)((float)x - (int)vector.X / 2 * scale), (float)y - (int)vector.Y / 2 * scale), c, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            return retX;
        }

        /// <summary>
        /// The frame is drawn as four stretched edges followed by four corners. The corners come
        /// last so that they cover the edge ends. The edges are inset by a tenth of an edge tile at
        /// each end, so rect should be at least a few edge tiles wide and high, or the edge widths
        /// turn negative.
        /// </summary>
        public void drawBox(Rectangle rect)
        {
            this.spriteBatch.Draw(this.mSpriteBoxO, new Rectangle((int)((float)rect.X + 0.1f * (float)this.mSpriteBoxO.Width * scaleFactor), rect.Y, (int)((float)rect.Width - 0.2f * (float)this.mSpriteBoxO.Width * scaleFactor), (int)((float)this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxU, new Rectangle((int)((float)rect.X + 0.1f * (float)this.mSpriteBoxO.Width * scaleFactor), (int)((float)rect.Y + (float)rect.Height - (float)this.mSpriteBoxLU.Height * scaleFactor), (int)((float)rect.Width - 0.2f * (float)this.mSpriteBoxO.Width * scaleFactor), (int)((float)this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxL, new Rectangle((int)((float)rect.X), (int)((float)rect.Y + 0.1f * (float)this.mSpriteBoxO.Height * scaleFactor), (int)((float)this.mSpriteBoxO.Width * scaleFactor), (int)((float)rect.Height - 0.2f * (float)this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxR, new Rectangle((int)((float)rect.X + (float)rect.Width - (float)this.mSpriteBoxRO.Width * scaleFactor), (int)((float)rect.Y + 0.1f * (float)this.mSpriteBoxO.Height * scaleFactor), (int)((float)this.mSpriteBoxO.Width * scaleFactor), (int)((float)rect.Height - 0.2f * (float)this.mSpriteBoxO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxLO, new Rectangle((int)((float)rect.X), (int)((float)rect.Y), (int)((float)this.mSpriteBoxLO.Width * scaleFactor), (int)((float)this.mSpriteBoxLO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxRO, new Rectangle((int)((float)rect.X + (float)rect.Width - (float)this.mSpriteBoxRO.Width * scaleFactor), (int)((float)rect.Y), (int)((float)this.mSpriteBoxRO.Width * scaleFactor), (int)((float)this.mSpriteBoxRO.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxLU, new Rectangle((int)((float)rect.X), (int)((float)rect.Y + (float)rect.Height - (float)this.mSpriteBoxLU.Height * scaleFactor), (int)((float)this.mSpriteBoxLU.Width * scaleFactor), (int)((float)this.mSpriteBoxLU.Height * scaleFactor)), Color.White);
            this.spriteBatch.Draw(this.mSpriteBoxRU, new Rectangle((int)((float)rect.X + (float)rect.Width - (float)this.mSpriteBoxRU.Width * scaleFactor), (int)((float)rect.Y + (float)rect.Height - (float)this.mSpriteBoxRU.Height * scaleFactor), (int)((float)this.mSpriteBoxRU.Width * scaleFactor), (int)((float)this.mSpriteBoxRU.Height * scaleFactor)), Color.White);
        }
		//textOutPut String to print
		//xpos,ypos text position, left aligned
		//c text color
		//font spritefont
		public void drawTextLeftAligned(string output, int x, int y, Color c, SpriteFont font, float scale, int maxWidth)
        {
            scale *= 0.5f;
            if (maxWidth > 0 && font.MeasureString(output).X * scale > maxWidth)
            {
                // The overflow is fixed in one step by multiplying by the ratio of maxWidth to the
                // measured width. For example, text 400 wide with a maxWidth of 300 is scaled by
                // 0.75. This is unlike the stepwise shrink in drawText.
                scale *= maxWidth / (font.MeasureString(output).X * scale);
            }
            Vector2 vector = font.MeasureString(output);
            if (this.bitmapFont)
            {
                // Only textColor2 has its own background colour here. Every other colour,
                // textColor3 included, gets textColorBG1.
                Color textcolorbg = this.textColorBG1;
                if (c == this.textColor2)
                {
                    textcolorbg = this.textColorBG2;
                }
                this.spriteBatch.DrawString(font, output, new Vector2((float)(int)((float)x + 4f * scaleFactor * scale), (float)y - (int)(vector.Y / 2f - 4f * scaleFactor) * scale), textcolorbg, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            }
            // x is the left edge and y is the vertical centre of the text.
            this.spriteBatch.DrawString(font, output, new Vector2((float)x, (float)y - (int)vector.Y / 2 * scale), c, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
        }
		//textOutPut String to print
		//xpos,ypos text position, horizontal right aligned
		//c text color
		//font spritefont
		public void drawTextRightAligned(string output, int x, int y, Color c, SpriteFont font, float scale, int maxWidth)
        {
            scale *= 0.5f;
            if (maxWidth > 0 && font.MeasureString(output).X * scale > maxWidth)
            {
                scale *= maxWidth / (font.MeasureString(output).X * scale);
            }
            Vector2 vector = font.MeasureString(output);
            if (this.bitmapFont)
            {
                Color textcolorbg = this.textColorBG1;
                if (c == this.textColor2)
                {
                    textcolorbg = this.textColorBG2;
                }
                // The shadow's vertical offset is added after scaling, so it does not shrink with
                // the text scale as it does in the other text methods.
                this.spriteBatch.DrawString(font, output, new Vector2((float)(int)((float)x - (int)vector.X * scale + 4f * scaleFactor), (float)y - (int)vector.Y / 2 * scale + 4f * scaleFactor), textcolorbg, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
            }
            // x is the right edge, since the full scaled width is subtracted from it.
            this.spriteBatch.DrawString(font, output, new Vector2((float)(int)((float)x - (int)vector.X * scale), (float)y - (int)vector.Y / 2 * scale), c, 0f, new Vector2(0f, 0f), scale, SpriteEffects.None, 0f);
        }

        private void playMusic(int number)
        {
            // Music plays only when the media player is free for the game and music is turned on.
            // This way the game does not interrupt music the user is already playing, and numbers
            // other than 1 and 2 do nothing.
            if (global::Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl && this.mMusic)
            {
                // Repeating is set before Play so that the track loops from its first run.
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

        private void stopMusic()
        {
            // Stop is called only when the game has control, so music started by the user keeps
            // playing.
            if (global::Microsoft.Xna.Framework.Media.MediaPlayer.GameHasControl)
            {
                global::Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
            }
        }

        private string loaderGetString(string str)
        {
            return this.loader.GetString(str);
        }

        /// <summary>
        /// Maps a tile ID starting at 1 to a 128 by 128 cell in a sheet 11 tiles wide. For example,
        /// ID 13 gives column 1 and row 1, which is x 128 and y 128. A negative ID returns the cell
        /// at 0,0, and so does ID 1. ID 0 gives x -128.
        /// </summary>
        private Rectangle getRectFromID(int id)
        {
            Rectangle result = new Rectangle(0, 0, 128, 128);
            if (id < 0)
            {
                return result;
            }
            int num = (id - 1) % 11 * 128;
            int num2 = (id - 1) / 11 * 128;
            result.X = num;
            result.Y = num2;
            return result;
        }

        private void drawEditorGrid()
        {
            this.editorShowGrid = true;
            if (this.editorShowGrid)
            {
                // The grid is drawn in half-transparent grey so that the level stays visible
                // underneath.
                Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                for (int i = 0; i < this.mCanvasWidth; i += this.tileWidthNew)
                {
                    // Vertical lines are shifted by the scroll offset modulo the tile width, so
                    // they scroll with the level without having to cover its whole width.
                    this.DrawLine(this.spriteBatch, new Vector2((float)i - this.offsetX % (float)this.tileWidthNew, 0f), new Vector2((float)i - this.offsetX % (float)this.tileWidthNew, (float)this.mCanvasHeight), 1, color);
                }
                // Horizontal lines are shifted by the canvas height's remainder against the tile
                // width, minus 2, so the rows line up with the bottom of the screen rather than
                // the top.
                int num = this.mCanvasHeight % this.tileWidthNew - 2;
                for (int j = 0; j < this.mCanvasHeight; j += this.tileWidthNew)
                {
                    this.DrawLine(this.spriteBatch, new Vector2(0f, (float)j + this.offsetY % (float)this.tileWidthNew + (float)num), new Vector2((float)this.mCanvasWidth, (float)j + this.offsetY % (float)this.tileWidthNew + (float)num), 1, color);
                }
            }
        }

        /// <summary>
        /// Draws a line of the given width from start to end with the 1x1 pixel texture, rotated
        /// to the line's angle.
        /// </summary>
        private void DrawLine(SpriteBatch batch, Vector2 start, Vector2 end, int width, Color color)
        {
            Vector2 edge = end - start;
            float angle = (float)Math.Atan2(edge.Y, edge.X);
            batch.Draw(this.pixel, new Rectangle((int)start.X, (int)start.Y, (int)edge.Length(), width), null, color, angle, Vector2.Zero, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws the outline of a rectangle with lines of the given width.
        /// </summary>
        private void DrawBox(SpriteBatch batch, Rectangle rect, int width, Color color)
        {
            batch.Draw(this.pixel, new Rectangle(rect.X, rect.Y, rect.Width, width), color);
            batch.Draw(this.pixel, new Rectangle(rect.X, rect.Bottom - width, rect.Width, width), color);
            batch.Draw(this.pixel, new Rectangle(rect.X, rect.Y, width, rect.Height), color);
            batch.Draw(this.pixel, new Rectangle(rect.Right - width, rect.Y, width, rect.Height), color);
        }
    }
}
