/*
 * Draws the level editor and moves it between its states. drawEditorGUI puts a column of square
 * tool buttons down the left edge and marks each visible object with arrows and adjust buttons. It
 * then paints whichever overlay is active: the pause dialog, the map-size screen, the tile palette
 * or the world palette. The rectangles it works out each frame are stored in fields and on the
 * objects, so they outlast the draw call. initEditor builds the palette on first entry, loads or
 * creates a map, and rebuilds the objects from editorGameField; resizeMap reshapes that grid and
 * rebuilds the same way.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Windows.Storage;
using Crocs_World_Run;

namespace Croc_s_World_Run
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        //draw editor GUI
        void drawEditorGUI()
        {
            // Buttons are a tenth of the canvas height, so the ten stacked buttons fill the screen
            // height: a 720 px canvas gives 72 px buttons, the last at y 648. A height that is not
            // a multiple of ten leaves the remainder below the column, since the cast truncates.
            int buttonSize = (int)(mCanvasHeight / 10f);

            // Each button is placed right below the one before it, so the order of these lines is
            // the top-to-bottom order on screen.
            rectEditorButtonMainmenu = new Rectangle(0, 0, buttonSize, buttonSize);
            rectEditorButtonPlay = new Rectangle(0, rectEditorButtonMainmenu.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonWorldSelect = new Rectangle(0, rectEditorButtonPlay.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonTile = new Rectangle(0, rectEditorButtonWorldSelect.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonEraser = new Rectangle(0, rectEditorButtonTile.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonMap = new Rectangle(0, rectEditorButtonEraser.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonUp = new Rectangle(0, rectEditorButtonMap.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonLeft = new Rectangle(0, rectEditorButtonUp.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonRight = new Rectangle(0, rectEditorButtonLeft.Y + buttonSize, buttonSize, buttonSize);
            rectEditorButtonDown = new Rectangle(0, rectEditorButtonRight.Y + buttonSize, buttonSize, buttonSize);

            // The half-transparent black layer is drawn before the object handles and the buttons,
            // so those stay bright above it while a palette is open.
            if (editorTileSelectScreen || editorWorldSelectScreen)
            {
                spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color (0, 0, 0, 120));
            }

            // Map positions count rows upward from the bottom, so screen y is canvas height minus
            // (positiony + 1) tiles, plus offsetY. With tileWidth 64, offsetY 0 and a 720 px
            // canvas, positiony 0 puts the tile's top at 656.
            for (int i = 0; i < objects.Length; i++)
            {
                if (objects[i].visible)
                {
                    // Horizontal and vertical bees get an arrow sprite of their own, offset
                    // differently within the tile.
                    if (objects[i].typ == const_typeBee)
                    {
                        spriteBatch.Draw(mSpriteEditorBeeArrowHoriz, 
                            new Rectangle((int)((objects[i].positionx +0.1f) * tileWidth - offsetX), (int)(mCanvasHeight-(objects[i].positiony + 1) * tileWidth + offsetY), (int)(mSpriteEditorBeeArrowHoriz.Width * scaleFactor), (int)(mSpriteEditorBeeArrowHoriz.Height * scaleFactor)),
                            Color.White);
                    }
                    else if (objects[i].typ == const_typeBeeVert)
                    {

                        spriteBatch.Draw(mSpriteEditorBeeArrowVert,
                            new Rectangle((int)((objects[i].positionx + 0.5f) * tileWidth - offsetX), (int)(mCanvasHeight - (objects[i].positiony + 1.4f) * tileWidth + offsetY), (int)(mSpriteEditorBeeArrowVert.Width * scaleFactor), (int)(mSpriteEditorBeeArrowVert.Height * scaleFactor)),
                            Color.White);
                    }
                    // This chain is separate from the bee chain above, so bees also reach the else
                    // branch and get a directional arrow too. Only spikeballs and balls get no
                    // directional arrow. The listed types have theirs near the tile's left edge;
                    // all others have it mid-tile.
                    if (objects[i].typ == const_typeJewel || objects[i].typ == const_typeHinge || objects[i].typ == const_typeTimeBonus || objects[i].typ == const_typeFire || objects[i].typ == const_typeFireball)
                    {
                        spriteBatch.Draw(mSpriteEditorDirectionalArrow, new Rectangle((int)((objects[i].positionx + 0.05f) * tileWidth - offsetX), (int)(mCanvasHeight - (objects[i].positiony + 1) * tileWidth + offsetY), (int)(mSpriteEditorDirectionalArrow.Width * scaleFactor), (int)(mSpriteEditorDirectionalArrow.Height * scaleFactor)), Color.White);
                    }
                    else if (objects[i].typ != const_typeSpikeball && objects[i].typ != const_typeBall)
                    {
                        spriteBatch.Draw(mSpriteEditorDirectionalArrow, new Rectangle((int)((objects[i].positionx + 0.5f) * tileWidth - offsetX), (int)(mCanvasHeight - (objects[i].positiony + 1) * tileWidth + offsetY), (int)(mSpriteEditorDirectionalArrow.Width * scaleFactor), (int)(mSpriteEditorDirectionalArrow.Height * scaleFactor)), Color.White);
                    }

                    // The platform's three buttons sit in one row, 0.15 tile below the top of its
                    // tile. The option button starts 2.5 tiles right of the object, with minus
                    // just left of it (1 px overlap) and plus just right of it.
                    if (objects[i].typ == const_typePlatform)
                    {
                        objects[i].rectAdjustOption = new Rectangle((int)(objects[i].positionx * tileWidth - offsetX + 2.5f * tileWidth), (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY - 0.85f * tileWidth), (int)(mSpriteEditorButtonPlatformHoriz.Width*scaleFactor), (int)(mSpriteEditorButtonPlatformHoriz.Height * scaleFactor));
                        objects[i].rectAdjustLeft = new Rectangle((int)(objects[i].rectAdjustOption.X-mSpriteEditorButtonPlatformMinus.Width * scaleFactor + 1), (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY - 0.85f * tileWidth), (int)(mSpriteEditorButtonPlatformMinus.Width * scaleFactor), (int)(mSpriteEditorButtonPlatformMinus.Height * scaleFactor));
                        objects[i].rectAdjustRight = new Rectangle((int)(objects[i].rectAdjustOption.X +mSpriteEditorButtonPlatformHoriz.Width * scaleFactor + 0), (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY - 0.85f * tileWidth), (int)(mSpriteEditorButtonPlatformPlus.Width * scaleFactor), (int)(mSpriteEditorButtonPlatformPlus.Height * scaleFactor));

                        spriteBatch.Draw(mSpriteEditorButtonPlatformMinus, objects[i].rectAdjustLeft, Color.White);
                        spriteBatch.Draw(mSpriteEditorButtonPlatformPlus, objects[i].rectAdjustRight, Color.White);

                        // typ2 picks the icon in the middle button: 0 shows horizontal, any other
                        // value shows vertical.
                        if (objects[i].typ2 == 0)
                        {
                            spriteBatch.Draw(mSpriteEditorButtonPlatformHoriz, objects[i].rectAdjustOption, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(mSpriteEditorButtonPlatformVert, objects[i].rectAdjustOption, Color.White);
                        }
                    }
                    // The spikeball's up arrow starts half a tile above the bottom of its tile,
                    // and the down arrow half a tile below it, both 0.37 tile left of the object.
                    // They are 80 units square, scaled.
                    if (objects[i].typ == const_typeSpikeball)
                    {
                        objects[i].rectAdjustUp = new Rectangle((int)(objects[i].positionx * tileWidth - offsetX - 0.37f * tileWidth), (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY - 0.5f * tileWidth), (int)(80f * scaleFactor), (int)(80f * scaleFactor));
                        objects[i].rectAdjustDown = new Rectangle(objects[i].rectAdjustUp.X, (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY + 0.5f * tileWidth), (int)(80f * scaleFactor), (int)(80f * scaleFactor));

                        spriteBatch.Draw(mSpriteEditorAdjustArrowUp, objects[i].rectAdjustUp, Color.White);
                        spriteBatch.Draw(mSpriteEditorAdjustArrowDown, objects[i].rectAdjustDown, Color.White);
                    }
                }
            }

            spriteBatch.Draw(mSpriteEditorButtonMainmenu, rectEditorButtonMainmenu, Color.White);
            spriteBatch.Draw(mSpriteEditorButtonPlay, rectEditorButtonPlay, Color.White);

            spriteBatch.Draw(mSpriteEditorButtonBlank, rectEditorButtonWorldSelect, Color.White);
            // worldType counts from 1, so its icon is mSpriteEditorWorldItems[worldType - 1]. The
            // icon is inset 10% on each side of the blank button.
            spriteBatch.Draw(mSpriteEditorWorldItems[worldType - 1], new Rectangle((int)(rectEditorButtonWorldSelect.X + 0.1f * buttonSize), (int)(rectEditorButtonWorldSelect.Y + 0.1f * buttonSize), (int)(buttonSize * 0.8f), (int)(buttonSize * 0.8f)), Color.White);

            spriteBatch.Draw(mSpriteEditorButtonBlank, rectEditorButtonTile, Color.White);
            if (editorObject[editorSelectedTileIndex].info == 2)//slide tiles
            {
                // A 512×128 atlas region, taken from the selected tile's atlas position, is
                // squeezed into 80% × 20% of the button. It is set 0.4 down, so the 4:1 strip sits
                // centred vertically.
                spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(rectEditorButtonTile.X + 0.1f * buttonSize), (int)(rectEditorButtonTile.Y + 0.4f * buttonSize), (int)(buttonSize * 0.8f), (int)(buttonSize * 0.2f)), new Rectangle(getRectFromID(editorSelectedTile).X, getRectFromID(editorSelectedTile).Y, 512, 128), Color.White);
            }
            else
            {
                spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(rectEditorButtonTile.X + 0.1f * buttonSize), (int)(rectEditorButtonTile.Y + 0.1f * buttonSize), (int)(buttonSize * 0.8f), (int)(buttonSize * 0.8f)), getRectFromID(editorSelectedTile), Color.White);
            }
            

            spriteBatch.Draw(mSpriteEditorButtonEraser, rectEditorButtonEraser, Color.White);
            spriteBatch.Draw(mSpriteEditorButtonMap, rectEditorButtonMap, Color.White);

            spriteBatch.Draw(mSpriteEditorButtonUp, rectEditorButtonUp, Color.White);
            spriteBatch.Draw(mSpriteEditorButtonLeft, rectEditorButtonLeft, Color.White);
            spriteBatch.Draw(mSpriteEditorButtonRight, rectEditorButtonRight, Color.White);
            spriteBatch.Draw(mSpriteEditorButtonDown, rectEditorButtonDown, Color.White);

            //dialog screen
            if (gamestate == (int)gameStates.ingame_editor_dialog)
            {
                // The dialog shows four buttons with a pitch of 1.2 button heights. startY is the
                // middle of the canvas minus two pitches, which centres the block. For example,
                // height 100 at scale 1 on a 720 canvas gives pitch 120 and buttons at y 120, 240,
                // 360 and 480.
                spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));

                float fHeight = mSpriteGUIButtonOn.Height * 1.2f * scaleFactor;
                int startY = (int)(mCanvasHeight * 0.5f - fHeight * 2f);
                rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(startY + fHeight * 0), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                // Slots 0 to 3 of rectButton and mSpriteMenuButtons are filled before drawMenu is
                // called with a count of 4.
                mSpriteMenuButtons[0] = mSpriteGUIButtonOn;
                rectButton[1] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(startY + fHeight * 1), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                mSpriteMenuButtons[1] = mSpriteGUIButtonOn;
                rectButton[2] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(startY + fHeight * 2), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                mSpriteMenuButtons[2] = mSpriteGUIButtonOn;
                rectButton[3] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(startY + fHeight * 3), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                mSpriteMenuButtons[3] = mSpriteGUIButtonOn;

                drawMenu(4, false);

                // Every label is capped at 90% of the button width. The longest one, "Exit without
                // saving", is also drawn at 0.8 scale.
                drawText(loaderGetString("Continue"), (int)(mCanvasWidth * 0.5f), rectButton[0].Center.Y, textColor2, Font2, 1 * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                drawText(loaderGetString("Save"), (int)(mCanvasWidth * 0.5f), rectButton[1].Center.Y, textColor2, Font2, 1 * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                drawText(loaderGetString("Save and Exit"), (int)(mCanvasWidth * 0.5f), rectButton[2].Center.Y, textColor2, Font2, 1 * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                drawText(loaderGetString("Exit without saving"), (int)(mCanvasWidth * 0.5f), rectButton[3].Center.Y, textColor2, Font2, 0.8f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
            }
            //maps screen
            else if (gamestate == (int)gameStates.ingame_editor_map_screen)
            {
                spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));
                // The minimap sprite is drawn at its own pixel size, not multiplied by
                // scaleFactor, and centred on the canvas.
                rectMap = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteMap.Width * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteMap.Height * 0.5f), mSpriteMap.Width, mSpriteMap.Height);
                spriteBatch.Draw(mSpriteMap, rectMap, Color.White);

                // minimapScale is pixels per map row. The view box converts the bottom-up offsetY
                // into a row counted from the top. With mapHeight 30, tileWidth 64, a 720 canvas
                // and offsetY 0, that is (1920 − 720) / 64 = 18.75 rows down, and the box is 11.25
                // rows tall, so its bottom meets the map's bottom.
                float minimapScale = (float)rectMap.Height / (float)mapHeight;
                DrawBox(spriteBatch, new Rectangle((int)(rectMap.X + offsetX / tileWidth * minimapScale), (int)(rectMap.Y + ((float)tileWidth * mapHeight - offsetY - mCanvasHeight) / tileWidth * minimapScale), (int)((float)mCanvasWidth / tileWidth * minimapScale), (int)((float)mCanvasHeight / tileWidth * minimapScale)), 1, Color.White);

                // A frame 3 scaled pixels wider than the map on every side.
                drawBox(new Rectangle((int)(rectMap.X - 3 * scaleFactor), (int)(rectMap.Y - 3 * scaleFactor), (int)(rectMap.Width + 6f * scaleFactor), (int)(rectMap.Height + 6 * scaleFactor)));

                // The close button sits diagonally outside the map's top-left corner, touching it.
                rectEditorButtonClose = new Rectangle((int)(rectMap.X - mSpriteEditorButtonX.Width * scaleFactor * 1f), (int)(rectMap.Y - mSpriteEditorButtonX.Height * scaleFactor * 1f), (int)(mSpriteEditorButtonX.Width * scaleFactor), (int)(mSpriteEditorButtonX.Height * scaleFactor));

                spriteBatch.Draw(mSpriteEditorButtonX, rectEditorButtonClose, Color.White);

                // The width pair sits 10 scaled pixels below the map and meets at the horizontal
                // centre; minus reaches 1 px past it. The height pair sits right of the map and
                // meets at the vertical centre, with plus on top.
                rectButtonWidthMinus = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteEditorMapButtonHorizMinus.Width * scaleFactor * 1f + 1), (int)(rectMap.Y + rectMap.Height + 10 * scaleFactor), (int)(mSpriteEditorMapButtonHorizMinus.Width * scaleFactor), (int)(mSpriteEditorMapButtonHorizMinus.Height * scaleFactor));
                rectButtonWidthPlus = new Rectangle((int)(mCanvasWidth * 0.5f), rectButtonWidthMinus.Y, (int)(mSpriteEditorMapButtonHorizPlus.Width * scaleFactor), (int)(mSpriteEditorMapButtonHorizPlus.Height * scaleFactor));

                rectButtonHeightPlus = new Rectangle((int)(rectMap.X+rectMap.Width + 10 * scaleFactor), (int)(mCanvasHeight * 0.5f - mSpriteEditorMapButtonVertPlus.Height * scaleFactor * 1f + 1), (int)(mSpriteEditorMapButtonVertPlus.Width * scaleFactor), (int)(mSpriteEditorMapButtonVertPlus.Height * scaleFactor));
                rectButtonHeightMinus = new Rectangle(rectButtonHeightPlus.X, (int)(mCanvasHeight * 0.5f), (int)(mSpriteEditorMapButtonVertMinus.Width * scaleFactor), (int)(mSpriteEditorMapButtonVertMinus.Height * scaleFactor));

                spriteBatch.Draw(mSpriteEditorMapButtonHorizMinus, rectButtonWidthMinus, Color.White);
                spriteBatch.Draw(mSpriteEditorMapButtonHorizPlus, rectButtonWidthPlus, Color.White);

                spriteBatch.Draw(mSpriteEditorMapButtonVertMinus, rectButtonHeightMinus, Color.White);
                spriteBatch.Draw(mSpriteEditorMapButtonVertPlus, rectButtonHeightPlus, Color.White);

                // The current sizes are written where the two buttons of each pair meet.
                drawText("" + mapWidth, (int)(mCanvasWidth * 0.5f), (int)(rectButtonWidthMinus.Y + rectButtonWidthMinus.Height * 0.5f), Color.White, Font1, 1 * scaleFactor);
                drawText("" + mapHeight, (int)(rectButtonHeightMinus.X + rectButtonHeightMinus.Width * 0.5f), (int)(mCanvasHeight * 0.5f), Color.White, Font1, 1 * scaleFactor);
            }

            if (editorTileSelectScreen)
            {
                // The palette grid starts right of the tile button, on its row. slotX is advanced
                // after each slot is placed, and the row wraps once it passes 65% of the canvas
                // width. With 72 px slots on a 1280 canvas, slots sit at 72, 144 … 792; the next
                // x, 864, is beyond 832, so each row holds 11 slots.
                int slotX = rectEditorButtonTile.X + buttonSize;
                int slotY = rectEditorButtonTile.Y;
                for (int i = 0; i < (editorObject.Length); i++)
                {
                    // Each slot's rectangle is stored on its palette entry, not just drawn.
                    editorObject[i].rect = new Rectangle(slotX, slotY, buttonSize, buttonSize);
                    slotX += buttonSize;
                    if (slotX > mCanvasWidth * 0.65f)
                    {
                        slotX = rectEditorButtonTile.X + buttonSize;
                        slotY += buttonSize;
                    }

                    spriteBatch.Draw(mSpriteEditorButtonBlank, editorObject[i].rect, Color.White);

                    if (editorObject[i].info == 2)//slide tiles
                    {
                        spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(editorObject[i].rect.X + 0.1f * buttonSize), (int)(editorObject[i].rect.Y + 0.4f * buttonSize), (int)(buttonSize * 0.8f), (int)(buttonSize * 0.2f)), new Rectangle(getRectFromID(editorObject[i].id).X, getRectFromID(editorObject[i].id).Y, 512, 128), Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(mSpriteTiles[0], new Rectangle((int)(editorObject[i].rect.X + 0.1f * buttonSize), (int)(editorObject[i].rect.Y + 0.1f * buttonSize), (int)(buttonSize * 0.8f), (int)(buttonSize * 0.8f)), getRectFromID(editorObject[i].id), Color.White);
                    }
                }
            }

            if (editorWorldSelectScreen)
            {
                // The world palette is laid out the same way, starting on the world button's row
                // and wrapping past 80% of the width. Rows restart just right of the toolbar
                // column.
                int slotX = rectEditorButtonWorldSelect.X + buttonSize;
                int slotY = rectEditorButtonWorldSelect.Y;
                for (int i = 0; i < (editorObjectWorld.Length); i++)
                {
                    editorObjectWorld[i].rect = new Rectangle(slotX, slotY, buttonSize, buttonSize);
                    slotX += buttonSize;
                    if (slotX > mCanvasWidth * 0.8f)
                    {
                        slotX = rectEditorButtonTile.X + buttonSize;
                        slotY += buttonSize;
                    }

                    spriteBatch.Draw(mSpriteEditorButtonBlank, editorObjectWorld[i].rect, Color.White);
                    // editorObjectWorld is created with the same length as
                    // mSpriteEditorWorldItems, so slot i shows world icon i.
                    spriteBatch.Draw(mSpriteEditorWorldItems[i], new Rectangle((int)(editorObjectWorld[i].rect.X + 0.1f * buttonSize), (int)(editorObjectWorld[i].rect.Y + 0.1f * buttonSize), (int)(buttonSize * 0.8f), (int)(buttonSize * 0.8f)), Color.White);
                }
            }

            // The glow only shows in the plain editor state, not while a palette is open.
            if (gamestate == (int)gameStates.editor && !editorTileSelectScreen && !editorWorldSelectScreen)
            {
                //glow focus
                float alpha = (float)(now % 512) / 255;

                // now % 512 / 255 runs from 0 to about 2. Values above 1 are mirrored to 2 −
                // alpha, giving a ramp up and back every 512 counts of now. For example, 300 gives
                // 1.176, which becomes 0.824.
                if (alpha > 1.0)
                {
                    alpha = 1 - (alpha - 1);
                }
                Color glowColor = new Color(alpha, alpha, alpha, alpha);

                // The glow marks the active tool: the eraser when editorEraseMode is nonzero,
                // otherwise the tile button.
                if (editorEraseMode != 0)
                {
                    spriteBatch.Draw(mSpriteEditorButtonSelected, new Rectangle(rectEditorButtonEraser.X, rectEditorButtonEraser.Y, buttonSize, buttonSize), glowColor);
                }
                else
                {
                    spriteBatch.Draw(mSpriteEditorButtonSelected, new Rectangle(rectEditorButtonTile.X, rectEditorButtonTile.Y, buttonSize, buttonSize), glowColor);
                }
            }
        }

        /// <summary>
        /// As async void, the method returns to its caller at the await. The level is loaded only
        /// after the save has finished, so loadLevel reads the complete file.
        /// </summary>
        async void editorPlayLevel()
        {
            // The level is saved to the scratch slot 0 (level.map) before it is loaded, so the
            // test plays the file just written; the pause button comes back through initEditor(0).
            await editorSaveLevelData(0);
            //save the shit and start playing
            //direct to standalone file
            loadLevel(0, "");
        }

        /// <summary>
        /// The level is saved to its own slot, mLevel, not to slot 0. The switch to the level
        /// select screen waits for the save to finish.
        /// </summary>
        async void editorSaveLevelAndMainmenu()
        {
            await editorSaveLevelData(mLevel);

            loadLevelSelectScreen();
            // editorMode is cleared after loadLevelSelectScreen runs, and the menu and game states
            // are then set directly.
            editorMode = false;
            menustate = 3;
            gamestate = 0;
        }

        /// <summary>
        /// Enters the editor for custom level "level" (0 = the scratch level of the play test).
        /// A level that has no file yet starts as an empty map: a ground row and the croc.
        /// </summary>
        void initEditor(int level)
        {
            // This must come before loadLevel below, since loading fills editorGameField only in
            // editor mode.
            editorMode = true;
            // The palettes are built only on first entry. Later entries keep them, along with
            // editorSelectedTileIndex, so the selection carries over between editor sessions.
            if (editorObject == null)
            {
                // The palette: tiles (water on layer 2), then the objects editorCreateObjects
                // knows. info 2 = moving platform, 3 = spikeball with its hinge, 4 = rope.
                int[] tiles = { 2, const_IDBridge, const_IDStoneblock, const_firstStarBlock, const_IDDisappearingTile1, const_IDSpikeBoard, 53, 54, 69, 70, 71, 72, 73, 74, 75, 76, const_IDSymbolPause, const_IDSymbolArrowLeft, const_IDSymbolArrowRight, const_IDSymbolArrowUp, const_firstWater };
                int[] things = { const_IDCroc, const_IDJewel, const_IDSpecialStar, const_IDTimeBonus, const_IDCheckpoint, const_IDSnail, const_IDHedgehog, const_IDCrab, const_IDBee, const_IDBeeVert, const_IDFish, const_IDBlueFish, const_IDJellyFish, const_IDPoisonBug, const_IDFastEnemy, const_IDJumper, const_IDArmadillo, const_IDMole, const_IDFire, const_IDPlatform, const_IDSpikeball, const_IDFireball };
                // The palette holds the 21 tiles followed by the 22 objects, 43 entries in all.
                // From index 21 on, isObject is true and the id comes from things[i − 21]; index
                // 21 is the croc.
                editorObject = new EditorObject[tiles.Length + things.Length];
                for (int i = 0; i < editorObject.Length; i++)
                {
                    editorObject[i] = new EditorObject();
                    editorObject[i].isObject = i >= tiles.Length;
                    editorObject[i].id = editorObject[i].isObject ? things[i - tiles.Length] : tiles[i];
                    // Water is the only palette entry given layer 2.
                    if (editorObject[i].id == const_firstWater) editorObject[i].layer = 2;
                    if (editorObject[i].id == const_IDPlatform) editorObject[i].info = 2;
                    if (editorObject[i].id == const_IDSpikeball) editorObject[i].info = 3;
                    if (editorObject[i].id == const_IDFireball) editorObject[i].info = 4;
                }
                // One world entry per world icon. These entries get no id; drawEditorGUI only
                // gives them rectangles.
                editorObjectWorld = new EditorObject[mSpriteEditorWorldItems.Length];
                for (int i = 0; i < editorObjectWorld.Length; i++)
                {
                    editorObjectWorld[i] = new EditorObject();
                }
                editorImagePlayer = new sprite();
                // The default selection is the first tile, id 2, the same id used for the ground
                // row of a new map.
                editorSelectedTileIndex = 0;
                editorSelectedTile = editorObject[0].id;
            }

            // With editorMode set, loadLevelData fills editorGameField too.
            if (!loadLevel(level, ""))
            {
                // A new map is 60 × 30 in world 1. setLevelParameters runs after these values are
                // set.
                mapWidth = 60;
                mapHeight = 30;
                worldType = 1;
                setLevelParameters();
                // A zeroed grid at the maximum size; only the mapWidth × mapHeight corner is in
                // use.
                editorGameField = new int[MAXWIDTH, MAXHEIGHT, numberLayers];
                for (int x = 0; x < mapWidth; x++)
                {
                    // Row mapHeight − 1 is the bottom row. A new map gets 60 ground tiles at y 29
                    // and the croc at (2, 28), just above them.
                    editorGameField[x, mapHeight - 1, 0] = 2;
                }
                editorGameField[2, mapHeight - 2, 0] = const_IDCroc;
            }
            // A loaded map and a new one both go through these three calls, so the objects are
            // always rebuilt from editorGameField.
            processGamefield();
            editorCreateObjects();
            scrollScreen(0);
        }

        /// <summary>
        /// Gives the map a new size (the map screen keeps it within 30..250). Rows come and go at
        /// the top and columns at the right, so the ground and the objects keep their places.
        /// </summary>
        void resizeMap(int width, int height)
        {
            // Fresh arrays are filled instead of shifting the data in place. With a nonzero dy the
            // source and target rows overlap, and an in-place copy would read rows it had already
            // overwritten.
            int[,,] field = new int[MAXWIDTH, MAXHEIGHT, numberLayers];
            ObjectData[,] data = new ObjectData[MAXWIDTH, MAXHEIGHT];
            // dy is the number of rows added (positive) or removed, and each new cell reads old
            // row y − dy, so the bottom rows keep their place. Growing 30 → 40 gives dy 10: new
            // row 39 reads old row 29 and rows 0 to 9 start empty. Shrinking 30 → 25 gives dy −5,
            // dropping old rows 0 to 4.
            int dy = height - mapHeight;
            for (int x = 0; x < MAXWIDTH; x++)
            {
                for (int y = 0; y < MAXHEIGHT; y++)
                {
                    // The test uses the old mapWidth and mapHeight, so columns added on the right
                    // and rows added on top start empty.
                    bool inside = x < mapWidth && y - dy >= 0 && y - dy < mapHeight;
                    for (int layer = 0; layer < numberLayers; layer++)
                    {
                        field[x, y, layer] = inside ? editorGameField[x, y - dy, layer] : 0;
                    }
                    // layerObjectData moves with the same offset, so each cell's object data stays
                    // with its tile.
                    data[x, y] = inside ? layerObjectData[x, y - dy] : new ObjectData();
                }
            }
            editorGameField = field;
            layerObjectData = data;
            // The size fields change only after the copy, because the loop above reads the old
            // values.
            mapWidth = width;
            mapHeight = height;
            // The objects are rebuilt from the reshaped grid, as initEditor does after a load.
            processGamefield();
            editorCreateObjects();
        }
    }
}
