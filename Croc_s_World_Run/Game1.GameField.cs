/*
 * Draws and edits a tile map held in a three-layer-plus grid, scrolled by offsetX and offsetY.
 * drawGameField puts the visible part of the map on screen one layer group at a time, and
 * createMapTexture renders the whole map, its objects and the player into an off-screen texture
 * sized to fit a box. The editor grid editorGameField is the source for play: processGamefield
 * copies it into gameField and auto-shapes ground edges and water surfaces, and
 * editorCreateObjects turns placement tiles into entries of the objects array and clears those
 * tiles. The pixel-to-tile helpers invert the drawing arithmetic so clicks land on the tile that
 * was drawn there.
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
using Windows.Storage;
using System.Xml.Serialization;

namespace Croc_s_World_Run
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    /// 

    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Returns true for the placement IDs in this list. Besides enemies, the list also holds
        /// the jewel, platform, fireball and fire IDs. drawGameField uses it to hide these tiles
        /// from the layer-1 pass while editorMode is on.
        /// </summary>
        private bool isEnemyTile(int tileID)
        {
            if ((tileID == const_IDJewel)
                || (tileID == const_IDSnail)
                || (tileID == const_IDArmadillo)
                || (tileID == const_IDBee)
                || (tileID == const_IDBeeVert)
                || (tileID == const_IDBlueFish)
                || (tileID == const_IDCrab)
                || (tileID == const_IDFastEnemy)
                || (tileID == const_IDFish)
                || (tileID == const_IDHedgehog)
                || (tileID == const_IDJellyFish)
                || (tileID == const_IDJumper)
                 || (tileID == const_IDPoisonBug)
                || (tileID == const_IDPlatform)
                || (tileID == const_IDFireball)
                || (tileID == const_IDFire)
                || (tileID == const_IDMole))
                return true;
            return false;
        }

        /// <summary>
        /// Draws the visible window of the map. A layer value of 1 draws only decoration tiles from
        /// mSpriteTiles[1]. A value of 2 draws raw layers 2, 1 and 4 from mSpriteTiles[0], in that
        /// order, so later layers cover earlier ones. Any other value draws nothing. Every visible
        /// cell is read on all four layers whichever value is passed.
        /// </summary>
        private void drawGameField(int layer)
        {
            Rectangle src = new Rectangle(0, 0, 128, 128);

            Color color = Color.White;
            Color backgroundColor = Color.White;

            // Number of map rows that lie beyond the canvas when offsetY is 0, rounded to even.
            // Example: mapHeight 20, tileWidth 64, canvas height 480 gives (1280 - 480) / 64 =
            // 12.5, which rounds to 12.
            int hiddenRows = (int)(Math.Round((double)(mapHeight * tileWidth - mCanvasHeight) / tileWidth));

            // First visible map column. Example: offsetX 200 with tileWidth 64 gives column 3, and
            // the remainder of 8 pixels shifts every tile 8 px left.
            int xPos = (int)(offsetX / tileWidth);
            // Raising offsetY lowers yPos, which scrolls the view toward row 0. Map row 0 is the
            // top row.
            int yPos = hiddenRows - (int)(offsetY / tileWidth);

            // Leftover pixels below the last whole row, minus 2, added to every row's y. Example:
            // 480 % 64 = 32, so rowShiftY is 30. It is -2 when the canvas height is a whole number of
            // tiles.
            int rowShiftY = mCanvasHeight % tileWidth - 2;

            // Any exception stops the rest of the field from drawing for this call. It is caught
            // without a message.
            try
            {
                //Draw the Map
                for (int i = 0; i < (int)((float)mCanvasWidth / tileWidth) + 2; i++)
                {
                    // One extra column and one extra row cover the partial tiles at the edges
                    // while the view is scrolled. The row actually read is j + yPos - 1.
                    for (int j = 0; j < (int)((float)mCanvasHeight / tileWidth) + 1; j++)
                    {
                        int tileID;

                        //Tiles from Tilesheet 1
                        tileID = getRawTileGID(i + xPos, j + yPos-1, 2);
                        if (layer == 2)
                        {
                            if (tileID > 0)
                            {
                                
                                // Sheet 1 is laid out 11 tiles to a row, 128 px each, and GIDs
                                // start at 1. Example: GID 13 gives index 12, so column 1 and row
                                // 1, which is source (128, 128).
                                int tileOffsetX = ((tileID - 1) % 11) * 128;
                                int tileOffsetY = ((tileID - 1) / 11) * 128;

                                src.X = tileOffsetX;
                                src.Y = tileOffsetY;

                                if ((tileID == const_IDWater) || ((tileID >= const_firstWater) && (tileID <= const_lastWater)))
                                {
                                    // Screen x is the column's slot minus the sub-tile scroll.
                                    // Screen y also subtracts one tile less the vertical
                                    // remainder, then adds rowShiftY.
                                    spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(i * tileWidth - offsetX % tileWidth), (int)(j * tileWidth - (tileWidth - offsetY % tileWidth)) + rowShiftY, tileWidth, tileWidth), src, color);
                                }

                                else
                                    spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(i * tileWidth - offsetX % tileWidth), (int)(j * tileWidth - (tileWidth - offsetY % tileWidth)) + rowShiftY, tileWidth, tileWidth), src, Color.White);
                            }

                        }

                        //Decoration Tiles
                        tileID = getRawTileGID(i + xPos, j + yPos-1, 3); 
                        if (layer == 1)
                        {
                            if (tileID > 0)
                            {
                                // Decoration GIDs follow the 132 GIDs of sheet 1, so GID 133 maps
                                // to the decoration sheet's first cell. The column count comes
                                // from decorationWidth / 128.
                                tileID -= 132;
                                int tileOffsetX = ((tileID - 1) % (decorationWidth / 128)) * 128;
                                int tileOffsetY = ((tileID - 1) / (decorationWidth / 128)) * 128;

                                src.X = tileOffsetX;
                                src.Y = tileOffsetY;

                                spriteBatch.Draw(mSpriteTiles[1], new Rectangle((int)(i * tileWidth - offsetX % tileWidth), (int)(j * tileWidth - (tileWidth - offsetY % tileWidth)) + rowShiftY, tileWidth, tileWidth), src, Color.White);

                            }
                        }

                        //Lava and Water
                        tileID = getRawTileGID(i + xPos, j + yPos-1, 1);
                        if (layer == 2)
                        {
                            if (tileID > 0)
                            {
                                // In editor mode, placement tiles are not drawn in this pass.
                                if(!editorMode || !isEnemyTile(tileID))
                                {
                                    int tileOffsetX = ((tileID - 1) % 11) * 128;
                                    int tileOffsetY = ((tileID - 1) / 11) * 128;
                                    src.X = tileOffsetX;
                                    src.Y = tileOffsetY;

                                    backgroundColor = Color.White;
                                    // In game states from 50 up, layer-1 tiles are drawn at half
                                    // strength while the first water tile is the selected editor
                                    // tile.
                                    if (gamestate >= 50)
                                    {
                                        if(editorSelectedTile == const_firstWater)
                                            backgroundColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                                    }
                                    spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(i * tileWidth - offsetX % tileWidth), (int)(j * tileWidth - (tileWidth - offsetY % tileWidth)) + rowShiftY, tileWidth, tileWidth), src, backgroundColor);
                                }
                            }
                        }
                      
                        //top tile
                        tileID = getRawTileGID(i + xPos, j + yPos-1, 4);
                        if (layer == 2)
                        {
                            if (tileID > 0)
                            {
                                int tileOffsetX = ((tileID - 1) % 11) * 128;
                                int tileOffsetY = ((tileID - 1) / 11) * 128;

                                src.X = tileOffsetX;
                                src.Y = tileOffsetY;
                                spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(i * tileWidth - offsetX % tileWidth), (int)(j * tileWidth - (tileWidth - offsetY % tileWidth)) + rowShiftY, tileWidth, tileWidth), src, Color.White);
                            }
                        }
                    }
                }

            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns true only on the frame the key goes from up to down. It compares the live
        /// keyboard against oldKeyboardState, so that field must hold the previous frame's state.
        /// </summary>
        private bool isNewKeyPressed(Keys keys)
        {
            KeyboardState ks = Keyboard.GetState();

            if (oldKeyboardState.IsKeyUp(keys) && ks.IsKeyDown(keys))
                return true;

            return false;
        }

        /// <summary>
        /// The mirror of isNewKeyPressed: true only on the frame the key goes from down to up.
        /// </summary>
        private bool isNewKeyReleased(Keys keys)
        {
            KeyboardState ks = Keyboard.GetState();

            if (oldKeyboardState.IsKeyDown(keys) && ks.IsKeyUp(keys))
                return true;

            return false;
        }

      
        /// <summary>
        /// Reads the editor grid, with a 1-based layer. Cells outside the map return 2, which is
        /// one of isGroundTile's IDs. Autotiling therefore treats the map border as solid ground
        /// and draws no edge piece facing it. The layer is not range-checked.
        /// </summary>
        private int getEditorGID(int x, int y, int layer)
        {
            if (x < 0 || x >= mapWidth)
                return 2;

            if (y < 0 || y >= mapHeight)
                return 2;



            return editorGameField[x, y, layer - 1];
        }

        /// <summary>
        /// Writes into the editor grid. Coordinates arrive as floats and are checked before
        /// truncation, so -0.5 is rejected while 19.9 on a 20-wide map writes column 19. The layer
        /// must be 1 to 4; anything else is ignored.
        /// </summary>
        private void setEditorGID(float tileX, float tileY, int layer, int newID)
        {
            if (tileX < 0 || tileX >= mapWidth)
                return;

            if (tileY < 0 || tileY >= mapHeight)
                return;

            if (layer < 1 || layer >= 5)
                return;
            if ((tileX < mapWidth) && (tileX >= 0) && (tileY < mapHeight) && (tileY >=  0))
            {
                editorGameField[(int)tileX, (int)tileY, layer - 1] = newID;
            }
        }

        /// <summary>
        /// Renders the whole map, background, objects and player into a new render target and
        /// returns it. The caller owns that texture. The texture is left unset on the device before
        /// returning, so later drawing goes to the back buffer again.
        /// </summary>
        private Texture2D createMapTexture(int maxWidth, int maxHeight)
        {
            Rectangle src = new Rectangle(0, 0, 128, 128);

            Color mapColor = Color.White;

            // Square tiles use the smaller of the two fit factors. Example: a 400 x 200 box and a
            // 100 x 20 map give factors 4 and 10, so the tile size is 4 px and the target is 400 x
            // 80.
            float tileSize = ((float)maxWidth / mapWidth); //width factor
            float tileSizeForHeight = ((float)maxHeight / mapHeight); //height factor

            if (tileSizeForHeight < tileSize)
                tileSize = tileSizeForHeight;

            float mapOffsetX = 0;
            float mapOffsetY = 0;

            RenderTarget2D renderTarget = new RenderTarget2D(GraphicsDevice, (int)(tileSize * mapWidth), (int)(tileSize * mapHeight), false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24);

            GraphicsDevice.SetRenderTarget(renderTarget);
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            try
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null);


                //Draw the Background and Map
                if (worldType == 1)
                {
                    // Each worldType from 1 to 6 has its own sky colour. Any other value leaves
                    // the target uncleared.
                    GraphicsDevice.Clear(new Color(0.168f, 0.713f, 1f));
                }
                else if (worldType == 2)
                {
                    GraphicsDevice.Clear(new Color(0.341f, 0.666f, 0.972f));
                }
                else if (worldType == 3)
                {
                    GraphicsDevice.Clear(new Color(0.29f, 0.764f, 0.917f));
                }
                else if (worldType == 4)
                {
                    GraphicsDevice.Clear(new Color(0.443f, 0.462f, 0.698f));
                }
                else if (worldType == 5)
                {
                    GraphicsDevice.Clear(new Color(22, 18, 30));
                }
                else if (worldType == 6)
                {
                    GraphicsDevice.Clear(new Color(0.004f, 0.078f, 0.059f));
                }

                //Draw Background 1
                float spriteScale = (13f * tileSize / 1536f) * 2;
                // spriteScale above equals 26 * tileSize / 1536. Both backgrounds are
                // bottom-aligned and tiled from x 0. Each copy overlaps the last by 1 px, and
                // tiling stops once x reaches mCanvasWidth. The do-while draws at least one copy.
                float backgroundX = 0;

                do
                {
                    spriteBatch.Draw(mSpriteBackground1, new Rectangle((int)backgroundX, renderTarget.Height - (int)(mSpriteBackground1.Height * spriteScale), (int)(mSpriteBackground1.Width * spriteScale), (int)(mSpriteBackground1.Height * spriteScale)), Color.White);

                    backgroundX += mSpriteBackground1.Width * spriteScale - 1;
                }
                while (backgroundX < mCanvasWidth);

                //Draw Background 2
                backgroundX = 0;
                
                do
                {
                    // The second background is also scaled by scaleFactorBackground2, both in size
                    // and in how far each copy steps.
                    spriteBatch.Draw(mSpriteBackground2, new Rectangle((int)backgroundX, (int)(renderTarget.Height - mSpriteBackground2.Height * spriteScale * scaleFactorBackground2), (int)(mSpriteBackground2.Width * spriteScale * scaleFactorBackground2), (int)(mSpriteBackground2.Height * spriteScale * scaleFactorBackground2)), Color.White);

                    backgroundX += mSpriteBackground2.Width * spriteScale * scaleFactorBackground2 - 1;
                }
                while (backgroundX < mCanvasWidth);


                //Draw Map
                for (int i = 0; i < mapWidth; i++)
                {
                    // j runs one past the last row because tiles are read from row j - 1, so map
                    // row r draws at y = (r + 1) * tileSize.
                    for (int j = 0; j < mapHeight+1; j++)
                    {
                        // Tiles other than water are drawn 1 px oversize, so gaps left by
                        // truncating fractional tile positions do not show.
                        int tileID;

                        //Tiles from Tilesheet 1
                        tileID = getRawTileGID(i, j-1, 2);
                        if (tileID > 0)
                        {
                            int tileOffsetX = ((tileID - 1) % 11) * 128;
                            int tileOffsetY = ((tileID - 1) / 11) * 128;

                            src.X = tileOffsetX;
                            src.Y = tileOffsetY;

                            if ((tileID == const_IDWater) || ((tileID >= const_firstWater) && (tileID <= const_lastWater)))
                            {
                                // Water on layer 2, and every tile on layer 1, subtract one
                                // tileSize. Map row r therefore lands at r * tileSize, while other
                                // tiles land at (r + 1) * tileSize.
                                spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(mapOffsetX + i * tileSize), (int)(mapOffsetY + j * tileSize - tileSize), (int)tileSize, (int)tileSize), src, mapColor);
                            }
                            else
                                spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(mapOffsetX + i * tileSize), (int)(mapOffsetY + j * tileSize), (int)tileSize + 1, (int)tileSize + 1), src, Color.White);
                        }

                        //Decoration Tiles
                        tileID = getRawTileGID(i, j-1, 3);
                        if (tileID > 0)
                        {
                            // Same decoration GID remapping as in drawGameField.
                            tileID -= 132;
                            int tileOffsetX = ((tileID - 1) % (decorationWidth / 128)) * 128;
                            int tileOffsetY = ((tileID - 1) / (decorationWidth / 128)) * 128;

                            src.X = tileOffsetX;
                            src.Y = tileOffsetY;

                            spriteBatch.Draw(mSpriteTiles[1], new Rectangle((int)(mapOffsetX + i * tileSize), (int)(mapOffsetY + j * tileSize), (int)tileSize + 1, (int)tileSize + 1), src, Color.White);
                        }

                        //Lava and Water
                        tileID = getRawTileGID(i, j-1, 1);
                        if (tileID > 0)
                        {
                            int tileOffsetX = ((tileID - 1) % 11) * 128;
                            int tileOffsetY = ((tileID - 1) / 11) * 128;

                            src.X = tileOffsetX;
                            src.Y = tileOffsetY;

                            Color colorMap = Color.White;
                            spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(mapOffsetX + i * tileSize), (int)(mapOffsetY + j * tileSize - tileSize), (int)tileSize + 1, (int)tileSize + 1), src, colorMap);
                        }
                    }

                }


                // first, draw all background objects
                Texture2D objectTexture = mSpriteObjects[0, 0];
                // Three passes, one per object layer, so higher layers cover lower ones. Fireball
                // objects are visited in every pass: their body is drawn in pass 2 and their chain
                // in pass 3.
                for (int drawLayer = 1; drawLayer < 4; drawLayer++)
                {
                    for (int i = 0; i < objects.Length; i++)
                    {
                        if (objects[i].visible == true)
                        {
                            if ((objects[i].layer == drawLayer) || (objects[i].typ == const_typeFireball))
                            {
                                // frameOffset picks a frame set for end bosses. Type 2 uses frames
                                // from 8 while its status is 10. Type 3 uses frames from 8 at
                                // status 1 and from 16 at status 10. Every other object uses
                                // offset 0.
                                int frameOffset = 0;

                                // end Boss type 1
                                if ((objects[i].isEndBoss) && (objects[i].typ == const_typeEndBoss))
                                {
                                    frameOffset = 0;
                                }
                                else
                                // end Boss type 2
                                    if ((objects[i].isEndBoss) && (objects[i].typ == const_typeEndBoss2))
                                {

                                    if (objects[i].status == 10)
                                    {
                                        frameOffset = 8;
                                    }
                                }
                                else
                                // end Boss type 3
                                    if ((objects[i].isEndBoss) && (objects[i].typ == const_typeEndBoss3))
                                {
                                    if (objects[i].status == 1)
                                    {
                                        frameOffset = 8;
                                    }

                                    if (objects[i].status == 10)
                                    {
                                        frameOffset = 16;
                                    }
                                }
                                // Texture rows are indexed by typ - 1 and columns by animation
                                // frame plus offset.
                                objectTexture = mSpriteObjects[objects[i].typ - 1, (int)objects[i].animFrame + frameOffset];

                                // A hit object with a nonzero killFrame shows that frame in place
                                // of its animation.
                                if ((objects[i].hit) && (objects[i].killFrame != 0))
                                    objectTexture = mSpriteObjects[objects[i].typ - 1, objects[i].killFrame];

                                // These sizes are in tiles. spriteScale / tileSize is always 26 /
                                // 1536 whatever the map scale, so a 128 px texture is about 2.17
                                // tiles wide.
                                objects[i].width = objectTexture.Width * spriteScale / tileSize;
                                objects[i].height = objectTexture.Height * spriteScale / tileSize;

                                // Facing follows the sign of dx. When dx is 0 the previous facing
                                // is kept.
                                SpriteEffects spriteEffect = SpriteEffects.None;

                                // spikeball image doesn't dynamically face left/right
                                if ((objects[i].typ == const_typeSpikeball) || (objects[i].typ == const_typePlatform))
                                    objects[i].flipX = false;
                                else
                                {
                                    if (objects[i].dx < 0)
                                        objects[i].flipX = true;
                                    else
                                        if (objects[i].dx > 0)
                                            objects[i].flipX = false;
                                }
                                if (objects[i].flipX)
                                    spriteEffect = SpriteEffects.FlipHorizontally;

                                // A vertical flip replaces a horizontal one; the two are not
                                // combined.
                                if (objects[i].flipY)
                                    spriteEffect = SpriteEffects.FlipVertically;

                                Color objectColor = Color.White;
                                if (objects[i].opacity != 0)
                                {
                                    objectColor = new Color(objects[i].opacity / 255, objects[i].opacity / 255, objects[i].opacity / 255, objects[i].opacity / 255);
                                }

                                if (objects[i].typ == const_typeBall)
                                {
                                    // World y counts up from the map bottom, so it is flipped
                                    // against mapHeight. Only length / spriteScale pixels of the chain
                                    // texture are shown.
                                    spriteBatch.Draw(objectTexture, new Rectangle((int)(mapOffsetX + objects[i].positionx * tileSize), (int)(mapOffsetY + tileSize * mapHeight - objects[i].positiony * tileSize), (int)(objects[i].width * tileSize), (int)(objects[i].length * tileSize)),
                                        new Rectangle(0, 0, objectTexture.Width, (int)(objects[i].length / spriteScale)), objectColor, (float)DegreesToRadians(objects[i].degrees),
                                        new Vector2(objects[i].anchorPointx * objectTexture.Width, objects[i].anchorPointy * objectTexture.Height), spriteEffect, 0.0f);
                                }
                                else
                                {
                                    if (objects[i].typ == const_typeFireball)
                                    {
                                        if (drawLayer == 2)
                                        {
                                            spriteBatch.Draw(objectTexture, new Rectangle((int)(mapOffsetX + objects[i].positionx * tileSize), (int)(mapOffsetY + tileSize * mapHeight - objects[i].positiony * tileSize), (int)(objects[i].width * tileSize), (int)(objects[i].height * tileSize)),
                                               null, objectColor, 0.0f,
                                               new Vector2(objects[i].anchorPointx * objectTexture.Width, objects[i].anchorPointy * objectTexture.Height), spriteEffect, 0.0f);
                                        }
                                        // The chain starts at the object's tile centre in target
                                        // pixels.
                                        double startPosX = objects[i].positionx * tileSize + tileSize * 0.5f;
                                        double startPosY = (tileSize * mapHeight - objects[i].positiony * tileSize - tileSize * 0.5f);

                                        if (drawLayer == 3)
                                        {
                                            // One link is drawn per unit of length. Each link is
                                            // centred on its origin and rotated by degrees. Each
                                            // step moves 0.65 tile along the angle: x by sin and y
                                            // by minus cos, so 0 degrees points up. rectAdjustUp
                                            // ends up holding the rectangle of the last link
                                            // drawn.
                                            for (int link = 0; link < objects[i].length; link++)
                                            {

                                                objects[i].rectAdjustUp = new Microsoft.Xna.Framework.Rectangle((int)(mapOffsetX + startPosX), (int)(mapOffsetY + startPosY), (int)(mSpriteEditorAdjustArrowUp.Width * spriteScale), (int)(mSpriteEditorAdjustArrowUp.Height * spriteScale));

                                                spriteBatch.Draw(mSpriteObjects[38, 0], new Rectangle((int)(startPosX), (int)(startPosY), (int)(mSpriteObjects[38, 0].Width * spriteScale), (int)(mSpriteObjects[38, 0].Height * spriteScale)),
                                                    null, objectColor, (float)DegreesToRadians(objects[i].degrees),
                                                       new Vector2(mSpriteObjects[38, 0].Width * 0.5f, mSpriteObjects[38, 0].Height * 0.5f), spriteEffect, 0.0f);

                                                startPosX += Math.Sin(DegreesToRadians(objects[i].degrees)) * tileSize * 0.65f;
                                                startPosY -= Math.Cos(DegreesToRadians(objects[i].degrees)) * tileSize * 0.65f;
                                            }
                                        }
                                    }

                                    else
                                    {
                                        // Other objects are drawn at texture size times
                                        // spriteScale. They are rotated about their anchor point,
                                        // given as a fraction of the texture size.
                                        spriteBatch.Draw(objectTexture, new Rectangle((int)(mapOffsetX + objects[i].positionx * tileSize), (int)(mapOffsetY + tileSize * mapHeight - objects[i].positiony * tileSize), (int)(objectTexture.Width * spriteScale), (int)(objectTexture.Height * spriteScale)),
                                           null, objectColor, (float)DegreesToRadians(objects[i].degrees),
                                           new Vector2(objects[i].anchorPointx * objectTexture.Width, objects[i].anchorPointy * objectTexture.Height), spriteEffect, 0.0f);
                                    }
                                }
                            }
                        }
                    }
                }

                // Draw Croc

                spriteBatch.Draw(mSpritePlayerIdle[0], new Rectangle((int)(mapOffsetX + imagePlayer.positionx * tileSize), (int)(mapOffsetY + tileSize * mapHeight - imagePlayer.positiony * tileSize - mSpritePlayerIdle[0].Height*spriteScale), (int)(mSpritePlayerIdle[0].Width * spriteScale), (int)(mSpritePlayerIdle[0].Height * spriteScale))
                    , null, Color.White, (float)DegreesToRadians(0), new Vector2(0, 0), SpriteEffects.None, 0.0f);

                // The player is bottom-aligned at its position, so positiony marks its feet.
                spriteBatch.End();
            }
            catch (System.Exception)
            {
            }

            // This runs even after an exception, so a partly drawn texture is still returned.
            GraphicsDevice.SetRenderTarget(null);
            return renderTarget;
        }

        /// <summary>
        /// Ground IDs form the 4 x 4 block at the top-left of the 11-wide sheet. For example, 12 is
        /// column 0 of row 1 and 37 is column 3 of row 3.
        /// </summary>
        private bool isGroundTile(int x, int y, int layer)
        {
            int tileID = getEditorGID(x, y, layer);

            if ((tileID == 1)   // normal Tiles
                || (tileID == 2)
                 || (tileID == 3)
                 || (tileID == 4)
                 || (tileID == 12)
                 || (tileID == 13)
                  || (tileID == 14)
                  || (tileID == 15)
                  || (tileID == 23)
                  || (tileID == 24)
                  || (tileID == 25)
                  || (tileID == 26)
                  || (tileID == 34)
                  || (tileID == 35)
                  || (tileID == 36)
                  || (tileID == 37))
                return true;

            return false;
        }


        /// <summary>
        /// Rebuilds gameField from the editor grid before play. Layer 1 gets auto-shaped ground,
        /// layer 2 gets water split into surface and body, and layer 4 is copied. The player is
        /// then reset to its editor start, with mode and velocity zeroed.
        /// </summary>
        private void processGamefield()
        {
            int tileTopLeft = 3;
            int tileTopRight = 4;
            int tileBottomLeft = 24;
            int tileBottomRight = 26;
            int tileBottom = 25;
            int tileLeft = 12;
            int tileRight = 13;
            int tileInnerTopLeft = 14;
            int tileInnerTopRight = 15;
            int tileInnerBottomRight = 35;
            int tileInnerBottomLeft = 34;

            // A fresh array sized to MAXWIDTH x MAXHEIGHT, so cells past the map size and layer
            // index 2 stay 0.
            gameField = new int[MAXWIDTH, MAXHEIGHT, numberLayers];

            for (int i = 0; i < mapWidth; i++)
                for (int j = 0; j < mapHeight; j++)
                {

                    // The player start tile is not copied and stays 0.
                    if (getEditorGID(i, j, 1) != const_IDCroc)
                        gameField[i, j, 0] = getEditorGID(i, j, 1);

                    if (isGroundTile(i, j, 1))
                    {
                        gameField[i, j, 0] = 1;

                        // Neighbour tests run in a fixed order: top edges first (no ground above),
                        // then bottom edges, inner corners, sides, and otherwise the plain fill
                        // tile 1. Example: a cell with no ground above and none to its left
                        // becomes 3, the top-left tile, even if it also lacks ground below.
                        if (!isGroundTile(i, j - 1, 1) && !isGroundTile(i - 1, j, 1))
                            gameField[i, j, 0] = tileTopLeft;
                        else
                            if (!isGroundTile(i, j - 1, 1) && !isGroundTile(i + 1, j, 1))
                            gameField[i, j, 0] = tileTopRight;
                        else
                                if (!isGroundTile(i, j - 1, 1))
                            gameField[i, j, 0] = 2;
                        else
                                    if (!isGroundTile(i, j + 1, 1) && !isGroundTile(i - 1, j, 1))
                            gameField[i, j, 0] = tileBottomLeft;
                        else
                                        if (!isGroundTile(i, j + 1, 1) && !isGroundTile(i + 1, j, 1))
                            gameField[i, j, 0] = tileBottomRight;
                        else
                                            if (!isGroundTile(i, j + 1, 1))
                            gameField[i, j, 0] = tileBottom;
                        else
                                                if (!isGroundTile(i - 1, j - 1, 1) && isGroundTile(i - 1, j, 1))
                            gameField[i, j, 0] = tileInnerTopLeft;
                        else
                                                    if (!isGroundTile(i + 1, j - 1, 1) && isGroundTile(i + 1, j, 1))
                            gameField[i, j, 0] = tileInnerTopRight;
                        else
                                                        if (!isGroundTile(i + 1, j + 1, 1) && isGroundTile(i + 1, j, 1) && isGroundTile(i, j + 1, 1))
                            gameField[i, j, 0] = tileInnerBottomRight;
                        else
                                                            if (!isGroundTile(i - 1, j + 1, 1) && isGroundTile(i - 1, j, 1) && isGroundTile(i, j + 1, 1))
                            gameField[i, j, 0] = tileInnerBottomLeft;
                        else
                                                                if (!isGroundTile(i + 1, j, 1))
                            gameField[i, j, 0] = tileRight;
                        else
                                                                    if (!isGroundTile(i - 1, j, 1))
                            gameField[i, j, 0] = tileLeft;

                        // Every value assigned above (1, 2 and the edge and corner IDs) is itself in
                        // isGroundTile's list, so writing it back here never changes the ground
                        // tests of later cells in this pass.
                        editorGameField[i, j, 0] = gameField[i, j, 0];
                    }

                    if (getEditorGID(i, j, 2) == const_firstWater)
                    {
                        // A water cell with water directly above becomes the body tile, and the
                        // topmost one keeps the surface ID. Only the first water ID is handled
                        // here; other layer-2 values are not carried over.
                        if (getEditorGID(i, j - 1, 2) == const_firstWater)
                            gameField[i, j, 1] = const_IDWater;
                        else
                            gameField[i, j, 1] = const_firstWater;
                    }

                    // This is written after the ground pass, so this ID survives in the runtime
                    // grid whatever that pass wrote.
                    if (getEditorGID(i, j, 1) == const_IDDisappearingTile1)
                    {
                        gameField[i, j, 0] = const_IDDisappearingTile1;
                    }
                    gameField[i, j, 3] = getEditorGID(i, j, 4);
                }

            imagePlayer.positionx = editorImagePlayer.positionx;
            imagePlayer.positiony = editorImagePlayer.positiony;

            imagePlayer.mode = 0;
            imagePlayer.dx = 0;
            imagePlayer.dy = 0;
        }


        /// <summary>
        /// Inverts the column arithmetic of drawGameField. Example: offsetX 200 and tileWidth 64
        /// give xPos 3. posX 100 then gives (100 + 8) / 64 = 1, so column 4, drawn from x 56 to
        /// 120.
        /// </summary>
        private int editorGetTileXFromPosX(int posX)
        {
            int xPos = (int)(offsetX / tileWidth);
            return (int)(posX + offsetX % tileWidth) / tileWidth + xPos;
        }

        private int editorGetTileYFromPosY(int posY)
        {
            int hiddenRows = (int)(Math.Round((double)(mapHeight * tileWidth - mCanvasHeight) / tileWidth));
            int rowShiftY = mCanvasHeight % tileWidth - 2;
            int yPos = hiddenRows - (int)(offsetY / tileWidth);

            // This inverts the row drawing in drawGameField: the +tileWidth there and the -1
            // row offset cancel. Example: tile 64, canvas 480, mapHeight 20, offsetY 0 gives yPos
            // 12 and rowShiftY 30. posY 100 gives (100 - 30) / 64 = 1, so row 13, which is drawn at y 94
            // to 158.
            return (int)(posY - offsetY % tileWidth - rowShiftY) / tileWidth + yPos;
        }

        /// <summary>
        /// Spawns game objects from the placement tiles on editor layer 1. Each row j becomes world
        /// y = mapHeight - j - 1, so on a 20-row map row 19 is y 0. Most placement tiles are
        /// cleared through setTileGID once spawned. The jewel, enemy and checkpoint counters are
        /// only increased here, never reset.
        /// </summary>
        private void editorCreateObjects()
        {
            // Every slot is hidden first, so objects from an earlier build are not drawn.
            for (int index = 0; index < objects.Length; index++)
            {
                objects[index].visible = false;
            }

            for (int i = 0; i < mapWidth; i++)
                for (int j = 0; j < mapHeight; j++)
                {
                    int editorTileID;
                    int objectID, counter, counter2;
                    int tileX, tileY;

                    editorTileID = getEditorGID(i, j, 1);

                    tileX = i;
                    tileY = j;

                    if (editorTileID == const_IDJewel)
                    {
                        // A 0.5 added to x centres the object on its tile. Types spawned at whole
                        // x start at the tile's left edge.
                        objectID = newObject(const_typeJewel, tileX + 0.5f, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(tileX, tileY, 1, 0);
                        numberOfJewels++;
                    }

                    if (editorTileID == const_IDSpecialStar)
                    {
                        objectID = newObject(const_typeBonusItem, tileX + 0.5f, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(tileX, tileY, 1, 0);
                    }

                    if (editorTileID == const_IDCheckpoint)
                    {
                        counterCheckpoint++;
                        objectID = newObject(const_typeCheckpoint, tileX, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(tileX, tileY, 1, 0);
                        
                    }

                    if (editorTileID == const_IDSnail)
                    {
                        objectID = newObject(const_typeSnail, tileX, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(tileX, tileY, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDMole)
                    {
                        objectID = newObject(const_typeMole, tileX, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(tileX, tileY, 1, 0);
                        numberOfEnemies++;
                    }
                   
                   if (editorTileID == const_IDFire)
                    {
                        objectID = newObject(const_typeFire, tileX + 0.5f, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(tileX, tileY, 1, 0);
                    }

                    if (editorTileID == const_IDTimeBonus)
                    {
                        objectID = newObject(const_typeTimeBonus, tileX + 0.5f, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(tileX, tileY, 1, 0);
                    }

                    

                    if (editorTileID == const_IDArmadillo)
                    {
                        objectID = newObject(const_typeArmadillo, i, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDBee)
                    {
                        objectID = newObject(const_typeBee, i + 0.5f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDBeeVert)
                    {
                        objectID = newObject(const_typeBeeVert, i + 0.5f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDBlueFish)
                    {
                        objectID = newObject(const_typeBlueFish, i + 0.0f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDCrab)
                    {
                        objectID = newObject(const_typeCrab, i + 0.0f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDFastEnemy)
                    {
                        objectID = newObject(const_typeFastEnemy, i + 0.0f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDFish)
                    {
                        objectID = newObject(const_typeFish, i + 0.5f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDHedgehog)
                    {
                        objectID = newObject(const_typeHedgehog, i + 0.0f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDJellyFish)
                    {
                        objectID = newObject(const_typeJellyFish, i + 0.0f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDJumper)
                    {
                        objectID = newObject(const_typeJumper, i + 0.0f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }

                    if (editorTileID == const_IDPoisonBug)
                    {
                        objectID = newObject(const_typePoisonBug, i + 0.0f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;
                        setTileGID(i, j, 1, 0);
                        numberOfEnemies++;
                    }


                    // The player start is shifted half a tile left and written to both the editor
                    // and the runtime player.
                    if (editorTileID == const_IDCroc)
                    {
                        editorImagePlayer.positionx = i - 0.5f;
                        editorImagePlayer.positiony = mapHeight - j - 1;
                        imagePlayer.positionx = editorImagePlayer.positionx;
                        imagePlayer.positiony = editorImagePlayer.positiony;

                        setTileGID(i, j, 1, 0);
                    }

                    if (editorTileID == const_IDSpikeball)
                    {
                        objectID = newObject(const_typeSpikeball, i, mapHeight - j - 1);
                        objects[objectID].tileID = const_IDSpikeball;

                        setTileGID(i, j, 1, 0);

                        // Searches upward, toward lower row numbers, for the hinge on raw layer 1.
                        // The search stops no higher than row -1.
                        counter = j;

                        while(getRawTileGID(i, counter , 1) != const_IDHinge)
                        {
                            if (counter < 0)
                                break;

                            counter--;
                        }

                        int newObjectID = newObject(const_typeHinge, i, mapHeight - counter - 1);
                        objects[newObjectID].tileID = const_IDHinge;

                        // The pendulum pivot is the hinge object's centre, taken from the width
                        // and height newObject gave it.
                        objects[objectID].startPosX = i + objects[newObjectID].width * 0.5f;
                        objects[objectID].startPosY = mapHeight - counter - 1 + objects[newObjectID].height * 0.5f;

                        objects[objectID].degrees = 0;

                        objects[objectID].animTimer = 2.5f;

                        counter2 = newObject(const_typeBall, objects[objectID].startPosX, objects[objectID].startPosY);
                        
          
                        // The rope length is the number of rows between the spikeball and the
                        // hinge. Example: spikeball row 10 and hinge row 6 give 4.
                        counter = j - counter;
                        objects[objectID].length = counter;
                        objects[counter2].length = counter;

                        // At 270 degrees cos is 0 and sin is -1, so the ball starts straight below
                        // the pivot, length tiles lower. The stored angle becomes -360.
                        float rotDegrees = 270;

                        float length = objects[objectID].length;
                        float newPosX = (float)(length * Math.Cos(DegreesToRadians(rotDegrees)) + objects[objectID].startPosX);
                        float newPosY = (float)(length * Math.Sin(DegreesToRadians(rotDegrees)) + objects[objectID].startPosY);

                        objects[objectID].degrees = -(rotDegrees + 90);
                        // objectID + 2 is taken to be the ball created above. That holds only when
                        // newObject gave the spikeball, hinge and ball consecutive slots.
                        objects[objectID + 2].degrees = objects[objectID].degrees;
                        objects[objectID].positionx = newPosX;
                        objects[objectID].positiony = newPosY;
                    }


                    if (editorTileID == const_IDPlatform)
                    {
                        objectID = newObject(const_typePlatform, i + 0.75f, mapHeight - j - 1);
                        objects[objectID].tileID = editorTileID;

                        // Vertical markers on layer 4 above or below make this a vertical
                        // platform. limitX1 counts the unbroken markers directly above it.
                        if ((getEditorGID(i, j + 1, 4) == const_IDPlatformVert) || (getEditorGID(i, j - 1, 4) == const_IDPlatformVert))
                        {
                            counter = 0;
                            counter2 = j;
                            while (getEditorGID(i, counter2 - 1, 4) == const_IDPlatformVert)
                            {
                                counter2--;
                                counter++;
                            }

                            objects[objectID].typ2 = 1;
                            objects[objectID].limitX1 = counter;
                        }
                        else if ((getEditorGID(i - 1, j, 4) == const_IDPlatformHoriz) || (getEditorGID(i + 4, j, 4) == const_IDPlatformHoriz))
                        {
                            counter = 0;
                            counter2 = i;
                            while (getEditorGID(counter2 - 1, j, 4) == const_IDPlatformHoriz)
                            {
                                counter2--;
                                counter++;
                            }

                            objects[objectID].typ2 = 0;
                            objects[objectID].limitX1 = counter;
                        }


                        setTileGID(i, j, 1, 0);
                    }

                    // Rebuilds gameField, and resets the player to its editor start, each time a
                    // fireball tile is met. Its angle, chain length and direction (kept in dx)
                    // come from layerObjectData at that cell. Unlike the other cases, this tile is
                    // not cleared.
                    if (editorTileID == const_IDFireball)
                    {
                        processGamefield();

                        objectID = newObject(const_typeFireball, tileX, mapHeight - tileY - 1);
                        objects[objectID].tileID = editorTileID;

                        objects[objectID].degreesStart = layerObjectData[tileX, tileY].degrees;
                        objects[objectID].degrees = objects[objectID].degreesStart;

                        objects[objectID].length = layerObjectData[tileX, tileY].length;
                        objects[objectID].dx = layerObjectData[tileX, tileY].direction;
                    }

                }
        }

        /// <summary>
        /// Clears from editor layer 4 the track markers of platform i, reaching limitX1 cells each
        /// way. A vertical platform (typ2 1) clears above and below its row. Any other platform
        /// clears to the left and from five columns to the right of gridX. mapHeight - gridY turns
        /// the object's y back into a grid row.
        /// </summary>
        private void editorRemovePlatformOptionTiles(int i)
        {
            int counter;
            if (objects[i].typ2 == 1)
            {
                for (counter = 1; counter <= objects[i].limitX1; counter++)
                {
                    setEditorGID(objects[i].gridX, mapHeight - objects[i].gridY - counter, 4, 0);
                    setEditorGID(objects[i].gridX, mapHeight - objects[i].gridY + counter, 4, 0);
                }
            }
            else
            {
                for (counter = 1; counter <= objects[i].limitX1; counter++)
                {
                    setEditorGID(objects[i].gridX - counter, mapHeight - objects[i].gridY, 4, 0);
                    setEditorGID(objects[i].gridX + 4 + counter, mapHeight - objects[i].gridY, 4, 0);
                }
            }
        }
    }
}
