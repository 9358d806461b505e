/*
 * Reads mouse, touch and keyboard once per frame and turns them into game, menu and level-editor
 * actions. The left mouse button becomes a four-phase press counter, and the first touch, or else
 * the mouse, becomes the single pointer that almost every check uses. Only the world-map direction
 * buttons look at every touch. Control branches on gamestate, where values of 50 and up are the
 * editor, and on menustate inside the menus. Menu and dialog buttons share one pattern: a press
 * records buttonPressed, sliding off clears it, and a later release check fires it and resets it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Resources;
using System.Text.RegularExpressions;





namespace Croc_s_World_Run
{
	public partial class Game1 : Game
	{




/// <summary>
/// Must run once per frame. Drags, wheel scrolling and right-button panning are measured against
/// oldMouseState, oldMouseX and oldMouseY, which it writes at its very end. delta is the frame time
/// and scales every rate that continues while a button is held, such as editor arrow scrolling and
/// map resizing. Apart from the world-map direction loop, all hit tests read slot 0 of location,
/// touchX and touchY.
/// </summary>
private void checkInput(float delta)
	        {
	            // Only the first ten touches are read into the fixed buffers below. An eleventh
	            // simultaneous touch would index past the end of location, touchX and touchY.
	            TouchCollection touchCollection = TouchPanel.GetState();
	            // touchCount counts the touches copied into the buffers this call. It is raised to
	            // 1 further down when there are none, so loops over touches still visit slot 0.
	            int touchCount = 0;
	            int[] touchX = new int[10];
	            int[] touchY = new int[10];
	            MouseState mouseState = Mouse.GetState();
	            // Slot 0 starts with the mouse position and is overwritten by the first touch, if
	            // there is one. From here on a single pointer position serves both devices.
	            touchX[0] = mouseState.X;
	            touchY[0] = mouseState.Y;
	            // mouseButtonPressed runs through 0 (up), 1 (pressed this call), 2 (held) and 3
	            // (released this call). A 3 left over from the previous call drops back to 0
	            // before the button is read, so the release phase lasts exactly one call. Trace:
	            // press, hold, hold, let go gives 1, 2, 2, 3, and the next call gives 0.
	            if (this.mouseButtonPressed == 3)
	            {
	                this.mouseButtonPressed = 0;
	            }
	            // A press right after a release phase finds 0 here, because the reset above has
	            // already run, so it starts again at 1 and not at 2.
	            if (mouseState.LeftButton == ButtonState.Pressed)
	            {
	                if (this.mouseButtonPressed == 0)
	                {
	                    this.mouseButtonPressed = 1;
	                }
	                else
	                {
	                    this.mouseButtonPressed = 2;
	                }
	            }
	            else if ((this.mouseButtonPressed != 0) && (mouseState.LeftButton == ButtonState.Released))
	            {
	                // Only a button that was down moves to phase 3. A button that stays up stays
	                // at 0.
	                this.mouseButtonPressed = 3;
	            }
	            // Each slot starts as a default TouchLocation. With no touch, slot 0 keeps that
	            // default, whose state is none of Pressed, Moved or Released, so every equality
	            // test on it fails and the mouse phase decides alone.
	            TouchLocation[] location = new TouchLocation[10];
	            foreach (TouchLocation touch in touchCollection)
	            {
	                location[touchCount] = touch;
	                touchX[touchCount] = (int) location[touchCount].Position.X;
	                touchY[touchCount] = (int) location[touchCount].Position.Y;
	                touchCount++;
	            }
	            // Forcing the count to 1 makes the world-map direction loop look at slot 0. That
	            // slot then holds the mouse position and the default touch state, which matches
	            // neither Pressed nor Moved.
	            if (touchCount == 0)
	            {
	                touchCount = 1;
	            }
	            // When neither the mouse nor a touch is down, both gesture flags clear.
	            // buttonAction and editorComeFromMenu therefore last for the whole press. A touch
	            // that hit an editor handle or closed a picker cannot also paint or erase until it
	            // is lifted.
	            if (((this.mouseButtonPressed == 0) && (location[0].State != TouchLocationState.Pressed)) && (location[0].State != TouchLocationState.Moved))
	            {
	                this.buttonAction = false;
	                this.editorComeFromMenu = false;
	            }
	            // Any new touch turns the on-screen controls on. Unlike the settings toggles
	            // further down, this change is not followed by saveSettingsData.
	            if (location[0].State == TouchLocationState.Pressed)
	            {
	                this.onScreenButtons = true;
	            }
	            // Every fresh press, from mouse or touch, asks the hosting XAML page to show its
	            // banner. This runs before any state-specific handling.
	            if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	            {
	                ((App) Windows.UI.Xaml.Application.Current).gamePage.showBanner();
	            }
	            // Read only by the world-map movement keys. The stored oldKeyboardState is
	            // refreshed separately at the end.
	            KeyboardState keyboardState = Keyboard.GetState();
	            // Values of 50 and up are the editor states. Panning, handle presses and object
	            // pick-up below apply to all of them. The map screen, the editor dialog and the
	            // editor screen then each get their own branch.
	            if (this.gamestate >= 50)
	            {
	                // Right-button dragging pans the editor view. The first right-button call only
	                // records the position. Later calls move the offset by the mouse movement
	                // since oldMouseState. X is subtracted so the map follows the pointer. Y is
	                // added because screen Y grows downward while the map's offsetY grows upward.
	                if ((mouseState.RightButton == ButtonState.Pressed) && (this.oldMouseState.RightButton != ButtonState.Pressed))
	                {
	                    this.mapPanningStartX = touchX[0];
	                    this.mapPanningStartY = touchY[0];
	                }
	                else if (mouseState.RightButton == ButtonState.Pressed)
	                {
	                    this.mapPanningStartX = touchX[0];
	                    this.mapPanningStartY = touchY[0];
	                    this.offsetX -= mouseState.Position.X - this.oldMouseState.Position.X;
	                    this.offsetY += mouseState.Position.Y - this.oldMouseState.Position.Y;
	                    // offsetX may go one tile left of the map's left edge, but the canvas's
	                    // right edge must stay inside the map. Example: tileWidth 32, mapWidth 100
	                    // and canvas width 800 give a largest offsetX of 3200 - 1 - 800 = 2399.
	                    if (this.offsetX < -this.tileWidth)
	                    {
	                        this.offsetX = -this.tileWidth;
	                    }
	                    if ((this.offsetX + this.mCanvasWidth) >= (this.mapWidth * this.tileWidth))
	                    {
	                        this.offsetX = ((this.mapWidth * this.tileWidth) - 1) - this.mCanvasWidth;
	                    }
	                    // The upper Y bound is checked before the floor of 0. On a map shorter
	                    // than the canvas the offset therefore ends at 0.
	                    if ((this.offsetY + this.mCanvasHeight) >= (this.mapHeight * this.tileWidth))
	                    {
	                        this.offsetY = ((this.mapHeight * this.tileWidth) - 1) - this.mCanvasHeight;
	                    }
	                    if (this.offsetY < 0f)
	                    {
	                        this.offsetY = 0f;
	                    }
	                }
	                // Everything in this block happens on the press call only. Object and player
	                // rectangles are in world pixels, so the pointer is converted: x plus offsetX,
	                // and canvas height minus y plus offsetY, which turns the downward screen axis
	                // into the upward map axis. The rectAdjust handle rectangles are tested in
	                // plain screen coordinates.
	                if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                {
	                    if (this.getPlayerRect().Contains(new Microsoft.Xna.Framework.Point((int) (touchX[0] + this.offsetX), (int) ((this.mCanvasHeight - touchY[0]) + this.offsetY))))
	                    {
	                        this.editorPlayerSelected = true;
	                    }
	                    // In draw mode (editorEraseMode 0), the handles of every object are
	                    // checked first. Each handle hit sets buttonAction, which skips the two
	                    // selection passes below and blocks painting for the rest of the touch.
	                    if (this.editorEraseMode == 0)
	                    {
	                        for (int i = 0; i < this.objects.Length; i++)
	                        {
	                            // Platform handles: right widens the range by one, left narrows
	                            // it, option flips the orientation. Editor grid rows count from
	                            // the top, so a gridY of g sits in row mapHeight - g. With
	                            // mapHeight 40 and gridY 5 that is row 35.
	                            if (this.objects[i].typ == const_typePlatform)
	                            {
	                                if (this.objects[i].rectAdjustRight.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                {
	                                    // editorSetPlatformOptionTiles lays the layer-4 markers
	                                    // for the new limit. processGamefield then rebuilds the
	                                    // playfield from the editor grid.
	                                    this.objects[i].limitX1++;
	                                    this.editorSetPlatformOptionTiles(i);
	                                    this.buttonAction = true;
	                                    this.processGamefield();
	                                }
	                                else if (this.objects[i].rectAdjustLeft.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                {
	                                    // limitX1 never drops below 0. The two layer-4 cells just
	                                    // outside the range are then cleared. For a horizontal
	                                    // platform (typ2 0) they are columns gridX - limitX1 - 1
	                                    // and gridX + 5 + limitX1 on its row, so gridX 10 with a
	                                    // new limit of 2 clears columns 7 and 17. A vertical
	                                    // platform clears the cells limitX1 + 1 rows above and
	                                    // below on its column.
	                                    if (this.objects[i].limitX1 > 0f)
	                                    {
	                                        this.objects[i].limitX1--;
	                                    }
	                                    if (this.objects[i].typ2 == 0)
	                                    {
	                                        this.setEditorGID(this.objects[i].gridX - this.objects[i].limitX1 - 1f, this.mapHeight - this.objects[i].gridY, 4, 0);
	                                        this.setEditorGID((this.objects[i].gridX + 5) + this.objects[i].limitX1, this.mapHeight - this.objects[i].gridY, 4, 0);
	                                    }
	                                    else
	                                    {
	                                        this.setEditorGID(this.objects[i].gridX, (this.mapHeight - this.objects[i].gridY) - (this.objects[i].limitX1 + 1), 4, 0);
	                                        this.setEditorGID(this.objects[i].gridX, ((this.mapHeight - this.objects[i].gridY) + this.objects[i].limitX1) + 1, 4, 0);
	                                    }
	                                    this.buttonAction = true;
	                                    this.processGamefield();
	                                }
	                                else if (this.objects[i].rectAdjustOption.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                {
	                                    // The old markers are removed while typ2 still holds the
	                                    // old orientation. typ2 then steps 0 to 1 or 1 back to 0,
	                                    // and markers are laid for the new orientation.
	                                    this.editorRemovePlatformOptionTiles(i);
	                                    this.objects[i].typ2++;
	                                    if (this.objects[i].typ2 > 1)
	                                    {
	                                        this.objects[i].typ2 = 0;
	                                    }
	                                    this.editorSetPlatformOptionTiles(i);
	                                    this.buttonAction = true;
	                                    this.processGamefield();
	                                }
	                                // A platform never reaches the spikeball or fireball checks,
	                                // whether or not one of its handles was hit.
	                                continue;
	                            }
	                            if (this.objects[i].typ == const_typeSpikeball)
	                            {
	                                // Up moves the spikeball one row higher on screen (row minus
	                                // one), unless that cell already holds a hinge. The press
	                                // counts as a handle action either way. A move clears the old
	                                // cell and writes the spikeball id into the new one. The
	                                // playfield and the objects array are then rebuilt.
	                                if (this.objects[i].rectAdjustUp.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                {
	                                    if (this.getEditorGID(this.objects[i].gridX, (this.mapHeight - this.objects[i].gridY) - 1, 1) != const_IDHinge)
	                                    {
	                                        this.setEditorGID(this.objects[i].gridX, this.mapHeight - this.objects[i].gridY, 1, 0);
	                                        this.setEditorGID(this.objects[i].gridX, (this.mapHeight - this.objects[i].gridY) - 1, 1, const_IDSpikeball);
	                                    }
	                                    this.buttonAction = true;
	                                    this.processGamefield();
	                                    this.editorCreateObjects();
	                                }
	                                // Down has no hinge check. It moves the spikeball one row
	                                // lower on screen (row plus one) and rebuilds in the same way.
	                                if (this.objects[i].rectAdjustDown.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                {
	                                    this.setEditorGID(this.objects[i].gridX, this.mapHeight - this.objects[i].gridY, 1, 0);
	                                    this.setEditorGID(this.objects[i].gridX, ((this.mapHeight - this.objects[i].gridY) + 1), 1, const_IDSpikeball);
	                                    this.buttonAction = true;
	                                    this.processGamefield();
	                                    this.editorCreateObjects();
	                                }
	                            }
	                            else if ((this.objects[i].typ == const_typeFireball) && this.objects[i].rectAdjustOption.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                            {
	                                // The fireball option handle reverses its direction, so a dx
	                                // of 1 becomes -1. The new sign is stored in layerObjectData
	                                // at the fireball's column and top-based row. No rebuild is
	                                // needed for this change.
	                                this.objects[i].dx = -this.objects[i].dx;
	                                int gridX = this.objects[i].gridX;
	                                int gridY = this.mapHeight - this.objects[i].gridY;
	                                this.layerObjectData[gridX, gridY].direction = (int) this.objects[i].dx;
	                                this.buttonAction = true;
	                            }
	                        }
	                    }
	                    // The second pass runs only when no handle fired. A press on a fireball's
	                    // up handle starts a drag that sets its length and angle.
	                    // editorButtonSelected holds index plus one so that 0 can mean none. If
	                    // several fireballs match, the last one in objects wins.
	                    if ((this.editorEraseMode == 0) && !this.buttonAction)
	                    {
	                        for (int i = 0; i < this.objects.Length; i++)
	                        {
	                            if (((this.objects[i].typ == const_typeFireball) && this.objects[i].rectAdjustUp.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0]))) && !this.buttonAction)
	                            {
	                                this.editorButtonSelected = i + 1;
	                            }
	                        }
	                    }
	                    // The third pass runs only when neither a handle nor a fireball drag took
	                    // the press. It hit-tests objects in world pixels, skipping balls and
	                    // spikeballs. A hit picks the object up: its layer-1 cell in the editor
	                    // grid is emptied so it can be moved, and editorObjectSelected stores
	                    // index plus one.
	                    if (((this.editorEraseMode == 0) && !this.buttonAction) && (this.editorButtonSelected == 0))
	                    {
	                        for (int i = 0; i < this.objects.Length; i++)
	                        {
	                            if ((this.objects[i].typ != const_typeBall) && (this.objects[i].typ != const_typeSpikeball))
	                            {
	                                if (this.getObjectRect(i).Contains(new Microsoft.Xna.Framework.Point((int) (touchX[0] + this.offsetX), (int) ((this.mCanvasHeight - touchY[0]) + this.offsetY))))
	                                {
	                                    this.editorObjectSelected = i + 1;
	                                    this.setEditorGID(this.objects[i].gridX, this.mapHeight - this.objects[i].gridY, 1, 0);
	                                    // A hinge also empties the cell of the entry just before
	                                    // it in objects. The code relies on that entry being the
	                                    // object the hinge belongs to.
	                                    if (this.objects[i].typ == const_typeHinge)
	                                    {
	                                        this.setEditorGID(this.objects[i - 1].gridX, this.mapHeight - this.objects[i - 1].gridY, 1, 0);
	                                    }
	                                    // A carried platform loses its option markers. They are
	                                    // laid again by editorSetPlatformOptionTiles when it is
	                                    // dropped.
	                                    if (this.objects[i].typ == const_typePlatform)
	                                    {
	                                        this.editorRemovePlatformOptionTiles(i);
	                                    }
	                                    this.processGamefield();
	                                }
	                            }
	                        }
	                    }
	                }
	                // Gamestate 52 is the map overview and resize screen.
	                if (this.gamestate == (int)gameStates.ingame_editor_map_screen)
	                {
	                    // Pressing or dragging inside the minimap centres the editor view on that
	                    // point. Example: rectMap 400 px wide on a 100-tile map gives 4 px per
	                    // tile. A touch 200 px in is tile 50, so with tileWidth 32 and a canvas
	                    // 800 wide, offsetX = 200 × 32 / 4 - 400 = 1200.
	                    if (((((this.mouseButtonPressed == 1) || (this.mouseButtonPressed == 2)) || (location[0].State == TouchLocationState.Pressed)) || (location[0].State == TouchLocationState.Moved)) && this.rectMap.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        float pixelsPerTile = this.rectMap.Width / this.mapWidth;
	                        this.offsetX = ((touchX[0] - this.rectMap.X) * this.tileWidth) / pixelsPerTile;
	                        this.offsetX -= this.mCanvasWidth * 0.5f;
	                        // The minimap draws rows from the top. Its row is therefore subtracted
	                        // from mapHeight before scaling to pixels, and then half the canvas
	                        // height is taken off to centre the view.
	                        this.offsetY = ((this.mapHeight - ((touchY[0] - this.rectMap.Y) / pixelsPerTile)) * this.tileWidth) - (this.mCanvasHeight * 0.5f);
	                        // The offsets are clamped to between 0 and map size minus canvas size.
	                        // The floors are applied last, so they win when the map is smaller
	                        // than the canvas.
	                        if (this.offsetX > ((this.mapWidth * this.tileWidth) - this.mCanvasWidth))
	                        {
	                            this.offsetX = (this.mapWidth * this.tileWidth) - this.mCanvasWidth;
	                        }
	                        if (this.offsetY > ((this.mapHeight * this.tileWidth) - this.mCanvasHeight))
	                        {
	                            this.offsetY = (this.mapHeight * this.tileWidth) - this.mCanvasHeight;
	                        }
	                        if (this.offsetX < 0f)
	                        {
	                            this.offsetX = 0f;
	                        }
	                        if (this.offsetY < 0f)
	                        {
	                            this.offsetY = 0f;
	                        }
	                        // Marking the gesture as menu input keeps this touch from painting
	                        // once the editor screen is back.
	                        this.editorComeFromMenu = true;
	                    }
	                    else if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.rectEditorButtonClose.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        // Close returns to the editor screen. Any size change has already been
	                        // applied by the resize checks on earlier calls.
	                        this.gamestate = (int)gameStates.editor;
	                        this.editorComeFromMenu = true;
	                    }
	                    else if (((this.mouseButtonPressed != 0) || (location[0].State != TouchLocationState.Released)) && this.rectButtonWidthMinus.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        // With no touch, slot 0 is never Released, so these guards hold
	                        // whenever the pointer is over a button; the inner checks decide
	                        // whether the size changes. A fresh press steps the size once, minus
	                        // by 0.1 and plus by 1. Example: width 60 and a minus press give 59.9,
	                        // whose integer part 59 differs from 60, so the map shrinks to 59 at
	                        // once.
	                        if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                        {
	                            this.buttonResizeMapClicked = true;
	                            this.mapWidthMapScreen -= 0.1f;
	                        }
	                        else if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            if (this.buttonResizeMapClicked)
	                            {
	                                this.mapWidthMapScreen -= delta * 10f;
	                            }
	                        }
	                        this.editorComeFromMenu = true;
	                    }
	                    else if (((this.mouseButtonPressed != 0) || (location[0].State != TouchLocationState.Released)) && this.rectButtonWidthPlus.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                        {
	                            this.buttonResizeMapClicked = true;
	                            // Plus steps by a whole tile, so a width of 60 becomes 61 on the
	                            // press call.
	                            this.mapWidthMapScreen++;
	                        }
	                        else if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            if (this.buttonResizeMapClicked)
	                            {
	                                // Holding changes the size by 10 tiles per unit of delta, but
	                                // only while buttonResizeMapClicked shows the gesture began
	                                // with a press on a resize button. With delta 0.016 the width
	                                // grows by 0.16 per call, so about every sixth or seventh call
	                                // crosses a whole tile and resizes again.
	                                this.mapWidthMapScreen += delta * 10f;
	                            }
	                        }
	                        this.editorComeFromMenu = true;
	                    }
	                    else if (((this.mouseButtonPressed != 0) || (location[0].State != TouchLocationState.Released)) && this.rectButtonHeightMinus.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                        {
	                            this.buttonResizeMapClicked = true;
	                            this.mapHeightMapScreen -= 0.1f;
	                        }
	                        else if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            if (this.buttonResizeMapClicked)
	                            {
	                                this.mapHeightMapScreen -= delta * 10f;
	                            }
	                        }
	                        this.editorComeFromMenu = true;
	                    }
	                    else if (((this.mouseButtonPressed != 0) || (location[0].State != TouchLocationState.Released)) && this.rectButtonHeightPlus.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                        {
	                            this.buttonResizeMapClicked = true;
	                            this.mapHeightMapScreen++;
	                        }
	                        else if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            if (this.buttonResizeMapClicked)
	                            {
	                                this.mapHeightMapScreen += delta * 10f;
	                            }
	                        }
	                        this.editorComeFromMenu = true;
	                    }
	                    else
	                    {
	                        // When the pointer is over no resize button, the pending sizes snap
	                        // back to the real map size. This discards any fraction that a hold
	                        // left behind.
	                        this.mapWidthMapScreen = this.mapWidth;
	                        this.mapHeightMapScreen = this.mapHeight;
	                    }
	                    // The flag is cleared only once nothing is pressed. A new hold therefore
	                    // needs a new press on a resize button before the size keeps changing.
	                    if (((this.mouseButtonPressed == 0) && (location[0].State != TouchLocationState.Pressed) && (location[0].State != TouchLocationState.Moved)) && (this.buttonResizeMapClicked != false))
	                    {
	                        this.buttonResizeMapClicked = false;
	                    }
	                    // Only the integer part is compared, so fractions build up over several
	                    // calls before a resize happens. The new width is clamped to between 30
	                    // and MAXWIDTH. Width is checked before height, so at most one of them
	                    // changes per call.
	                    if ((int) this.mapWidthMapScreen != this.mapWidth)
	                    {
	                        if (this.mapWidthMapScreen < 30f)
	                        {
	                            this.mapWidthMapScreen = 30f;
	                        }
	                        if (this.mapWidthMapScreen > MAXWIDTH)
	                        {
	                            this.mapWidthMapScreen = MAXWIDTH;
	                        }
	                        this.resizeMap((int) this.mapWidthMapScreen, this.mapHeight);
	                        // resizeMap changes the map size. The minimap texture is then rebuilt
	                        // at half the canvas size so the map screen shows the new size.
	                        this.mSpriteMap = this.createMapTexture((int) (this.mCanvasWidth * 0.5f), (int) (this.mCanvasHeight * 0.5f));
	                    }
	                    else if ((int) this.mapHeightMapScreen != this.mapHeight)
	                    {
	                        // Height follows the same rules, with a floor of 30 and a ceiling of
	                        // MAXHEIGHT. It is checked only on calls where the width did not
	                        // change.
	                        if (this.mapHeightMapScreen < 30f)
	                        {
	                            this.mapHeightMapScreen = 30f;
	                        }
	                        if (this.mapHeightMapScreen > MAXHEIGHT)
	                        {
	                            this.mapHeightMapScreen = MAXHEIGHT;
	                        }
	                        this.resizeMap(this.mapWidth, (int) this.mapHeightMapScreen);
	                        this.mSpriteMap = this.createMapTexture((int) (this.mCanvasWidth * 0.5f), (int) (this.mCanvasHeight * 0.5f));
	                    }
	                }
	                else if (this.gamestate == (int)gameStates.ingame_editor_dialog)
	                {
	                    // Editor dialog buttons store buttonPressed as index plus one, so 0 means
	                    // none. If buttons overlap, the last matching index wins.
	                    if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                    {
	                        for (int n = 0; n < this.numberOfMenuItems; n++)
	                        {
	                            if (this.rectButton[n].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                            {
	                                this.buttonPressed = n + 1;
	                            }
	                        }
	                    }
	                    if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                    {
	                        // Leaving the recorded button during a drag cancels it. Sliding off
	                        // before lifting therefore triggers nothing.
	                        if ((this.buttonPressed != 0) && !this.rectButton[this.buttonPressed - 1].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.buttonPressed = 0;
	                        }
	                    }
	                    // The release check passes when the mouse phase is 0 or slot 0 is
	                    // Released. After a mouse click the phase is 3 on the lifting call, so the
	                    // action runs on the next call, when the phase has dropped back to 0.
	                    if ((this.mouseButtonPressed == 0) || (location[0].State == TouchLocationState.Released))
	                    {
	                        if (this.buttonPressed != 0)
	                        {
	                            // Button 0 returns to the editor without saving. Button 3 leaves
	                            // for the custom level list without saving and ends editor mode.
	                            switch ((this.buttonPressed - 1))
	                            {
	                                case 0:
	                                    this.gamestate = (int)gameStates.editor;
	                                    break;

	                                case 1:
	                                    // Case 1 saves the 750x150 thumbnail and level data and
	                                    // returns to the editor. Case 2 saves and leaves to the
	                                    // level list through editorSaveLevelAndMainmenu.
	                                    this.mSpriteMap = this.createMapTexture(750, 150);
	                                    // The map texture just built is saved as the level's
	                                    // thumbnail, for example map3.png for level 3, before the
	                                    // level data is written.
	                                    this.saveSpriteFile("map" + this.mLevel + ".png");
	                                    this.editorSaveLevelData(this.mLevel);
	                                    this.gamestate = (int)gameStates.editor;
	                                    break;

	                                case 2:
	                                    this.mSpriteMap = this.createMapTexture(750, 150);
	                                    this.saveSpriteFile("map" + this.mLevel + ".png");
	                                    this.editorSaveLevelAndMainmenu();
	                                    this.showAds();
	                                    break;

	                                // menustate 3 together with gamestate 0 is the custom level
	                                // list, whose input is handled in the menu block further down.
	                                case 3:
	                                    this.menustate = 3;
	                                    this.loadLevelSelectScreen();
	                                    this.gamestate = 0;
	                                    this.showAds();
	                                    this.editorMode = false;
	                                    break;
	                            }
	                            this.buttonPressed = 0;
	                        }
	                    }
	                }
	                else if (this.gamestate == (int)gameStates.editor)
	                {
	                    // Toolbar buttons react only on the press call. They are tested in order,
	                    // so the first rectangle that contains the pointer wins. Play builds the
	                    // test level and switches to gamestate 1. There, the settings button
	                    // brings the editor back when editorMode is set.
	                    if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.rectEditorButtonPlay.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.editorPlayLevel();
	                        this.gamestate = 1;
	                        this.hideAds();
	                    }
	                    else if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.rectEditorButtonWorldSelect.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.editorComeFromMenu = true;
	                        this.editorWorldSelectScreen = true;
	                        this.editorTileSelectScreen = false;
	                    }
	                    else if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.rectEditorButtonMainmenu.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.gamestate = (int)gameStates.ingame_editor_dialog;
	                        this.editorTileSelectScreen = false;
	                        this.editorWorldSelectScreen = false;
	                    }
	                    else if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.rectEditorButtonMap.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        // Opening the map screen first renders the minimap at half the canvas
	                        // size and writes it to map.png.
	                        this.mSpriteMap = this.createMapTexture((int) (this.mCanvasWidth * 0.5f), (int) (this.mCanvasHeight * 0.5f));
	                        this.saveSpriteFile("map.png");
	                        this.gamestate = (int)gameStates.ingame_editor_map_screen;
	                        this.editorTileSelectScreen = false;
	                        this.editorWorldSelectScreen = false;
	                    }
	                    else if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.rectEditorButtonTile.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.editorTileSelectScreen = true;
	                        this.editorWorldSelectScreen = false;
	                        this.editorComeFromMenu = true;
	                    }
	                    else if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.rectEditorButtonEraser.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        // Eraser mode 1 stays on until a tile or a world is picked, because
	                        // both pickers set editorEraseMode back to 0.
	                        this.editorEraseMode = 1;
	                        this.editorTileSelectScreen = false;
	                        this.editorWorldSelectScreen = false;
	                        this.editorComeFromMenu = true;
	                    }
	                    else if (this.editorTileSelectScreen)
	                    {
	                        // While the tile picker is open, presses only choose a tile. Its id
	                        // goes to editorSelectedTile and its index to editorSelectedTileIndex.
	                        // The painting branch uses that index to look up layer, isObject and
	                        // info.
	                        for (int tileIndex = 0; tileIndex < this.editorObject.Length; tileIndex++)
	                        {
	                            if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.editorObject[tileIndex].rect.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                            {
	                                this.editorTileSelectScreen = false;
	                                this.editorSelectedTile = this.editorObject[tileIndex].id;
	                                this.editorSelectedTileIndex = tileIndex;
	                                this.editorComeFromMenu = true;
	                                this.editorEraseMode = 0;
	                            }
	                        }
	                    }
	                    else if (this.editorWorldSelectScreen)
	                    {
	                        for (int worldIndex = 0; worldIndex < this.editorObjectWorld.Length; worldIndex++)
	                        {
	                            if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) && this.editorObjectWorld[worldIndex].rect.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                            {
	                                this.editorWorldSelectScreen = false;
	                                // worldType is 1-based, so the first entry in
	                                // editorObjectWorld gives 1. setLevelParameters then applies
	                                // the choice.
	                                this.worldType = worldIndex + 1;
	                                this.setLevelParameters();
	                                this.editorEraseMode = 0;
	                                this.editorComeFromMenu = true;
	                            }
	                        }
	                    }
	                    else if (this.editorPlayerSelected)
	                    {
	                        // Dragging the player shifts the pointer tile by one on both axes and
	                        // uses it only if that layer-1 tile is empty. positiony turns the
	                        // top-based row into a bottom-based one: mapHeight 40 and tile row 10
	                        // give 40 - 10 - 1 = 29. The editor image and the play image get the
	                        // same position.
	                        if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            if (this.getTileGID(this.editorGetTileXFromPosX(touchX[0]) - 1, this.editorGetTileYFromPosY(touchY[0]) - 1, 1) == 0)
	                            {
	                                this.editorImagePlayer.positionx = this.editorGetTileXFromPosX(touchX[0]) - 1;
	                                this.editorImagePlayer.positiony = this.mapHeight - this.editorGetTileYFromPosY(touchY[0]) - 1;
	                                this.imagePlayer.positionx = this.editorImagePlayer.positionx;
	                                this.imagePlayer.positiony = this.editorImagePlayer.positiony;
	                            }
	                        }
	                        else if (((this.mouseButtonPressed == 0) && (location[0].State != TouchLocationState.Pressed)) && (location[0].State != TouchLocationState.Moved))
	                        {
	                            // On release, every player-start tile is removed from layer 1 of
	                            // the editor grid by a full scan of mapWidth × mapHeight cells.
	                            // The start position then lives only in the two player images.
	                            this.editorPlayerSelected = false;
	                            for (int x = 0; x < this.mapWidth; x++)
	                            {
	                                for (int y = 0; y < this.mapHeight; y++)
	                                {
	                                    if (this.getEditorGID(x, y, 1) == const_IDCroc)
	                                    {
	                                        this.setEditorGID(x, y, 1, 0);
	                                    }
	                                }
	                            }
	                        }
	                    }
	                    else if (this.editorButtonSelected > 0)
	                    {
	                        if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            // Dragging a fireball handle sets the chain length and the start
	                            // angle from the pointer. Distances are in world pixels from the
	                            // fireball's centre, half a tile in from its position. length =
	                            // ceil(distance / tileWidth × 1.53), kept between 4 and 12. With
	                            // tileWidth 32 and a 96 px drag, 3 × 1.53 = 4.59 becomes 5.
	                            int selected = this.editorButtonSelected - 1;
	                            if (this.objects[selected].typ == const_typeFireball)
	                            {
	                                float centerX = this.objects[selected].positionx + 0.5f;
	                                float centerY = this.objects[selected].positiony + 0.5f;
	                                Microsoft.Xna.Framework.Point touchPoint = new Microsoft.Xna.Framework.Point((int) (touchX[0] + this.offsetX), (int) ((this.mCanvasHeight - touchY[0]) + this.offsetY));
	                                double distance = Math.Sqrt(Math.Pow((centerX * this.tileWidth) - touchPoint.X, 2.0) + Math.Pow((centerY * this.tileWidth) - touchPoint.Y, 2.0));
	                                this.objects[selected].length = (float) Math.Ceiling((distance / this.tileWidth) * 1.53f);
	                                if (this.objects[selected].length < 4f)
	                                {
	                                    this.objects[selected].length = 4f;
	                                }
	                                else if (this.objects[selected].length > 12f)
	                                {
	                                    this.objects[selected].length = 12f;
	                                }
	                                int angle = this.calcAngle(centerX * this.tileWidth, touchPoint.Y, touchPoint.X, centerY * this.tileWidth);
	                                // Integer division snaps the angle to a multiple of 15,
	                                // rounding toward zero. 37 becomes 30 and -37 becomes -30. The
	                                // same value is used as both the current and the start angle.
	                                angle = (angle / 15) * 15;
	                                this.objects[selected].degrees = angle;
	                                this.objects[selected].degreesStart = angle;
	                                // Length, direction and start angle are mirrored into
	                                // layerObjectData at the fireball's column and top-based row
	                                // on every drag call.
	                                int gridX = this.objects[selected].gridX;
	                                int gridY = this.mapHeight - this.objects[selected].gridY;
	                                this.layerObjectData[gridX, gridY].length = (int) this.objects[selected].length;
	                                this.layerObjectData[gridX, gridY].direction = (int) this.objects[selected].dx;
	                                this.layerObjectData[gridX, gridY].degrees = this.objects[selected].degreesStart;
	                            }
	                        }
	                        else if (((this.mouseButtonPressed == 0) && (location[0].State != TouchLocationState.Pressed)) && (location[0].State != TouchLocationState.Moved))
	                        {
	                            // Lifting ends the fireball drag. The values written during the
	                            // drag stay as they are.
	                            this.editorButtonSelected = 0;
	                        }
	                    }
	                    else if (this.editorObjectSelected > 0)
	                    {
	                        // Dragging a picked-up object moves it tile by tile. The new cell is
	                        // checked in the tile layer with getTileGID. If it is occupied, the
	                        // previous position is restored, so the object stays at the last free
	                        // tile it reached.
	                        int selected = this.editorObjectSelected - 1;
	                        if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            float oldPositionX = this.objects[selected].positionx;
	                            float oldPositionY = this.objects[selected].positiony;
	                            this.objects[selected].positionx = this.editorGetTileXFromPosX(touchX[0]);
	                            this.objects[selected].positiony = this.mapHeight - this.editorGetTileYFromPosY(touchY[0]) - 1;
	                            if (this.getTileGID(this.objects[selected].positionx, this.mapHeight - this.objects[selected].positiony - 1f, 1) == 0)
	                            {
	                                // A hinge moves only if validPositionForHinge accepts both its
	                                // own cell and the cell derived from the entry before it. The
	                                // entries before and after it then move by the same step.
	                                // Example: a hinge moving from x 10 to x 12 gives shiftX = -2,
	                                // and subtracting that moves both neighbours 2 to the right.
	                                if (this.objects[selected].typ == const_typeHinge)
	                                {
	                                    if (this.validPositionForHinge((int) this.objects[selected].positionx, (int) (this.mapHeight - this.objects[selected].positiony - 1f)) && this.validPositionForHinge((int) this.objects[selected].positionx, (int) (this.mapHeight - this.objects[selected - 1].positiony + 1f)))
	                                    {
	                                        float shiftX = oldPositionX - this.objects[selected].positionx;
	                                        this.objects[selected - 1].positionx -= shiftX;
	                                        this.objects[selected + 1].positionx -= shiftX;
	                                        float shiftY = oldPositionY - this.objects[selected].positiony;
	                                        this.objects[selected - 1].positiony -= shiftY;
	                                        this.objects[selected + 1].positiony -= shiftY;
	                                    }
	                                    else
	                                    {
	                                        this.objects[selected].positionx = oldPositionX;
	                                        this.objects[selected].positiony = oldPositionY;
	                                    }
	                                }
	                            }
	                            else
	                            {
	                                this.objects[selected].positionx = oldPositionX;
	                                this.objects[selected].positiony = oldPositionY;
	                            }
	                        }
	                        else if (((this.mouseButtonPressed == 0) && (location[0].State != TouchLocationState.Pressed)) && (location[0].State != TouchLocationState.Moved))
	                        {
	                            // On release the object's tileID is written back into layer 1 of
	                            // the editor grid, and gridX and gridY are refreshed. gridY is
	                            // positiony + 1, so the row mapHeight - gridY equals the mapHeight
	                            // - positiony - 1 used here.
	                            this.setEditorGID(this.objects[selected].positionx, this.mapHeight - this.objects[selected].positiony - 1f, 1, this.objects[selected].tileID);
	                            this.objects[selected].gridX = (int) this.objects[selected].positionx;
	                            this.objects[selected].gridY = (int) (this.objects[selected].positiony + 1f);
	                            if (this.objects[selected].typ == const_typePlatform)
	                            {
	                                this.editorSetPlatformOptionTiles(selected);
	                            }
	                            else if (this.objects[selected].typ == const_typeHinge)
	                            {
	                                // The entry before a hinge is written back as well, and its
	                                // gridX and gridY are refreshed. Its cell in the tile layer is
	                                // then emptied.
	                                this.setEditorGID(this.objects[selected - 1].positionx, this.mapHeight - this.objects[selected - 1].positiony, 1, this.objects[selected - 1].tileID);
	                                this.objects[selected - 1].gridX = (int) this.objects[selected - 1].positionx;
	                                this.objects[selected - 1].gridY = (int) (this.objects[selected - 1].positiony + 1f);
	                                this.setTileGID(this.objects[selected - 1].positionx, this.mapHeight - this.objects[selected - 1].positiony, 1, 0);
	                            }
	                            else if (this.objects[selected].typ == const_typeFireball)
	                            {
	                                // A moved fireball copies its angle, length and direction into
	                                // layerObjectData at its new column and top-based row.
	                                int gridX = this.objects[selected].gridX;
	                                int gridY = this.mapHeight - this.objects[selected].gridY;
	                                this.layerObjectData[gridX, gridY].degrees = this.objects[selected].degreesStart;
	                                this.layerObjectData[gridX, gridY].length = (int) this.objects[selected].length;
	                                this.layerObjectData[gridX, gridY].direction = (int) this.objects[selected].dx;
	                            }
	                            // The playfield is rebuilt from the editor grid first. Only then
	                            // is the object's cell in the tile layer emptied, so no tile is
	                            // left under it there.
	                            this.processGamefield();
	                            this.setTileGID(this.objects[selected].positionx, this.mapHeight - this.objects[selected].positiony - 1f, 1, 0);
	                            this.editorObjectSelected = 0;
	                        }
	                    }
	                    else
	                    {
	                        // touching covers both the press call and the hold, for mouse and
	                        // touch alike. Arrow scrolling, erasing and tile painting therefore
	                        // repeat on every call while the pointer is down.
	                        bool touching = (((this.mouseButtonPressed == 1) || (this.mouseButtonPressed == 2)) || (location[0].State == TouchLocationState.Pressed)) || (location[0].State == TouchLocationState.Moved);
	                        if (touching && this.rectEditorButtonLeft.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            // Arrow buttons scroll at half the canvas width per unit of delta,
	                            // in both directions. With canvas width 800 and delta 1/60 that is
	                            // about 6.7 px per call. Each direction clamps only the edge it
	                            // moves toward, using the same bounds as right-button panning.
	                            this.offsetX -= (this.mCanvasWidth * delta) * 0.5f;
	                            if (this.offsetX < -this.tileWidth)
	                            {
	                                this.offsetX = -this.tileWidth;
	                            }
	                        }
	                        else if (touching && this.rectEditorButtonRight.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.offsetX += (this.mCanvasWidth * delta) * 0.5f;
	                            if ((this.offsetX + this.mCanvasWidth) >= (this.mapWidth * this.tileWidth))
	                            {
	                                this.offsetX = ((this.mapWidth * this.tileWidth) - 1) - this.mCanvasWidth;
	                            }
	                        }
	                        else if (touching && this.rectEditorButtonUp.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.offsetY += (this.mCanvasWidth * delta) * 0.5f;
	                            if ((this.offsetY + this.mCanvasHeight) >= (this.mapHeight * this.tileWidth))
	                            {
	                                this.offsetY = ((this.mapHeight * this.tileWidth) - 1) - this.mCanvasHeight;
	                            }
	                        }
	                        else if (touching && this.rectEditorButtonDown.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.offsetY -= (this.mCanvasWidth * delta) * 0.5f;
	                            if (this.offsetY < 0f)
	                            {
	                                this.offsetY = 0f;
	                            }
	                        }
	                        else if ((!this.editorComeFromMenu && touching) && (this.editorEraseMode != 0))
	                        {
	                            // Erasing clears layers 1 and 2 of both the editor grid and the
	                            // tile grid at the pointer tile. Horizontal and vertical platform
	                            // tiles are skipped here; they are cleared through their objects
	                            // below, together with their markers.
	                            int tileX = this.editorGetTileXFromPosX(touchX[0]);
	                            int tileY = this.editorGetTileYFromPosY(touchY[0]);
	                            if ((this.getEditorGID(tileX, tileY, 1) != const_IDPlatformHoriz) && (this.getEditorGID(tileX, tileY, 1) != const_IDPlatformVert))
	                            {
	                                this.setEditorGID(tileX, tileY, 1, 0);
	                                this.setEditorGID(tileX, tileY, 2, 0);
	                                this.setTileGID(tileX, tileY, 1, 0);
	                                this.setTileGID(tileX, tileY, 2, 0);
	                            }
	                            // Every object under the pointer in world pixels is hidden and its
	                            // editor cells are cleared. A hinge also clears the entry before
	                            // it, and a spikeball clears the entry after it as well as its own
	                            // cell. The playfield and the objects array are then rebuilt once.
	                            for (int i = 0; i < this.objects.Length; i++)
	                            {
	                                if (this.getObjectRect(i).Contains(new Microsoft.Xna.Framework.Point((int) (touchX[0] + this.offsetX), (int) ((this.mCanvasHeight - touchY[0]) + this.offsetY))))
	                                {
	                                    this.objects[i].visible = false;
	                                    if (this.objects[i].typ == const_typePlatform)
	                                    {
	                                        this.setEditorGID(this.objects[i].gridX, this.mapHeight - this.objects[i].gridY, 1, 0);
	                                        this.editorRemovePlatformOptionTiles(i);
	                                    }
	                                    else if (this.objects[i].typ == const_typeHinge)
	                                    {
	                                        this.setEditorGID(this.objects[i - 1].gridX, this.mapHeight - this.objects[i - 1].gridY, 1, 0);
	                                    }
	                                    else if (this.objects[i].typ == const_typeSpikeball)
	                                    {
	                                        this.setEditorGID(this.objects[i + 1].gridX, this.mapHeight - this.objects[i + 1].gridY, 1, 0);
	                                        this.setEditorGID(this.objects[i].gridX, this.mapHeight - this.objects[i].gridY, 1, 0);
	                                    }
	                                }
	                            }
	                            this.processGamefield();
	                            this.editorCreateObjects();
	                        }
	                        else if ((!this.editorComeFromMenu && !this.buttonAction) && touching)
	                        {
	                            // Painting needs a gesture that did not start on a menu, picker or
	                            // handle. tileX and tileY are editor grid cells, with rows counted
	                            // from the top.
	                            int tileX = this.editorGetTileXFromPosX(touchX[0]);
	                            int tileY = this.editorGetTileYFromPosY(touchY[0]);
	                            int tileId = this.editorSelectedTile;
	                            // Painting the player tile moves the player start to the pointer,
	                            // shifted by one tile on each axis as in player dragging. It then
	                            // removes every player tile from the editor grid, so only the
	                            // player images hold the start.
	                            if (this.editorSelectedTile == const_IDCroc)
	                            {
	                                this.editorImagePlayer.positionx = this.editorGetTileXFromPosX(touchX[0]) - 1;
	                                this.editorImagePlayer.positiony = this.mapHeight - this.editorGetTileYFromPosY(touchY[0]) - 1;
	                                this.imagePlayer.positionx = this.editorImagePlayer.positionx;
	                                this.imagePlayer.positiony = this.editorImagePlayer.positiony;
	                                for (int x = 0; x < this.mapWidth; x++)
	                                {
	                                    for (int y = 0; y < this.mapHeight; y++)
	                                    {
	                                        if (this.getEditorGID(x, y, 1) == const_IDCroc)
	                                        {
	                                            this.setEditorGID(x, y, 1, 0);
	                                        }
	                                    }
	                                }
	                            }
	                            else if (!this.editorObject[this.editorSelectedTileIndex].isObject)
	                            {
	                                // A plain tile goes into an empty layer-1 cell, or into layer
	                                // 2 whatever is there. Ids 0, 2 and const_firstWater trigger a
	                                // full processGamefield. Any other id is copied straight into
	                                // the tile layer without a rebuild.
	                                if ((this.getTileGID(tileX, tileY, 1) == 0) || (this.editorObject[this.editorSelectedTileIndex].layer == 2))
	                                {
	                                    this.setEditorGID(tileX, tileY, this.editorObject[this.editorSelectedTileIndex].layer, tileId);
	                                    if (((tileId == 2) || (tileId == 0)) || (tileId == const_firstWater))
	                                    {
	                                        this.processGamefield();
	                                    }
	                                    else
	                                    {
	                                        this.setTileGID(tileX, tileY, this.editorObject[this.editorSelectedTileIndex].layer, tileId);
	                                    }
	                                }
	                            }
	                            else if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                            {
	                                // Objects are placed only on the press call, so dragging does
	                                // not leave a trail of them. An info 2 object is written and
	                                // everything is rebuilt. An info 3 object also gets a hinge
	                                // two rows above it, but only if validPositionForHinge accepts
	                                // both tileX - 3 and tileX on that row.
	                                if (this.editorObject[this.editorSelectedTileIndex].info == 2)
	                                {
	                                    this.setEditorGID(tileX, tileY, 1, this.editorSelectedTile);
	                                    this.processGamefield();
	                                    this.editorCreateObjects();
	                                }
	                                else if (((this.editorObject[this.editorSelectedTileIndex].info == 3) && this.validPositionForHinge(tileX - 3, tileY)) && this.validPositionForHinge(tileX, tileY))
	                                {
	                                    this.setEditorGID(tileX, tileY, 1, this.editorSelectedTile);
	                                    this.setEditorGID(tileX, tileY - 2, 1, const_IDHinge);
	                                    this.processGamefield();
	                                    this.editorCreateObjects();
	                                }
	                                // This is a separate if, not part of the chain above, so info
	                                // 2 objects are also written again by the else branch; a
	                                // spikeball (info 3) is written only above, where its hinge
	                                // fits. info 4 objects get the default length 4, direction 1
	                                // and angle 0 in layerObjectData.
	                                if (this.editorObject[this.editorSelectedTileIndex].info == 4)
	                                {
	                                    this.setEditorGID(tileX, tileY, 1, this.editorSelectedTile);
	                                    this.layerObjectData[tileX, tileY].length = 4;
	                                    this.layerObjectData[tileX, tileY].direction = 1;
	                                    this.layerObjectData[tileX, tileY].degrees = 0;
	                                    this.editorCreateObjects();
	                                }
	                                else if (this.editorObject[this.editorSelectedTileIndex].info != 3)
	                                {
	                                    this.setEditorGID(tileX, tileY, 1, this.editorSelectedTile);
	                                    this.editorCreateObjects();
	                                }
	                            }
	                        }
	                    }
	                }
	            }
	            // Gamestate 2 is reached from gamestate 3 when lives are below 0. Its only button
	            // returns to the world map (menustate 10) and reports trackAWSClient(2). Unlike
	            // the other screens, buttonPressed is cleared on every passing release check, even
	            // when nothing was pressed.
	            if (this.gamestate == 2)
	            {
	                if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                {
	                    for (int n = 0; n < this.numberOfMenuItems; n++)
	                    {
	                        if (this.rectButton[n].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.buttonPressed = n + 1;
	                        }
	                    }
	                }
	                if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                {
	                    if ((this.buttonPressed != 0) && !this.rectButton[this.buttonPressed - 1].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.buttonPressed = 0;
	                    }
	                }
	                if ((this.mouseButtonPressed == 0) || (location[0].State == TouchLocationState.Released))
	                {
	                    if (this.buttonPressed != 0)
	                    {
	                        if ((this.buttonPressed - 1) == 0)
	                        {
	                            this.gamestate = 0;
	                            this.showAds();
	                            this.trackAWSClient(2);
	                            this.menustate = 10;
	                        }
	                    }
	                    this.buttonPressed = 0;
	                }
	            }
	            else if (this.gamestate == 3)
	            {
	                if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                {
	                    for (int n = 0; n < this.numberOfMenuItems; n++)
	                    {
	                        if (this.rectButton[n].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.buttonPressed = n + 1;
	                        }
	                    }
	                }
	                if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                {
	                    if ((this.buttonPressed != 0) && !this.rectButton[this.buttonPressed - 1].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.buttonPressed = 0;
	                    }
	                }
	                if ((this.mouseButtonPressed == 0) || (location[0].State == TouchLocationState.Released))
	                {
	                    if (this.buttonPressed != 0)
	                    {
	                        // Button 0 leaves to the world map. Button 1 retries, or moves to
	                        // gamestate 2 after an interstitial ad once lives are below 0. Buttons
	                        // 2 and 3 do the same thing: a rewarded ad, the level counted as
	                        // finished, and gamestate 4.
	                        switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                                this.gamestate = 0;
	                                this.menustate = 10;
	                                this.showAds();
	                                this.trackAWSClient(2);
	                                break;

	                            case 1:
	                                // The out-of-lives test is lives below 0, so 0 lives still
	                                // allows a retry.
	                                if (this.lives < 0)
	                                {
	                                    this.showInterstitialAd();
	                                    this.gamestate = 2;
	                                }
	                                else
	                                {
	                                    // The retry loads the level with the "1" marker, the same
	                                    // one used when a world level is started from the map.
	                                    // Custom levels are loaded with an empty string instead.
	                                    this.loadLevel(this.mLevel, "1");
	                                    this.gamestate = 1;
	                                    this.hideAds();
	                                }
	                                break;

	                            case 2:
	                                this.showRewardedAd();
	                                this.levelFinishedWithVideo = true;
	                                // The star count is reset to 0 just before the comparison, so
	                                // a skipped world level counts as solved without stars and
	                                // levelSolved is never lowered; a skipped custom level is marked
	                                // finished, an online one keeps nothing.
	                                this.numberOfSpecialStars = 0;
	                                if (this.levelObjID == "") this.setLevelFinished(this.mLevel);
	                                if (this.levelObjID == "1" && this.levelSolved[this.mLevel - 1] < this.numberOfSpecialStars)
	                                {
	                                    this.levelSolved[this.mLevel - 1] = this.numberOfSpecialStars;
	                                    this.CalculateTotalNumberOfSpecialStars();
	                                    this.saveSettingsData();
	                                }
	                                this.gamestate = 4;
	                                break;

	                            case 3:
	                                this.showRewardedAd();
	                                this.levelFinishedWithVideo = true;
	                                this.numberOfSpecialStars = 0;
	                                if (this.levelObjID == "") this.setLevelFinished(this.mLevel);
	                                if (this.levelObjID == "1" && this.levelSolved[this.mLevel - 1] < this.numberOfSpecialStars)
	                                {
	                                    this.levelSolved[this.mLevel - 1] = this.numberOfSpecialStars;
	                                    this.CalculateTotalNumberOfSpecialStars();
	                                    this.saveSettingsData();
	                                }
	                                this.gamestate = 4;
	                                break;
	                        }
	                        this.buttonPressed = 0;
	                    }
	                }
	            }
	            else if (this.gamestate == 4)
	            {
	                // The rating bar is split into five equal parts, each 0.2 of its width.
	                // Example: width 500 and a touch 260 px in give 260 / 100 + 1 = 3.6, truncated
	                // to 3. Rectangle.Contains excludes the right edge, so the value stays between
	                // 1 and 5. Every press inside the bar sends newRating for currentGUID.
	                if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                {
	                    for (int n = 0; n < this.numberOfMenuItems; n++)
	                    {
	                        if (this.rectButton[n].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.buttonPressed = n + 1;
	                        }
	                    }
	                    if (this.rectStarContainer.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.ratingValue = (int) (((touchX[0] - this.rectStarContainer.X) / (this.rectStarContainer.Width * 0.2f)) + 1f);
	                        this.newRating(this.currentGUID, this.ratingValue);
	                    }
	                }
	                if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                {
	                    if ((this.buttonPressed != 0) && !this.rectButton[this.buttonPressed - 1].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.buttonPressed = 0;
	                    }
	                }
	                if ((this.mouseButtonPressed == 0) || (location[0].State == TouchLocationState.Released))
	                {
	                    if (this.buttonPressed != 0)
	                    {
	                        switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                            {
	                                // World 2 uses hiscore_world2, and any other worldSelected
	                                // value uses the world 1 table. A score above the entry at
	                                // index 2 raises showHighscoreDialog.
	                                Crocs_World_Run.HighScoreData highscores = this.hiscore_world1;
	                                if (this.worldSelected == 2)
	                                {
	                                    highscores = this.hiscore_world2;
	                                }
	                                if (this.score > highscores.Score[2])
	                                {
	                                    this.showHighscoreDialog = 1;
	                                }
	                                // Leaving returns to the world map with music track 1
	                                // restarted. The video flag is cleared so the next level
	                                // starts without it.
	                                this.gamestate = 0;
	                                this.showAds();
	                                this.menustate = 10;
	                                this.trackAWSClient(2);
	                                this.saveSettingsData();
	                                this.stopMusic();
	                                this.playMusic(1);
	                                this.saveSettingsData();
	                                this.levelFinishedWithVideo = false;
	                                break;
	                            }
	                            case 1:
	                                // Buttons 1 and 2 each add one special star after a rewarded
	                                // ad. For world levels (levelObjID "1"), levelSolved keeps the
	                                // best count, and the total and the settings are then saved.
	                                // Example: a stored 1 and a new count of 2 store 2; a new
	                                // count of 1 changes nothing.
	                                this.showRewardedAd();
	                                this.numberOfSpecialStars++;
	                                if (this.levelObjID == "1" && this.levelSolved[this.mLevel - 1] < this.numberOfSpecialStars)
	                                {
	                                    this.levelSolved[this.mLevel - 1] = this.numberOfSpecialStars;
	                                    this.CalculateTotalNumberOfSpecialStars();
	                                    this.saveSettingsData();
	                                }
	                                this.levelFinishedWithVideo = true;
	                                break;

	                            case 2:
	                                this.showRewardedAd();
	                                this.numberOfSpecialStars++;
	                                if (this.levelObjID == "1" && this.levelSolved[this.mLevel - 1] < this.numberOfSpecialStars)
	                                {
	                                    this.levelSolved[this.mLevel - 1] = this.numberOfSpecialStars;
	                                    this.CalculateTotalNumberOfSpecialStars();
	                                    this.saveSettingsData();
	                                }
	                                this.levelFinishedWithVideo = true;
	                                break;
	                        }
	                        this.buttonPressed = 0;
	                    }
	                }
	            }
	            else if (this.gamestate == 5)
	            {
	                if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                {
	                    for (int n = 0; n < this.numberOfMenuItems; n++)
	                    {
	                        if (this.rectButton[n].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.buttonPressed = n + 1;
	                        }
	                    }
	                }
	                if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                {
	                    if ((this.buttonPressed != 0) && !this.rectButton[this.buttonPressed - 1].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.buttonPressed = 0;
	                    }
	                }
	                if ((this.mouseButtonPressed == 0) || (location[0].State == TouchLocationState.Released))
	                {
	                    if (this.buttonPressed != 0)
	                    {
	                        // Pause menu: 0 toggles sound, 1 toggles music and restarts track 2, 2
	                        // quits to the world map with track 1, 3 restarts the level after
	                        // initReplay, 4 resumes and 5 toggles the on-screen buttons. The
	                        // toggles are saved at once.
	                        switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                                this.mSound = !this.mSound;
	                                this.saveSettingsData();
	                                break;

	                            case 1:
	                                this.mMusic = !this.mMusic;
	                                this.stopMusic();
	                                this.playMusic(2);
	                                this.saveSettingsData();
	                                break;

	                            case 2:
	                                this.gamestate = 0;
	                                this.showAds();
	                                this.menustate = 10;
	                                this.stopMusic();
	                                this.playMusic(1);
	                                this.trackAWSClient(2);
	                                break;

	                            case 3:
	                                this.initReplay();
	                                this.loadLevel(this.mLevel, "1");
	                                this.gamestate = 1;
	                                this.hideAds();
	                                break;

	                            case 4:
	                                this.gamestate = 1;
	                                this.hideAds();
	                                break;

	                            case 5:
	                                this.onScreenButtons = !this.onScreenButtons;
	                                this.saveSettingsData();
	                                break;
	                        }
	                        this.buttonPressed = 0;
	                    }
	                }
	            }
	            else if (this.gamestate == 0)
	            {
	                // buttonTouched marks pointer input already taken by an on-screen or menu
	                // button. The world-map tap below then does not also move the croc.
	                bool buttonTouched = false;
	                if (this.menustate == 10)
	                {
	                    // Only this loop reads every touch, so one finger can hold a direction
	                    // while another touches elsewhere. A horizontal direction is set only
	                    // while dy is 0 and a vertical one only while dx is 0, so this input
	                    // cannot start a diagonal move. The touch Id is kept in the hashButton
	                    // fields.
	                    for (int t = 0; t < touchCount; t++)
	                    {
	                        if ((location[t].State == TouchLocationState.Pressed) || (location[t].State == TouchLocationState.Moved))
	                        {
	                            if (this.rectOnscreenButton[0].Contains(new Microsoft.Xna.Framework.Point(touchX[t], touchY[t])))
	                            {
	                                if (this.spriteSmallCroc.dy == 0f)
	                                {
	                                    this.spriteSmallCroc.dx = -1f;
	                                }
	                                this.hashButton1 = location[t].Id;
	                                buttonTouched = true;
	                            }
	                            if (this.rectOnscreenButton[1].Contains(new Microsoft.Xna.Framework.Point(touchX[t], touchY[t])))
	                            {
	                                if (this.spriteSmallCroc.dy == 0f)
	                                {
	                                    this.spriteSmallCroc.dx = 1f;
	                                }
	                                this.hashButton2 = location[t].Id;
	                                buttonTouched = true;
	                            }
	                            if (this.rectOnscreenButton[2].Contains(new Microsoft.Xna.Framework.Point(touchX[t], touchY[t])))
	                            {
	                                if (this.spriteSmallCroc.dx == 0f)
	                                {
	                                    this.spriteSmallCroc.dy = 1f;
	                                }
	                                this.hashButton3 = location[t].Id;
	                                buttonTouched = true;
	                            }
	                            if (this.rectOnscreenButton[3].Contains(new Microsoft.Xna.Framework.Point(touchX[t], touchY[t])))
	                            {
	                                if (this.spriteSmallCroc.dx == 0f)
	                                {
	                                    this.spriteSmallCroc.dy = -1f;
	                                }
	                                this.hashButton3 = location[t].Id;
	                                buttonTouched = true;
	                            }
	                        }
	                    }
	                    // Arrow keys and WASD follow the same axis rule. The else-if chain takes
	                    // one key per call, checking Left first, then Right, Up and Down.
	                    if (keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.A))
	                    {
	                        if (this.spriteSmallCroc.dy == 0f)
	                        {
	                            this.spriteSmallCroc.dx = -1f;
	                        }
	                    }
	                    else if (keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D))
	                    {
	                        if (this.spriteSmallCroc.dy == 0f)
	                        {
	                            this.spriteSmallCroc.dx = 1f;
	                        }
	                    }
	                    else if (keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.W))
	                    {
	                        if (this.spriteSmallCroc.dx == 0f)
	                        {
	                            this.spriteSmallCroc.dy = 1f;
	                        }
	                    }
	                    else if (keyboardState.IsKeyDown(Keys.Down) || keyboardState.IsKeyDown(Keys.S))
	                    {
	                        if (this.spriteSmallCroc.dx == 0f)
	                        {
	                            this.spriteSmallCroc.dy = -1f;
	                        }
	                    }
	                    // A tap, or a touch drag, that is not over any button moves the croc
	                    // straight to the tile under the pointer, but only if isTileAPath reports
	                    // a path there. With the mouse only the press call counts, not the hold.
	                    if (((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed)) || (location[0].State == TouchLocationState.Moved))
	                    {
	                        for (int n = 0; n < this.numberOfMenuItems; n++)
	                        {
	                            if (this.rectButton[n].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                            {
	                                buttonTouched = true;
	                            }
	                        }
	                        if (!buttonTouched)
	                        {
	                            // Screen Y is flipped into the upward world axis, and the row is
	                            // offset by one. With tileWidthWorld 64, canvas height 720,
	                            // worldOffsetY 0 and a touch at y 700, (720 - 700) / 64 truncates
	                            // to 0, giving row 1.
	                            int tileX = (int) ((touchX[0] + this.worldOffsetX) / this.tileWidthWorld);
	                            int tileY = 1 + ((int) (((this.mCanvasHeight - touchY[0]) + this.worldOffsetY) / this.tileWidthWorld));
	                            if (this.isTileAPath(tileX, tileY) != 0)
	                            {
	                                this.spriteSmallCroc.positionx = tileX;
	                                this.spriteSmallCroc.positiony = tileY;
	                            }
	                        }
	                    }
	                    // Dragging scrolls the world map by the pointer movement since the
	                    // previous call. X moves against the drag and Y with it, because the map's
	                    // Y axis points up. Both offsets are clamped to between 0 and world size
	                    // minus canvas size, with the floor applied last.
	                    if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                    {
	                        this.worldOffsetX += this.oldMouseX - touchX[0];
	                        this.worldOffsetY -= this.oldMouseY - touchY[0];
	                        if (this.worldOffsetX > ((this.tileWidthWorld * this.worldWidth) - this.mCanvasWidth))
	                        {
	                            this.worldOffsetX = (this.tileWidthWorld * this.worldWidth) - this.mCanvasWidth;
	                        }
	                        if (this.worldOffsetX < 0f)
	                        {
	                            this.worldOffsetX = 0f;
	                        }
	                        if (this.worldOffsetY > ((this.tileWidthWorld * this.worldHeight) - this.mCanvasHeight))
	                        {
	                            this.worldOffsetY = (this.tileWidthWorld * this.worldHeight) - this.mCanvasHeight;
	                        }
	                        if (this.worldOffsetY < 0f)
	                        {
	                            this.worldOffsetY = 0f;
	                        }
	                    }
	                    // While message box 4 is open, a stored button 1 or 2 closes it and clears
	                    // buttonPressed. This check runs on every call and does not wait for a
	                    // release.
	                    if (this.showMessageBox == 4)
	                    {
	                        switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                                this.showMessageBox = 0;
	                                this.buttonPressed = 0;
	                                break;

	                            case 1:
	                                this.showMessageBox = 0;
	                                this.buttonPressed = 0;
	                                break;
	                        }
	                    }
	                }
	                // The custom list (menustate 3) and the online list (menustate 6) share this
	                // scrolling code. Both ignore it while any message box is open.
	                if ((this.menustate == 3) || (this.menustate == 6))
	                {
	                    if (this.showMessageBox == 0)
	                    {
	                        // One standard wheel notch of 120 units moves the list by 24 px.
	                        this.dragOffsetY -= (mouseState.ScrollWheelValue - this.oldMouseState.ScrollWheelValue) * 0.2f;
	                        // A press starts a drag. dragLastY holds the last pointer Y and also
	                        // marks a drag in progress, with 0 meaning none.
	                        if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                        {
	                            this.dragStartY = touchY[0];
	                            this.dragSpeedY = 0f;
	                            this.dragLastY = touchY[0];
	                            this.dragTime = 0f;
	                        }
	                        else if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                        {
	                            // Moving the pointer up, to a smaller Y, raises dragOffsetY by the
	                            // same number of pixels.
	                            this.dragOffsetY += this.dragLastY - touchY[0];
	                            this.dragLastY = touchY[0];
	                        }
	                        else if (((this.menustate == 3) && (this.mouseButtonPressed == 0)) && ((location[0].State != TouchLocationState.Pressed) && (location[0].State != TouchLocationState.Moved)))
	                        {
	                            // On release, a gesture with dragTime still under 0.33 counts as a
	                            // tap and is hit-tested against the rows. A slower gesture passes
	                            // its last movement to dragSpeedY. With the mouse, this branch
	                            // runs on the call after the button goes up, when the phase is
	                            // back at 0.
	                            if ((this.dragLastY != 0f) && (this.dragTime < 0.33f))
	                            {
	                                // The loop runs one past numberLevels, and that extra row is
	                                // the add-level entry. In other rows the sub-rectangles are
	                                // tried in the order edit, play, publish, delete, rename, and
	                                // the first hit wins. Every rectangle is shifted by
	                                // dragOffsetY.
	                                for (int levelIndex = 0; levelIndex < (this.numberLevels + 1); levelIndex++)
	                                {
	                                    if (this.levelSelect[levelIndex].getRect(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                    {
	                                        if (levelIndex == this.numberLevels)
	                                        {
	                                            this.addNewLevel();
	                                        }
	                                        else if (this.levelSelect[levelIndex].getRectEdit(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                        {
	                                            // Levels are 1-based, so row 0 edits level 1.
	                                            // initEditor receives the same number.
	                                            this.mLevel = levelIndex + 1;
	                                            this.initEditor(levelIndex + 1);
	                                            this.gamestate = (int)gameStates.editor;
	                                            this.hideAds();
	                                        }
	                                        else if (this.levelSelect[levelIndex].getRectPlay(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                        {
	                                            // Starting a custom level resets the power-ups,
	                                            // stones and bonus, loads the level with the
	                                            // empty-string marker and gives 2 lives.
	                                            this.mLevel = levelIndex + 1;
	                                            this.imagePlayer.hasHelmet = false;
	                                            this.imagePlayer.hasSpecialShot = false;
	                                            this.imagePlayer.hasFireHelmet = false;
	                                            this.imagePlayer.flipX = false;
	                                            this.numberStones = 0;
	                                            this.bonus = 0;
	                                            this.loadLevel(this.mLevel, "");
	                                            this.loadPlayerSprite(1);
	                                            this.lives = 2;
	                                            this.gamestate = 1;
	                                            this.hideAds();
	                                        }
	                                        else if (this.levelSelect[levelIndex].getRectPublish(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                        {
	                                            this.publishAsyncTask(levelIndex);
	                                        }
	                                        else if (this.levelSelect[levelIndex].getRectDelete(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                        {
	                                            // Delete only opens message box 1 and stores the
	                                            // row. The menustate 3 release handler removes the
	                                            // level if button 0 (yes) is chosen.
	                                            this.showMessageBox = 1;
	                                            this.messageBoxNumberButtons = 2;
	                                            this.messageBoxSelectedItem = levelIndex;
	                                            this.messageBoxButton1Text = this.loader.GetString("YES");
	                                            this.messageBoxButton2Text = this.loader.GetString("NO");
	                                            this.messageBoxText = this.loader.GetString("Really delete this level");
	                                        }
	                                        else if (this.levelSelect[levelIndex].getRectTextEdit(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                        {
	                                            ((App) Windows.UI.Xaml.Application.Current).gamePage.showTextEdit(this.levelSelect[levelIndex].name, this.loader.GetString("Name of Level"));
	                                            // The rename text box is opened first.
	                                            // textBoxSelectedLevel then stores the 1-based level
	                                            // being renamed.
	                                            this.textBoxSelectedLevel = levelIndex + 1;
	                                        }
	                                    }
	                                }
	                            }
	                            else if (this.dragLastY != 0f)
	                            {
	                                this.dragSpeedY = this.dragLastY - touchY[0];
	                            }
	                            this.dragLastY = 0f;
	                        }
	                        else if (((this.menustate == 6) && (this.mouseButtonPressed == 0)) && ((location[0].State != TouchLocationState.Pressed) && (location[0].State != TouchLocationState.Moved)))
	                        {
	                            if ((this.dragLastY != 0f) && (this.dragTime < 0.33f))
	                            {
	                                for (int levelIndex = 0; levelIndex < this.levelSelectOnline.Length; levelIndex++)
	                                {
	                                    if (this.levelSelectOnline[levelIndex].getRect(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                    {
	                                        // The last online row loads the next page.
	                                        // onlineLevelIndex advances by the number of level
	                                        // rows, so 10 rows plus the extra entry advance it by
	                                        // 10. The list reloads in the same onlineLevelMode,
	                                        // with menustate 5 while it loads.
	                                        if (levelIndex == (this.levelSelectOnline.Length - 1))
	                                        {
	                                            this.menustate = 5;
	                                            this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                            this.onlineLevelIndex += this.levelSelectOnline.Length - 1;
	                                            this.loadMapFromAWSForTextField(this.onlineLevelIndex, this.onlineLevelMode);
	                                        }
	                                        else if (this.levelSelectOnline[levelIndex].getRectPlay(this.dragOffsetY).Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                                        {
	                                            // Playing an online level shows the loading screen
	                                            // and remembers the current menu in oldMenustate. It
	                                            // then requests the level by guid and version, with
	                                            // mLevel set to the row number.
	                                            this.showLoadingScreen = true;
	                                            this.textLoadingScreen = "";
	                                            this.mLevel = levelIndex + 1;
	                                            this.currentGUID = this.levelSelectOnline[levelIndex].guid;
	                                            this.trackAWSClient(1);
	                                            this.oldMenustate = this.menustate;
	                                            this.getLevelFromS3(this.currentGUID, this.levelSelectOnline[levelIndex].version);
	                                        }
	                                    }
	                                }
	                            }
	                            else if (this.dragLastY != 0f)
	                            {
	                                this.dragSpeedY = this.dragLastY - touchY[0];
	                            }
	                            this.dragLastY = 0f;
	                        }
	                    }
	                }
	                // Press handling for every menu screen: the hit button is stored in
	                // buttonPressed. On the main menu (menustate 0), rectButtoniOS and
	                // rectButtonAndroid launch an external page at once. LaunchUriAsync is not
	                // awaited, so only errors thrown while starting it reach the empty catch
	                // blocks.
	                if ((this.mouseButtonPressed == 1) || (location[0].State == TouchLocationState.Pressed))
	                {
	                    for (int n = 0; n < this.numberOfMenuItems; n++)
	                    {
	                        if (this.rectButton[n].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                        {
	                            this.buttonPressed = n + 1;
	                        }
	                    }
	                    if (this.gamestate == 0)
	                    {
	                        if ((this.menustate == 0) && this.rectButtoniOS.Contains(touchX[0], touchY[0]))
	                        {
	                            try
	                            {
	                                Windows.System.Launcher.LaunchUriAsync(new System.Uri("https://itunes.apple.com/us/app/crocs-world-run/id1351175883"));
	                            }
	                            catch (System.Exception)
	                            {
	                            }
	                        }
	                        if ((this.menustate == 0) && this.rectButtonAndroid.Contains(touchX[0], touchY[0]))
	                        {
	                            try
	                            {
	                                Windows.System.Launcher.LaunchUriAsync(new System.Uri("https://play.google.com/store/apps/details?id=com.miradexgmbh.crocsworldrun"));
	                            }
	                            catch (System.Exception)
	                            {
	                            }
	                        }
	                    }
	                }
	                // Sliding off the recorded button during a drag cancels it, as on the other
	                // screens.
	                if ((this.mouseButtonPressed == 2) || (location[0].State == TouchLocationState.Moved))
	                {
	                    if ((this.buttonPressed != 0) && !this.rectButton[this.buttonPressed - 1].Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        this.buttonPressed = 0;
	                    }
	                }
	                // Release dispatch for every menu, chosen by menustate. Each branch reads
	                // buttonPressed - 1 as the 0-based button index. buttonPressed is cleared at
	                // the end, whether or not a branch used it.
	                if (((this.mouseButtonPressed == 0) || (location[0].State == TouchLocationState.Released)) && (this.buttonPressed != 0))
	                {
	                    if ((this.buttonPressed != 0) && (this.menustate == 0))
	                    {
	                        // Main menu: 0 opens the world map centred on the croc, 1, 4 and 5
	                        // open web pages, 2 and 3 switch to menustates 1 and 2, and 6 and 7
	                        // open the pages picked by promoSpot1 and promoSpot2.
	                        switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                                this.rateGame();
	                                this.loadWorldMapData();
	                                // The croc's position is in world tiles, so it is multiplied
	                                // by tileWidthWorld to get the pixel point to centre on.
	                                this.setWorldMapCenter(this.spriteSmallCroc.positionx * this.tileWidthWorld, this.spriteSmallCroc.positiony * this.tileWidthWorld);
	                                this.menustate = 10;
	                                break;

	                            case 1:
	                                Windows.System.Launcher.LaunchUriAsync(new System.Uri("https://www.games.example/apps/windowsphone.php?ref=065"));
	                                break;

	                            case 2:
	                                this.menustate = 1;
	                                break;

	                            case 3:
	                                this.menustate = 2;
	                                break;

	                            case 4:
	                                Windows.System.Launcher.LaunchUriAsync(new System.Uri("https://www.facebook.com/miradex"));
	                                break;

	                            case 5:
	                                Windows.System.Launcher.LaunchUriAsync(new System.Uri("https://twitter.com/Miradex"));
	                                break;

	                            case 6:
	                            {
	                                // Each spot starts with a default page and switches to another
	                                // one when promoSpot is 1, 2 or 3. Any other value keeps the
	                                // default.
	                                System.Uri uri = new System.Uri("https://www.microsoft.com/store/apps/9ncgnhjcq7pg");
	                                if (this.promoSpot1 == 1)
	                                {
	                                    uri = new System.Uri("http://apps.microsoft.com/windows/app/crocs-world/97a0dc56-a1af-495f-9370-49cde30cb6a4");
	                                }
	                                if (this.promoSpot1 == 2)
	                                {
	                                    uri = new System.Uri("http://apps.microsoft.com/windows/app/crocs-world-2/4800ddd5-e08b-46d0-8934-8debe2d28876");
	                                }
	                                if (this.promoSpot1 == 3)
	                                {
	                                    uri = new System.Uri("http://apps.microsoft.com/windows/app/54a5e156-d605-497f-9076-9de19bc8878b");
	                                }
	                                try
	                                {
	                                    Windows.System.Launcher.LaunchUriAsync(uri);
	                                }
	                                catch (System.Exception)
	                                {
	                                }
	                                break;
	                            }
	                            case 7:
	                            {
	                                System.Uri uri = new System.Uri("https://www.microsoft.com/store/apps/9ncgnhjcq7pg");
	                                if (this.promoSpot2 == 1)
	                                {
	                                    uri = new System.Uri("http://apps.microsoft.com/windows/app/crocs-world/97a0dc56-a1af-495f-9370-49cde30cb6a4");
	                                }
	                                if (this.promoSpot2 == 2)
	                                {
	                                    uri = new System.Uri("http://apps.microsoft.com/windows/app/crocs-world-2/4800ddd5-e08b-46d0-8934-8debe2d28876");
	                                }
	                                if (this.promoSpot2 == 3)
	                                {
	                                    uri = new System.Uri("http://apps.microsoft.com/windows/app/54a5e156-d605-497f-9076-9de19bc8878b");
	                                }
	                                try
	                                {
	                                    Windows.System.Launcher.LaunchUriAsync(uri);
	                                }
	                                catch (System.Exception)
	                                {
	                                }
	                                break;
	                            }
	                        }
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 10) && (this.showMessageBox == 4))
	                    {
	                        // On the world map an open message box takes the release: any button
	                        // closes it instead of acting.
	                        this.showMessageBox = 0;
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 10))
	                    {
	                        // World-map buttons: 0 opens the custom level list, 1 plays the
	                        // selected level, 2 goes to the main menu, and 3 opens settings as
	                        // menustate 20.
	                        switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                                this.rateGame();
	                                this.menustate = 3;
	                                this.loadLevelSelectScreen();
	                                // The list opens with dragOffsetY at -0.3 of the canvas
	                                // height, the same start used when the online lists open.
	                                this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                break;

	                            case 1:
	                                this.mLevel = this.selectedLevel;
	                                // A level opens only when the collected special stars reach
	                                // its lock count, read from lockNumberOfStars at the 1-based
	                                // mLevel. Lock 20 with a total of 15 shows message box 4
	                                // instead. The break inside the if leaves the switch, so the
	                                // message box lines run only for a locked level.
	                                if (this.totalNumberOfSpecialStars >= this.lockNumberOfStars[this.mLevel])
	                                {
	                                    this.loadPlayerSprite(1);
	                                    this.imagePlayer.hasHelmet = false;
	                                    this.imagePlayer.hasSpecialShot = false;
	                                    this.imagePlayer.hasFireHelmet = false;
	                                    this.imagePlayer.flipX = false;
	                                    this.numberStones = 0;
	                                    this.bonus = 0;
	                                    this.numberOfSpecialStars = 0;
	                                    this.lives = 2;
	                                    this.levelCrocPosition = this.mLevel;
	                                    this.loadLevel(this.mLevel, "1");
	                                    this.trackAWSClient(1);
	                                    this.hideAds();
	                                    this.gamestate = 1;
	                                    break;
	                                }
	                                this.showMessageBox = 4;
	                                this.messageBoxNumberButtons = 1;
	                                this.messageBoxButton1Text = "OK";
	                                // The required star count is formatted into the localized text
	                                // first. Regex.Unescape then turns escape sequences in that
	                                // text, such as \n, into real characters.
	                                this.messageBoxText = Regex.Unescape(string.Format(loader.GetString("youneedtocollectatleast"), this.lockNumberOfStars[this.mLevel]));
	                                break;

	                            case 2:
	                                this.menustate = 0;
	                                break;

	                            case 3:
	                                this.menustate = 20;
	                                break;
	                        }
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 1))
	                    {
	                        if ((this.buttonPressed - 1) == 0)
	                        {
	                            this.menustate = 0;
	                        }
	                    }
	                    else if (((this.buttonPressed != 0) && ((this.menustate == 2) || (this.menustate == 20))) && ((this.buttonPressed - 1) == 0))
	                    {
	                        // Settings are shared by menustate 2, opened from the main menu, and
	                        // menustate 20, opened from the world map. Button 0 toggles sound, 1
	                        // music, 2 goes back to whichever screen opened it, 3 toggles the
	                        // on-screen buttons and 4 switches to the next language and font.
	                        // Every change is saved.
	                        this.mSound = !this.mSound;
	                        this.saveSettingsData();
	                    }
	                    else if (((this.buttonPressed != 0) && ((this.menustate == 2) || (this.menustate == 20))) && ((this.buttonPressed - 1) == 1))
	                    {
	                        this.mMusic = !this.mMusic;
	                        this.stopMusic();
	                        this.playMusic(2);
	                        this.saveSettingsData();
	                    }
	                    else if (((this.buttonPressed != 0) && ((this.menustate == 2) || (this.menustate == 20))) && ((this.buttonPressed - 1) == 2))
	                    {
	                        if (this.menustate == 2)
	                        {
	                            this.menustate = 0;
	                        }
	                        else
	                        {
	                            this.menustate = 10;
	                        }
	                    }
	                    else if (((this.buttonPressed != 0) && ((this.menustate == 2) || (this.menustate == 20))) && ((this.buttonPressed - 1) == 3))
	                    {
	                        this.onScreenButtons = !this.onScreenButtons;
	                        this.saveSettingsData();
	                    }
	                    else if (((this.buttonPressed != 0) && ((this.menustate == 2) || (this.menustate == 20))) && ((this.buttonPressed - 1) == 4))
	                    {
	                        Crocs_World_Run.LanguageList.setNextLanguage();
	                        this.setFont();
	                        this.saveSettingsData();
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 3))
	                    {
	                        // In the custom list, a release with no box shown means back.
	                        // Otherwise it answers box 1 (delete, 0 = yes) or box 2 (play the
	                        // level in messageBoxSelectedItem, 0 = yes).
	                        if (this.showMessageBox == 0)
	                        {
	                            if ((this.buttonPressed - 1) == 0)
	                            {
	                                this.menustate = 0;
	                            }
	                        }
	                        else if (this.showMessageBox == 1)
	                        {
	                            switch ((this.buttonPressed - 1))
	                            {
	                                case 0:
	                                    // messageBoxSelectedItem is the 0-based row, so one is
	                                    // added for the 1-based level number.
	                                    this.removeLevel(this.messageBoxSelectedItem + 1);
	                                    this.showMessageBox = 0;
	                                    break;

	                                case 1:
	                                    this.showMessageBox = 0;
	                                    break;
	                            }
	                        }
	                        else if (this.showMessageBox == 2)
	                        {
	                            switch ((this.buttonPressed - 1))
	                            {
	                                case 0:
	                                    this.mLevel = this.messageBoxSelectedItem + 1;
	                                    this.imagePlayer.hasHelmet = false;
	                                    this.imagePlayer.hasSpecialShot = false;
	                                    this.imagePlayer.hasFireHelmet = false;
	                                    this.imagePlayer.flipX = false;
	                                    this.numberStones = 0;
	                                    this.bonus = 0;
	                                    this.loadLevel(this.mLevel, "");
	                                    this.loadPlayerSprite(1);
	                                    this.lives = 2;
	                                    this.gamestate = 1;
	                                    this.hideAds();
	                                    this.showMessageBox = 0;
	                                    break;

	                                case 1:
	                                    this.showMessageBox = 0;
	                                    break;
	                            }
	                        }
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 4))
	                    {
	                        if ((this.buttonPressed - 1) == 0)
	                        {
	                            this.menustate = 3;
	                        }
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 5))
	                    {
	                        // Menustates 4, 5 and 6 each have only a back button at index 0. From
	                        // 5 and 6 it returns to the online hub (menustate 7), which reloads
	                        // its buttons behind the loading screen.
	                        if ((this.buttonPressed - 1) == 0)
	                        {
	                            this.menustate = 7;
	                            this.showLoadingScreen = true;
	                            this.textLoadingScreen = "";
	                            this.loadLevelSelectButtonsAWS();
	                        }
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 6))
	                    {
	                        if ((this.buttonPressed - 1) == 0)
	                        {
	                            this.menustate = 7;
	                            this.showLoadingScreen = true;
	                            this.textLoadingScreen = "";
	                            this.loadLevelSelectButtonsAWS();
	                        }
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 7))
	                    {
	                        // An open box 3 is closed by any button. Otherwise buttons 0, 1, 3, 4
	                        // and 5 open online list pages from index 0 with modes 6, 1, 2, 5 and
	                        // 3. Button 2 returns to the main menu, 6 opens search with empty
	                        // search strings, and 7 plays the first online entry at once.
	                        if (this.showMessageBox == 3)
	                        {
	                            this.showMessageBox = 0;
	                        }
	                        else switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                                this.menustate = 5;
	                                this.onlineLevelIndex = 0;
	                                this.loadMapFromAWSForTextField(0, 6);
	                                this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                break;

	                            case 1:
	                                this.menustate = 5;
	                                this.onlineLevelIndex = 0;
	                                this.loadMapFromAWSForTextField(0, 1);
	                                this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                break;

	                            case 2:
	                                this.menustate = 0;
	                                break;

	                            case 3:
	                                this.menustate = 5;
	                                this.onlineLevelIndex = 0;
	                                this.loadMapFromAWSForTextField(0, 2);
	                                this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                break;

	                            case 4:
	                                this.menustate = 5;
	                                this.onlineLevelIndex = 0;
	                                this.loadMapFromAWSForTextField(0, 5);
	                                this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                break;

	                            case 5:
	                                this.menustate = 5;
	                                this.onlineLevelIndex = 0;
	                                this.loadMapFromAWSForTextField(0, 3);
	                                this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                break;

	                            case 6:
	                                this.searchStringLevelname = "";
	                                this.onlineLevelIndex = 0;
	                                this.searchStringMapID = "";
	                                this.menustate = 8;
	                                break;

	                            case 7:
	                                this.showLoadingScreen = true;
	                                this.textLoadingScreen = "";
	                                this.mLevel = 1;
	                                this.currentGUID = this.levelSelectOnline[0].guid;
	                                this.trackAWSClient(1);
	                                this.oldMenustate = this.menustate;
	                                this.getLevelFromS3(this.currentGUID, this.levelSelectOnline[0].version);
	                                break;
	                        }
	                    }
	                    else if ((this.buttonPressed != 0) && (this.menustate == 8))
	                    {
	                        // Buttons 0 and 4 edit the level name and 1 and 5 the map ID, each
	                        // through the hosting page's text box with a flag that marks which
	                        // field is open. Button 2 returns to the online hub, and 3 lists
	                        // results with mode 4.
	                        switch ((this.buttonPressed - 1))
	                        {
	                            case 0:
	                            case 4:
	                                this.searchBoxNameInputOpen = true;
	                                ((App) Windows.UI.Xaml.Application.Current).gamePage.showTextEdit(this.searchStringLevelname, this.loader.GetString("Name of Level"));
	                                break;

	                            case 1:
	                            case 5:
	                                this.searchBoxMapIDOpen = true;
	                                ((App) Windows.UI.Xaml.Application.Current).gamePage.showTextEdit(this.searchStringMapID, this.loader.GetString("Map ID"));
	                                break;

	                            case 2:
	                                this.menustate = 7;
	                                this.showLoadingScreen = true;
	                                this.textLoadingScreen = "";
	                                this.loadLevelSelectButtonsAWS();
	                                break;

	                            case 3:
	                                this.menustate = 5;
	                                this.loadMapFromAWSForTextField(0, 4);
	                                this.dragOffsetY = this.mCanvasHeight * -0.3f;
	                                break;
	                        }
	                    }
	                    // Cleared after every release dispatch, so a stale index cannot fire on a
	                    // later call.
	                    this.buttonPressed = 0;
	                }
	            }
	            else if (this.gamestate == 1)
	            {
	                // During play, any mouse or touch press or hold is checked. The settings
	                // button opens pause (gamestate 5), or during editor test play returns to the
	                // editor through initEditor(0). Marking that gesture as menu input keeps the
	                // same touch from painting.
	                if ((((this.mouseButtonPressed == 1) || (this.mouseButtonPressed == 2)) || (location[0].State == TouchLocationState.Pressed)) || (location[0].State == TouchLocationState.Moved))
	                {
	                    if (this.rectButtonSettings.Contains(new Microsoft.Xna.Framework.Point(touchX[0], touchY[0])))
	                    {
	                        if (this.editorMode)
	                        {
	                            this.editorComeFromMenu = true;
	                            this.initEditor(0);
	                            this.gamestate = (int)gameStates.editor;
	                        }
	                        else
	                        {
	                            this.showAds();
	                            this.gamestate = 5;
	                        }
	                    }
	                    else if (this.imagePlayer.status == 0)
	                    {
	                        // The first press while the player's status is 0 only sets it to 1. No
	                        // jump happens on that press.
	                        this.imagePlayer.status = 1;
	                    }
	                    else if ((((this.imagePlayer.status == 1) || (this.imagePlayer.status == 2)) || (this.imagePlayer.status == 3)) || (this.imagePlayer.status == 4))
	                    {
	                        // A jump needs the jump lock off or a wall jump possible. In player
	                        // mode 0 it also needs a fresh press, so holding does not repeat the
	                        // jump. In any other mode, jump runs on every call while the pointer
	                        // is down.
	                        if ((!this.imagePlayer.lockJump || this.wallJumpPossible) && ((this.mouseButtonPressed != 2) && (location[0].State != TouchLocationState.Moved) || (this.imagePlayer.mode != 0)))
	                        {
	                            this.jump();
	                        }
	                        if (location[0].State == TouchLocationState.Pressed)
	                        {
	                            // hashButton3 records which touch holds the jump, or 1 for the
	                            // mouse. It is cleared on release below.
	                            this.hashButton3 = location[0].Id;
	                        }
	                        else
	                        {
	                            this.hashButton3 = 1;
	                        }
	                    }
	                }
	                // The mouse release phase or a released first touch ends the hold.
	                if ((this.mouseButtonPressed == 3) || (location[0].State == TouchLocationState.Released))
	                {
	                    this.hashButton3 = 0;
	                }
	            }
	            // These are stored for the next call, where right-button panning, wheel scrolling
	            // and map drags measure against them. They must be written after every check
	            // above, or the deltas would always be zero.
	            this.oldKeyboardState = Keyboard.GetState();
	            this.oldMouseState = mouseState;
	            this.oldMouseX = touchX[0];
	            this.oldMouseY = touchY[0];
	        }

}

}
