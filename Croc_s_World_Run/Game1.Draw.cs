/*
 * Draws one frame. A single sprite batch draws one of three views, chosen by gamestate and
 * menustate: the running level, the map editor view or a menu screen. Any message box is drawn on
 * top of that view, and a second batch draws the fading splash while gamestate is 100. As it
 * draws, each screen writes its button positions and sprites into the shared rectButton and
 * mSpriteMenuButtons arrays, and on one screen also mSpriteMenuIcons and rectIcon, then passes a
 * count to drawMenu, so after each frame those arrays hold the layout of the screen drawn last.
 * Draw also changes state: some screens set showLoadingScreen, textLoadingScreen,
 * rectStarContainer or rectMap, and the splash advances logoTimer and moves gamestate to 0 after
 * 3000 ms. drawStarContainer turns a rating in hundreds into a row of five full, half or empty
 * stars.
 */
#region Using Statements
using System;
using System.Net.Http;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch; 
using Microsoft.Xna.Framework.Audio;
using System.Text.RegularExpressions;

#endregion


namespace Croc_s_World_Run
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        //Called when the game should draw itself.
        protected override void Draw(GameTime gameTime)
        {
            //Start drawing...
            spriteBatch.Begin();

            // Only gamestate 0 and 100 fall through to the menu branch. Any other value draws the
            // level, and values of 50 or more add the editor grid and the editor GUI. For example,
            // gamestate 1 draws the level with the HUD and no board, gamestate 2 to 5 add an
            // overlay board after the HUD, and 50 draws the grid and the editor GUI instead of the
            // HUD.
            if(gamestate != 0 && gamestate != 100)
            {
                // Begin is called without arguments, so sprites are painted in the order they are
                // submitted. The background must come first because every later layer in this
                // branch is painted over it.
                drawBackground(); //... draw the background (stars aso)...
                if (gamestate >= 50) //...draw editor grid for mapeditor
                {
                    drawEditorGrid();
                }
                drawGameField(1); //...for parallex-scrolling the background is drwan in 3 steps (here the step 1 ...
                drawObjects(1); //...draw objects wich should be above the player...
                drawShots(1);
                
                // imagePlayer.mode chooses the player's depth. Mode 1 draws the player here, so
                // layer 2 and object groups 2 and 3 cover it. Mode 0 draws it at the later call,
                // above those layers. Any other mode leaves the player undrawn this frame.
                if (imagePlayer.mode == 1) { drawPlayer(gameTime); } //...draw the player below the objects 

                // Particles sit between the two field layers, so the second ground layer and the
                // objects after it paint over them.
                drawParticles(); // ... draw particle effects, like dust

                // The second field layer comes after the player, particles and first-layer shots,
                // so it covers them where they overlap.
                drawGameField(2); // parallax second layer
                drawObjects(2); //draw objects with modus 2 (preferd under the ground) 
                drawObjects(3); //draw objects with modus 3 ( i.e. items should be here)   
                drawShots(2); 
                

                // This is the only other player call, so modes 0 and 1 can never both draw the
                // player in one frame.
                if (imagePlayer.mode == 0) {drawPlayer(gameTime);} //draw player above the ground
                
                // Animated items and cloud particles are the last world layers. They lie over the
                // player and over every ground layer, but under the GUI drawn next.
                drawAnimatedItems(); //draw some animated items 

                drawParticleClouds(); //draw parcticle effects for clouds

                ////////// draw the GUI...
                if (gamestate >= 50) //...in case of map editor...
                {
                    // The editor GUI and the HUD never both appear in a frame, because the same
                    // gamestate >= 50 test that added the editor grid picks between them.
                    drawEditorGUI(); //...draw the editor GUI ...
                }
                else //...else we are playing and it is time to draw the HUD
                {
                    // The overlay boards for states 2 to 5 are drawn after the HUD, so they cover
                    // it.
                    drawHUD();
                }


                /////////// check also for messagboxes



                if (gamestate == 2) //...on gameover
                {
                    // The board is centred on the canvas: X is half the canvas width minus half
                    // the scaled board width. For example, a 1280-wide canvas and a 600-wide board
                    // at scale 1 give X = 640 - 300 = 340.
                    spriteBatch.Draw(mSpriteGUIDisplayboard, new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard.Height * scaleFactor * 0.5f), (int)(mSpriteGUIDisplayboard.Width * scaleFactor), (int)(mSpriteGUIDisplayboard.Height * scaleFactor)), Color.White); // draw ingame menu box

                    // The heading is centred horizontally and placed 0.18 scaled board heights
                    // above the canvas centre, in the board's upper half.
                    drawText(loaderGetString("gameover"), (int)(mCanvasWidth * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard.Height * scaleFactor * 0.18f), textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIDisplayboard.Width * scaleFactor * 0.9f));
                    // The single button is centred, and its bottom edge sits at canvas centre plus
                    // 0.4 board heights, which is 10% of the board height above the board's
                    // bottom. For example, a 400-high board centred at y 360 ends at 560, so the
                    // button ends at 520.
                    rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonLevellist.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                    // Each rectButton slot pairs with the mSpriteMenuButtons slot of the same
                    // index, so a rectangle and its sprite must be set under the same index.
                    mSpriteMenuButtons[0] = mSpriteGUIButtonLevellist;
                    // One slot is set up above for this board.
                    drawMenu(1, false);
                }
                else if (gamestate == 3) //...on lost life
                {
                    spriteBatch.Draw(mSpriteGUIDisplayboard, new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard.Height * scaleFactor * 0.5f), (int)(mSpriteGUIDisplayboard.Width * scaleFactor), (int)(mSpriteGUIDisplayboard.Height * scaleFactor)), Color.White); // draw ingame menu box

                    // The heading uses the same position as the game-over board and differs only
                    // in its resource string.
                    drawText(loaderGetString("lost1life"), (int)(mCanvasWidth * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard.Height * scaleFactor * 0.18f), textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIDisplayboard.Width * scaleFactor * 0.9f));
                    // Without an ad the two buttons sit on either side of the centre line. The
                    // left one ends 0.1 board widths left of centre and the right one starts 0.1
                    // board widths right of it. Both are sized from the level-list sprite, so the
                    // replay button in slot 1 gets the same size.
                    rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard.Width * scaleFactor * 0.1f - mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonLevellist;
                    rectButton[1] = new Rectangle((int)(mCanvasWidth * 0.5f + mSpriteGUIDisplayboard.Width * scaleFactor * 0.1f), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                    mSpriteMenuButtons[1] = mSpriteGUIButtonReplay;

                    //////////////////// check for AD, if true draw the video button
                    if (((App)(Windows.UI.Xaml.Application.Current)).gamePage.vungleHasAd(1))
                    {
                        // With an ad the layout changes to three equal buttons centred at -0.3, 0
                        // and +0.3 board widths from the canvas centre. For example, with a
                        // 600-wide board at scale 1 the centres are 180 pixels apart. These
                        // assignments replace the two-button rectangles set just above.
                        rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard.Width * scaleFactor * 0.3f - mSpriteGUIButtonLevellist.Width * 0.5f *scaleFactor), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                        mSpriteMenuButtons[0] = mSpriteGUIButtonLevellist;
                        rectButton[1] = new Rectangle((int)(mCanvasWidth * 0.5f + mSpriteGUIDisplayboard.Width * scaleFactor * 0.0f - mSpriteGUIButtonLevellist.Width * 0.5f * scaleFactor), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                        mSpriteMenuButtons[1] = mSpriteGUIButtonReplay;
                        rectButton[2] = new Rectangle((int)(mCanvasWidth * 0.5f + mSpriteGUIDisplayboard.Width * scaleFactor * 0.3f - mSpriteGUIButtonLevellist.Width * 0.5f * scaleFactor), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                        mSpriteMenuButtons[2] = mSpriteGUIButtonVideo;
                        // Slot 3 holds a label sprite, not a button. It starts 75% of the way
                        // across the video button, and its bottom edge sits 30% down that button,
                        // so the label hangs over the button's upper right corner.
                        rectButton[3] = new Rectangle((int)(rectButton[2].X + rectButton[2].Width * 0.75f), (int)(rectButton[2].Y + rectButton[2].Height * 0.3f - mSpriteGUIVideoText.Height * scaleFactor *1.0f), (int)(mSpriteGUIVideoText.Width * scaleFactor), (int)(mSpriteGUIVideoText.Height * scaleFactor));
                        mSpriteMenuButtons[3] = mSpriteGUIVideoText;


                        // Four slots are set up at this point. The text comes after drawMenu so it
                        // is painted over the label sprite. Regex.Unescape turns escape sequences
                        // in the resource string, such as \n, into real characters.
                        drawMenu(4, false);
                        // The text is centred on the label's horizontal middle and a third of the
                        // way down it.
                        drawText(Regex.Unescape(loaderGetString("watchandskip")), (int)(rectButton[3].X + rectButton[3].Width * 0.5f), (int)(rectButton[3].Y + rectButton[3].Height *0.33f), Color.White, Font1, 1.0f * scaleFactor, (int)(rectButton[3].Width * 0.9f));
                    }
                    else
                    {
                        // Without an ad, only the two slots set before the ad check are used.
                        drawMenu(2, false);
                    }
                    
                }
                else if (gamestate == 4) //...on levelcompleted
                {
                    // The level-cleared board uses mSpriteGUIDisplayboard2. Every item below is
                    // placed as a fraction of this rect, not of the canvas.
                    Rectangle rect = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard2.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard2.Height * scaleFactor * 0.5f), (int)(mSpriteGUIDisplayboard2.Width * scaleFactor), (int)(mSpriteGUIDisplayboard2.Height * scaleFactor));
                    spriteBatch.Draw(mSpriteGUIDisplayboard2, rect, Color.White); // draw ingame menu box
                    // rectStarContainer is a field, so this position stays available outside Draw.
                    // Only an online level (levelObjID neither "1" nor "") can be rated: for the
                    // others the strip is empty, neither drawn nor hit.
                    rectStarContainer = levelObjID == "1" || levelObjID == "" ? Rectangle.Empty : new Rectangle((int)(rect.X + rect.Width * 0.5f - mSpriteStarContainer.Width * 0.5f *scaleFactor), (int)(rect.Y + rect.Height *0.1f), (int)(mSpriteStarContainer.Width * scaleFactor), (int)(mSpriteStarContainer.Height * scaleFactor));

                    // The title is built from two resource strings joined by a space and is
                    // centred 15% down the board.
                    drawText(loaderGetString("levelcleared") + " " + loaderGetString("levelcleared2"), rect.Center.X, (int)(rect.Y + rect.Height * 0.15f), Color.White, Font2, 1.0f * scaleFactor, (int)(rect.Width * 0.9f));
                    // The strip is drawn over the title so that all of it shows.
                    if (!rectStarContainer.IsEmpty) drawStarContainer(rectStarContainer, ratingValue * 100);
                    
                    // The three special-star slots are centred at 25%, 50% and 75% of the board
                    // width, with their tops 30% down. Their height is also taken from the blank
                    // star's width, so each slot is square.
                    Rectangle rectSpecialStar1 = new Rectangle((int)(rect.X + rect.Width * 0.25f - mSpriteGUIStarBlank.Width* scaleFactor *0.5f), (int)(rect.Y + rect.Height * 0.3f), (int)(mSpriteGUIStarBlank.Width * scaleFactor), (int)(mSpriteGUIStarBlank.Width * scaleFactor));
                    Rectangle rectSpecialStar2 = new Rectangle((int)(rect.X + rect.Width * 0.5f - mSpriteGUIStarBlank.Width * scaleFactor * 0.5f), (int)(rect.Y + rect.Height * 0.3f), (int)(mSpriteGUIStarBlank.Width * scaleFactor), (int)(mSpriteGUIStarBlank.Width * scaleFactor));
                    Rectangle rectSpecialStar3 = new Rectangle((int)(rect.X + rect.Width * 0.75f - mSpriteGUIStarBlank.Width * scaleFactor * 0.5f), (int)(rect.Y + rect.Height * 0.3f), (int)(mSpriteGUIStarBlank.Width * scaleFactor), (int)(mSpriteGUIStarBlank.Width * scaleFactor));
                   
                    
                    // All three blank stars are drawn first, and earned stars are painted over the
                    // same rectangles. For example, numberOfSpecialStars = 2 fills the first two
                    // and leaves the third blank. Any value of 3 or more fills all three, and 0 or
                    // less fills none.
                    spriteBatch.Draw(mSpriteGUIStarBlank, rectSpecialStar1, Color.White);
                    spriteBatch.Draw(mSpriteGUIStarBlank, rectSpecialStar2, Color.White);
                    spriteBatch.Draw(mSpriteGUIStarBlank, rectSpecialStar3, Color.White);
                    // The three tests are separate ifs, not else-ifs, so every threshold the count
                    // passes adds one more filled star.
                    if (numberOfSpecialStars > 0)
                    {
                        spriteBatch.Draw(mSpriteGUIStar, rectSpecialStar1, Color.White);
                    }
                    if (numberOfSpecialStars > 1)
                    {
                        spriteBatch.Draw(mSpriteGUIStar, rectSpecialStar2, Color.White);
                    }
                    if (numberOfSpecialStars > 2)
                    {
                        spriteBatch.Draw(mSpriteGUIStar, rectSpecialStar3, Color.White);
                    }

                    // The level-list button is centred on the board, with its top 73% of the way
                    // down.
                    rectButton[0] = new Rectangle((int)(rect.X + rect.Width * 0.5f - mSpriteGUIButtonLevellist.Width * scaleFactor *0.5f), (int)(rect.Y + rect.Height * 0.73f), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonLevellist;

                    // The video offer needs three things: an ad available, fewer than three
                    // special stars, and levelFinishedWithVideo still false. For example, a player
                    // with all three stars always gets only the level-list button and drawMenu(1).
                    if (((App)(Windows.UI.Xaml.Application.Current)).gamePage.vungleHasAd(1) && numberOfSpecialStars < 3 && !levelFinishedWithVideo)
                    {
                        // The video button shares slot 0's Y. Its horizontal centre is 0.3
                        // display-board widths right of the canvas centre.
                        rectButton[1] = new Rectangle((int)(mCanvasWidth * 0.5f + mSpriteGUIDisplayboard.Width * scaleFactor * 0.3f - mSpriteGUIButtonLevellist.Width *0.5f* scaleFactor), rectButton[0].Y, (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                        mSpriteMenuButtons[1] = mSpriteGUIButtonVideo;
                        // The label sprite is placed against this video button in the same way as
                        // on the lost-life board: it starts 75% across and ends 30% down.
                        rectButton[2] = new Rectangle((int)(rectButton[1].X + rectButton[1].Width * 0.75f), (int)(rectButton[1].Y + rectButton[1].Height * 0.3f - mSpriteGUIVideoText.Height * scaleFactor * 1.0f), (int)(mSpriteGUIVideoText.Width * scaleFactor), (int)(mSpriteGUIVideoText.Height * scaleFactor));
                        mSpriteMenuButtons[2] = mSpriteGUIVideoText;

                        // Three slots are set up in this case, and the caption is drawn afterwards
                        // so it lies on the label sprite.
                        drawMenu(3, false);
                        drawText(Regex.Unescape(loaderGetString("watchandaddspecialitem")), (int)(rectButton[2].X + rectButton[2].Width * 0.5f), (int)(rectButton[2].Y + rectButton[2].Height * 0.33f), Color.White, Font1, 1.0f * scaleFactor, (int)(rectButton[2].Width * 0.9f));
                    }
                    else
                    {
                        // Only slot 0 is set when no video offer is shown.
                        drawMenu(1, false);
                    }
                    
                    
                }
                else if (gamestate == 5) //...ingame menu, draw a simple menu
                {
                    // With the default blend state used by Begin(), black at alpha 120 keeps about
                    // 53% (135/255) of what lies below, dimming the level behind the menu.
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120)); // draw transparent overlay
                    spriteBatch.Draw(mSpriteGUIDisplayboard2, new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard2.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard2.Height * scaleFactor * 0.5f), (int)(mSpriteGUIDisplayboard2.Width * scaleFactor), (int)(mSpriteGUIDisplayboard2.Height * scaleFactor)), Color.White); // draw ingame menu box
                    // The heading joins the "level" string and mLevel, and is placed 0.38 board
                    // heights above the canvas centre, near the top of the board.
                    drawText(loaderGetString("level") + mLevel, (int)(mCanvasWidth * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard2.Height * scaleFactor * 0.38f), textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIDisplayboard.Width * scaleFactor * 0.9f));
                    
                    //draw buttons for sound / music
                    rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIButtonOn.Height * scaleFactor * 2.0f), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    // Each toggle starts with the "on" sprite and text, and the check below
                    // switches both to "off" when the flag is false. This way the sprite and the
                    // label cannot disagree.
                    mSpriteMenuButtons[0] = mSpriteGUIButtonOn;
                    var soundtext = loaderGetString("soundon");
                    if (mSound == false)
                    {
                        mSpriteMenuButtons[0] = mSpriteGUIButtonOff;
                        soundtext = loaderGetString("soundoff");
                    }
                    // The sound button's top is 2 button heights above the canvas centre and the
                    // music button's top is 0.4 heights above it. This leaves a gap of 0.6 button
                    // heights between them.
                    rectButton[1] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f - mSpriteGUIButtonOn.Height * scaleFactor * 0.4f), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[1] = mSpriteGUIButtonOn;
                    var musictext = loaderGetString("musicon");
                    if (mMusic == false)
                    {
                        mSpriteMenuButtons[1] = mSpriteGUIButtonOff;
                        musictext = loaderGetString("musicoff");
                    }

                    rectButton[5] = new Rectangle((int)(-mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f + mSpriteGUIButtonOn.Height * scaleFactor * 0.1f), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[5] = mSpriteGUIButtonOn;
                    var touchtext = loaderGetString("touchon");
                    if (onScreenButtons == false)
                    {
                        mSpriteMenuButtons[5] = mSpriteGUIButtonOff;
                        touchtext = loaderGetString("touchoff");
                    }

                    // The bottom row holds three equal buttons. Slot 2's left edge is 0.4 board
                    // widths left of centre, slot 3 is centred, and slot 4's right edge is 0.4
                    // board widths right of centre. All three end 10% of the board height above
                    // its bottom.
                    rectButton[2] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard2.Width * scaleFactor * 0.4f), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard2.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                    mSpriteMenuButtons[2] = mSpriteGUIButtonLevellist;
                    rectButton[3] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonLevellist.Width * scaleFactor * 0.5f), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard2.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                    mSpriteMenuButtons[3] = mSpriteGUIButtonReplay;
                    rectButton[4] = new Rectangle((int)(mCanvasWidth * 0.5f + mSpriteGUIDisplayboard2.Width * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mCanvasHeight * 0.5f + mSpriteGUIDisplayboard2.Height * scaleFactor * 0.4f - mSpriteGUIButtonLevellist.Height * scaleFactor), (int)(mSpriteGUIButtonLevellist.Width * scaleFactor), (int)(mSpriteGUIButtonLevellist.Height * scaleFactor));
                    mSpriteMenuButtons[4] = mSpriteGUIButtonPlay;
                    
                    // drawMenu gets a count of 5 here. The toggle labels are drawn afterwards so
                    // they appear on top of the button sprites.
                    drawMenu(5, false);

                    // Each label is centred on the canvas and on its button's vertical centre, so
                    // it moves with its button.
                    drawText(soundtext, (int)(mCanvasWidth * 0.5f), rectButton[0].Center.Y, textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                    drawText(musictext, (int)(mCanvasWidth * 0.5f), rectButton[1].Center.Y, textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                   
                }
            }
            else //...else the menu
            {
                ////////////// draw worldmap and ocean wave
                drawWorldMap(1);

                // baseY is the bottom line for the lower row of menu buttons, 100 unscaled pixels
                // above the canvas bottom. Button tops are placed at baseY minus their scaled
                // height.
                var baseY = mCanvasHeight - 100;



                // menustate 0 and 10 and the chain starting at 6 each begin a fresh if. Because
                // every test names different values, at most one screen branch runs in a frame.
                if (menustate == 0) //...main menu
                {
                    DrawWorldClouds();
                    // The dark overlay is drawn after the clouds but before the title, so the map
                    // and clouds are dimmed and the title is not.
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));

                    // The title's top sits a quarter of its own scaled height below the canvas
                    // top.
                    spriteBatch.Draw(mSpriteTitle, new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteTitle.Width * scaleFactor * 0.5f), (int)(mSpriteTitle.Height * scaleFactor * 0.25f), (int)(mSpriteTitle.Width * scaleFactor), (int)(mSpriteTitle.Height * scaleFactor)), Color.White);
                    // The bottom corners mirror each other. On the left, slot 2 starts one button
                    // width in and slot 3 starts 2.3 widths in, a 0.3-width gap. On the right,
                    // slot 4 starts 3.3 widths from the edge and slot 5 starts 2 widths from it,
                    // so slot 5 ends one width from the right edge.
                    rectButton[2] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY-  mSpriteGUIButtonCredits.Height *scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[2] = mSpriteGUIButtonCredits;
                    rectButton[3] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 2.3f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[3] = mSpriteGUIButtonSettings;

                    rectButton[4] = new Rectangle((int)(mCanvasWidth  - mSpriteGUIButtonCredits.Width * scaleFactor * 3.3f), (int)(baseY - mSpriteGUIButtonCredits.Height *scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[4] = mSpriteGUIButtonFacebook;
                    rectButton[5] = new Rectangle((int)(mCanvasWidth - mSpriteGUIButtonCredits.Width * scaleFactor * 2.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[5] = mSpriteGUIButtonTwitter;

                    // middle is the space between the title's bottom (taken as 1.2 title heights)
                    // and the top of the bottom row. middleY is the centre of that space. For
                    // example, a title 200 high and a bottom row starting at 600 give middle = 600
                    // - 240 = 360 and middleY = 240 + 180 = 420.
                    var middle = rectButton[2].Y - (int)(mSpriteTitle.Height * scaleFactor * 0.2f + mSpriteTitle.Height * scaleFactor);
                    var middleY = (int)(mSpriteTitle.Height * scaleFactor * 0.2f + mSpriteTitle.Height * scaleFactor + middle * 0.5f);
                    // Slot 0 spans middleY - 1.2h to middleY - 0.2h and slot 1 spans middleY +
                    // 0.2h to middleY + 1.2h, where h is the scaled button height. The pair is
                    // symmetric about middleY with a 0.4h gap.
                    rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(middleY - mSpriteGUIButtonOn.Height * 1.2f * scaleFactor), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonOn;
                    rectButton[1] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(middleY + mSpriteGUIButtonOn.Height * 0.2f * scaleFactor), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[1] = mSpriteGUIButtonOn;

                    // mSpritePromoCWCK is the default. promoSpot1 values 1, 2 and 3 replace it
                    // with mSpritePromoCW1, CW2 or CW3, and any other value keeps the default. The
                    // sprite must be chosen before the next line, because the slot's rectangle is
                    // sized from it.
                    mSpriteMenuButtons[6] = mSpritePromoCWCK;
                    if (promoSpot1 == 1) { mSpriteMenuButtons[6] = mSpritePromoCW1; }
                    if (promoSpot1 == 2) { mSpriteMenuButtons[6] = mSpritePromoCW2; }
                    if (promoSpot1 == 3) { mSpriteMenuButtons[6] = mSpritePromoCW3; }
                    // Slot 6 ends 0.1 of its own widths left of slot 1. Slot 7, below, starts 0.1
                    // widths right of slot 1's right edge. Both are centred vertically on middleY
                    // - 0.2 button heights, the middle of the gap between the two large buttons.
                    rectButton[6] = new Rectangle((int)(rectButton[1].X - mSpriteMenuButtons[6].Width * 1.1f * scaleFactor), (int)(middleY - mSpriteGUIButtonOn.Height * 0.2 *scaleFactor - mSpriteMenuButtons[6].Height * scaleFactor * 0.5f), (int)(mSpriteMenuButtons[6].Width * scaleFactor), (int)(mSpriteMenuButtons[6].Height * scaleFactor ));
                    // Slot 7 chooses its sprite from promoSpot2 by the same rules as slot 6.
                    mSpriteMenuButtons[7] = mSpritePromoCWCK;
                    if (promoSpot2 == 1) { mSpriteMenuButtons[7] = mSpritePromoCW1; }
                    if (promoSpot2 == 2) { mSpriteMenuButtons[7] = mSpritePromoCW2; }
                    if (promoSpot2 == 3) { mSpriteMenuButtons[7] = mSpritePromoCW3; }
                    rectButton[7] = new Rectangle((int)(rectButton[1].Right + mSpriteMenuButtons[7].Width * 0.1f* scaleFactor), (int)(middleY - mSpriteGUIButtonOn.Height * 0.2 * scaleFactor - mSpriteMenuButtons[7].Height * scaleFactor * 0.5f), (int)(mSpriteMenuButtons[7].Width * scaleFactor), (int)(mSpriteMenuButtons[7].Height * scaleFactor));

                    // Slots 0 to 7 are all filled above before drawMenu gets its count of 8.
                    drawMenu(8, false);

                    drawText(loaderGetString("play"), (int)(mCanvasWidth * 0.5f), rectButton[0].Center.Y, textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                    // The second label uses 0.8 of the normal text scale.
                    drawText(loaderGetString("othergames"), (int)(mCanvasWidth * 0.5f), rectButton[1].Center.Y, textColor2, Font2, 0.8f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));

                    //Mark App for iOS and Android
                    rectButtoniOS = new Rectangle((int)(graphics.GraphicsDevice.Viewport.Width * 0.5f - mSpriteiOS.Width * scaleFactor * 1.6f), (int)(baseY - mSpriteiOS.Height * scaleFactor * 1.5f), (int)(mSpriteiOS.Width * scaleFactor * 1.5f), (int)(mSpriteiOS.Height * scaleFactor * 1.5f));
                    // Both badge rectangles are 1.5 times their sprites' scaled size and are
                    // placed against the viewport width, not mCanvasWidth. The one above starts
                    // 1.6 sprite widths left of centre, so it ends 0.1 widths left of centre. This
                    // one starts 0.1 widths right of centre. Both end 1.5 sprite heights above
                    // baseY.
                    rectButtonAndroid = new Rectangle((int)(graphics.GraphicsDevice.Viewport.Width * 0.5f + mSpriteAndroid.Width * scaleFactor * 0.1f), (int)(baseY - mSpriteAndroid.Height * scaleFactor * 1.5f), (int)(mSpriteAndroid.Width * scaleFactor * 1.5f), (int)(mSpriteAndroid.Height * scaleFactor * 1.5f));

                    // The badges are drawn directly, not through drawMenu, and their rectangles
                    // are kept in their own fields instead of rectButton slots.
                    spriteBatch.Draw(mSpriteAndroid, rectButtonAndroid, Color.White);
                    spriteBatch.Draw(mSpriteiOS, rectButtoniOS, Color.White);

                }


                // World map screen: world objects, clouds and the map HUD are drawn in that order
                // before the buttons, so the buttons lie over them.
                if (menustate == 10)
                {
                    drawWorldObjects(gameTime);
                    DrawWorldClouds();
                    drawWorldMapHUD(1);
                    
                    // The back and settings buttons use the same corner positions as the main
                    // menu's slots 2 and 3. Slot 6 is centred on the canvas on the same baseline.
                    rectButton[2] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[2] = mSpriteGUIButtonBack;
                    rectButton[3] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 2.3f), (int)(baseY- mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[3] = mSpriteGUIButtonSettings;
                    rectButton[6] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(baseY - mSpriteGUIButtonOn.Height * scaleFactor), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[6] = mSpriteGUIButtonOn;

                    rectButton[0] = new Rectangle((int)(mSpriteButtonMakeNewLevel.Width * 0.5f * scaleFactor - mCanvasWidth), (int)(mSpriteTitle.Height * scaleFactor * 1.2f), (int)(mSpriteButtonMakeNewLevel.Width * scaleFactor * 0.25f), (int)(mSpriteButtonMakeNewLevel.Height * scaleFactor * 0.25f));
                    mSpriteMenuButtons[0] = mSpriteButtonMakeNewLevel;
                    // Slot 1 copies the rectangle held in rectPlayButtonWorld and pairs it with
                    // mSpriteSmallBackgroundPlay, so its position is set outside Draw.
                    rectButton[1] = rectPlayButtonWorld;
                    mSpriteMenuButtons[1] = mSpriteSmallBackgroundPlay;

                    // drawMenu gets a count of 4 on this screen.
                    drawMenu(4, false);
                }
                else if (menustate == 1) //...credits
                {
                    DrawWorldClouds();
                    spriteBatch.Draw(mSpriteTitle, new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteTitle.Width * scaleFactor * 0.5f), (int)(mSpriteTitle.Height * scaleFactor * 0.25f), (int)(mSpriteTitle.Width * scaleFactor), (int)(mSpriteTitle.Height * scaleFactor)), Color.White);
                    // On this screen the overlay comes after the title, so the title is dimmed
                    // along with the map and clouds, unlike on the main menu.
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));

                    
                   

                    // Credit lines start two button heights above the canvas centre and are spaced
                    // 0.7 button heights apart. For example, a 720-high canvas and a 100-high
                    // button give a first line at 160 and a seventh at 160 + 420 = 580.
                    var baseCredits = (int)((mCanvasHeight * 0.5f) - (mSpriteGUIButtonCredits.Height * scaleFactor * 2.0f));
                    
                    drawText(loaderGetString("credits1"), (int)(mCanvasWidth * 0.5f), baseCredits, textColor1, Font1, 1.0f * scaleFactor, 0);
                    drawText(loaderGetString("credits2"), (int)(mCanvasWidth * 0.5f), (int)(baseCredits + mSpriteGUIButtonCredits.Height * scaleFactor * 0.7f), textColor1, Font1, 1.0f * scaleFactor, 0);
                    drawText(loaderGetString("credits3"), (int)(mCanvasWidth * 0.5f), (int)(baseCredits + mSpriteGUIButtonCredits.Height * scaleFactor * 1.4f), textColor1, Font1, 1.0f * scaleFactor, 0);
                    drawText(loaderGetString("credits4"), (int)(mCanvasWidth * 0.5f), (int)(baseCredits + mSpriteGUIButtonCredits.Height * scaleFactor * 2.1f), textColor1, Font1, 1.0f * scaleFactor, 0);
                    drawText(loaderGetString("credits5"), (int)(mCanvasWidth * 0.5f), (int)(baseCredits + mSpriteGUIButtonCredits.Height * scaleFactor * 2.8f), textColor1, Font1, 1.0f * scaleFactor, 0);
                    // The sixth line shows the application version from GetApplicationVersion, not
                    // a resource string. Passing 0 as the last argument here differs from the
                    // button labels, which pass a width.
                    drawText("Version: " + GetApplicationVersion(), (int)(mCanvasWidth * 0.5f), (int)(baseCredits + mSpriteGUIButtonCredits.Height * scaleFactor * 3.5f), textColor1, Font1, 1.0f * scaleFactor, 0);
                    drawText(loaderGetString("credits7"), (int)(mCanvasWidth * 0.5f), (int)(baseCredits + mSpriteGUIButtonCredits.Height * scaleFactor * 4.2f), textColor1, Font1, 1.0f * scaleFactor, 0);



                    // The back button uses the usual bottom-left position, and it is the only slot
                    // on this screen.
                    rectButton[0] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonBack;
                    drawMenu(1, false);
                }
                else if (menustate == 2 || menustate == 20) //...settings
                {
                    // menustate 2 and 20 draw the same settings screen.
                    DrawWorldClouds();
                    spriteBatch.Draw(mSpriteTitle, new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteTitle.Width * scaleFactor * 0.5f), (int)(mSpriteTitle.Height * scaleFactor * 0.25f), (int)(mSpriteTitle.Width * scaleFactor), (int)(mSpriteTitle.Height * scaleFactor)), Color.White);
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));


                    // Settings rows hang from baseSettings, 40% down the canvas. The heading is
                    // 1.6 button heights above it, and row tops are at -1.0, +0.2 and +2.6 button
                    // heights from it.
                    var baseSettings = (int)(mCanvasHeight *0.4f);

                    drawText(loaderGetString("settings"), (int)(mCanvasWidth * 0.5f), (int)(baseSettings - mSpriteGUIButtonOn.Height * 1.6f * scaleFactor), textColor2, Font2, 1.0f * scaleFactor, 0);

                    //draw buttons for sound / music
                    rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(baseSettings - mSpriteGUIButtonOn.Height * 1.0f * scaleFactor), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonOn;
                    rectButton[1] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(baseSettings + mSpriteGUIButtonOn.Height * 0.2f * scaleFactor), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[1] = mSpriteGUIButtonOn;

                    // Sprite and text start as "on" and are switched together when mSound or
                    // mMusic is false, as on the in-game menu.
                    var soundtext = loaderGetString("soundon");
                    if (mSound == false) 
                    {
                        mSpriteMenuButtons[0] = mSpriteGUIButtonOff;
                        soundtext = loaderGetString("soundoff");
                    }
                    var musictext = loaderGetString("musicon");
                    if (mMusic == false)
                    {
                        mSpriteMenuButtons[1] = mSpriteGUIButtonOff;
                        musictext = loaderGetString("musicoff");
                    }

                    rectButton[3] = new Rectangle((int)(-mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(baseSettings + mSpriteGUIButtonOn.Height * 1.4f * scaleFactor), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[3] = mSpriteGUIButtonOn;


                    var touchtext = loaderGetString("touchon");
                    if (onScreenButtons == false)
                    {
                        mSpriteMenuButtons[3] = mSpriteGUIButtonOff;
                        touchtext = loaderGetString("touchoff");
                    }

                    // Slot 4 is the language row. Its label joins a fixed prefix and the value
                    // from LanguageList.getCurrentLanguage, and is not localised.
                    rectButton[4] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(baseSettings + mSpriteGUIButtonOn.Height * 2.6f * scaleFactor), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                    mSpriteMenuButtons[4] = mSpriteGUIButtonOn;
                    var languagetext = "Language:" + Crocs_World_Run.LanguageList.getCurrentLanguage();

                    // The back button uses the usual bottom-left position.
                    rectButton[2] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[2] = mSpriteGUIButtonBack;

                    // The labels are drawn after drawMenu so they lie on the buttons.
                    drawMenu(4, false);

                    drawText(soundtext, (int)(mCanvasWidth * 0.5f), rectButton[0].Center.Y, textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                    drawText(musictext, (int)(mCanvasWidth * 0.5f), rectButton[1].Center.Y, textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                    // The language label uses half the normal text scale.
                    drawText(languagetext, (int)(-mCanvasWidth * 0.5f), rectButton[4].Center.Y, textColor2, Font2, 0.5f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));

                }
                else if (menustate == 3) //...level selection links, editor
                {
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));

                    
                    // Only the back button goes into slot 0 on this screen. Level rows are drawn
                    // directly and are not registered in rectButton.
                    rectButton[0] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonBack;
                    
                    drawMenu(1, false);
                    
                    // levelSelect must hold at least numberLevels + 1 entries: the loop draws
                    // entries 0 to numberLevels - 1, and the add-level button below reads entry
                    // numberLevels.
                    for (int i = 0; i < numberLevels; i++)//drawing non interactive what are show in edit mode
                    {
                        // Every rectangle getter takes dragOffsetY, so a row and all its controls
                        // scroll together by the same offset.
                        spriteBatch.Draw(mSpriteLevelSelectBackground, levelSelect[i].getRect(dragOffsetY), Color.White); //row
                        spriteBatch.Draw(mSpriteLevelSelectButton, levelSelect[i].getRectEdit(dragOffsetY), Color.White);
                        spriteBatch.Draw(mSpriteLevelSelectButton, levelSelect[i].getRectPlay(dragOffsetY), Color.White);
                        spriteBatch.Draw(mSpriteLevelSelectButton, levelSelect[i].getRectPublish(dragOffsetY), Color.White);
                        spriteBatch.Draw(mSpriteLevelSelectButton, levelSelect[i].getRectDelete(dragOffsetY), Color.White);
                        spriteBatch.Draw(mSpriteLevelButtonTextfieldEdit, levelSelect[i].getRectTextEdit(dragOffsetY), Color.White);
                        spriteBatch.Draw(mSpriteLevelButtonTextfieldCopy, levelSelect[i].getRectButtonCopy(dragOffsetY), Color.White);
                        spriteBatch.Draw(mSpriteLevelTextbox, levelSelect[i].getRectTextfield(dragOffsetY), Color.White);
                        spriteBatch.Draw(mSpriteLevelTextbox, levelSelect[i].getRectIDField(dragOffsetY), Color.White);
                        // The level name starts 10 scaled units inside its text field and is
                        // centred on the field's vertical middle.
                        drawTextLeftAligned(levelSelect[i].name, (int)(levelSelect[i].getRectTextfield(dragOffsetY).X + 10 * scaleFactor), (int)    (levelSelect[i].getRectTextfield(dragOffsetY).Y + levelSelect[i].getRectTextfield(dragOffsetY).Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(levelSelect[i].getRectTextfield(dragOffsetY).Width * 0.95f));
                        // A level with no guid shows a localised placeholder in its ID field
                        // instead.
                        if (levelSelect[i].guid != null)
                        {
                            drawTextLeftAligned(levelSelect[i].guid + "", (int)(levelSelect[i].getRectIDField(dragOffsetY).X + 10 * scaleFactor), (int)     (levelSelect[i].getRectIDField(dragOffsetY).Y + levelSelect[i].getRectIDField(dragOffsetY).Height *0.5f), Color.White, Font3, 1.0f, (int)(levelSelect[i].getRectIDField(dragOffsetY).Width * 0.95f));
                        }
                        else
                        {
                            drawTextLeftAligned(loader.GetString("ID Not published yet"), (int)(levelSelect[i].getRectIDField(dragOffsetY).X + 10 * scaleFactor), (int)     (levelSelect[i].getRectIDField(dragOffsetY).Y + levelSelect[i].getRectIDField(dragOffsetY).Height *0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(levelSelect[i].getRectIDField(dragOffsetY).Width * 0.95f));
                        }
                        // The value drawText returns is stored as textLeftX and used to place the
                        // icon. The icon's right side sits 0.1 icon widths before that value, so
                        // each icon follows its label's position. The label's centre is 60% across
                        // the button.
                        var textLeftX = drawText(loader.GetString("EDIT"), (int)(levelSelect[i].getRectEdit(dragOffsetY).X + levelSelect[i].getRectEdit(dragOffsetY).Width * 0.6f), (int)    (levelSelect[i].getRectEdit(dragOffsetY).Y + levelSelect[i].getRectEdit(dragOffsetY).Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)    (mSpriteLevelSelectButton.Width * scaleFactor* 0.75f));
                        spriteBatch.Draw(mSpriteIconEdit,new Rectangle((int)(textLeftX - mSpriteIconEdit.Width*scaleFactor * 1.1f), (int)(levelSelect[i].getRectEdit(dragOffsetY).Y + levelSelect[i].getRectEdit(dragOffsetY).Height * 0.5f - mSpriteIconEdit.Height*scaleFactor * 0.5f), (int)(mSpriteIconEdit.Width * scaleFactor), (int)(mSpriteIconEdit.Height * scaleFactor)), Color.White);
                        // The play, publish and delete buttons repeat the edit pattern with their
                        // own label and icon. The publish label is unescaped first.
                        textLeftX = drawText(loader.GetString("PLAYCAPS"), (int)(levelSelect[i].getRectPlay(dragOffsetY).X + levelSelect[i].getRectPlay(dragOffsetY).Width * 0.6f), (int)(levelSelect[i].getRectPlay(dragOffsetY).Y + levelSelect[i].getRectPlay(dragOffsetY).Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(mSpriteLevelSelectButton.Width * scaleFactor* 0.75f));
                        spriteBatch.Draw(mSpriteIconPlay,new Rectangle((int)(textLeftX - mSpriteIconPlay.Width*scaleFactor * 1.1f), (int)(levelSelect[i].getRectPlay(dragOffsetY).Y + levelSelect[i].getRectPlay(dragOffsetY).Height * 0.5f - mSpriteIconPlay.Height*scaleFactor * 0.5f), (int)(mSpriteIconPlay.Width * scaleFactor), (int)(mSpriteIconPlay.Height * scaleFactor)), Color.White);
                        textLeftX = drawText(Regex.Unescape(loader.GetString("PUBLISH")), (int)(levelSelect[i].getRectPublish(dragOffsetY).X + levelSelect[i].getRectPublish(dragOffsetY).Width * 0.6f), (int)(levelSelect[i].getRectPublish(dragOffsetY).Y + levelSelect[i].getRectPublish(dragOffsetY).Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(mSpriteLevelSelectButton.Width * scaleFactor* 0.75f));
                        spriteBatch.Draw(mSpriteIconPublish,new Rectangle((int)(textLeftX - mSpriteIconPublish.Width*scaleFactor * 1.1f), (int)(levelSelect[i].getRectPublish(dragOffsetY).Y + levelSelect[i].getRectPublish(dragOffsetY).Height * 0.5f - mSpriteIconPublish.Height*scaleFactor * 0.5f), (int)(mSpriteIconPublish.Width * scaleFactor), (int)(mSpriteIconPublish.Height * scaleFactor)), Color.White);
                        textLeftX = drawText(loader.GetString("DELETE"), (int)(levelSelect[i].getRectDelete(dragOffsetY).X + levelSelect[i].getRectDelete(dragOffsetY).Width * 0.6f), (int)(levelSelect[i].getRectDelete(dragOffsetY).Y + levelSelect[i].getRectDelete(dragOffsetY).Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(mSpriteLevelSelectButton.Width * scaleFactor* 0.75f));
                        spriteBatch.Draw(mSpriteIconDelete,new Rectangle((int)(textLeftX - mSpriteIconDelete.Width*scaleFactor * 1.1f), (int)(levelSelect[i].getRectDelete(dragOffsetY).Y + levelSelect[i].getRectDelete(dragOffsetY).Height * 0.5f - mSpriteIconDelete.Height*scaleFactor * 0.5f), (int)(mSpriteIconDelete.Width * scaleFactor), (int)(mSpriteIconDelete.Height * scaleFactor)), Color.White);

                        //zeichne die auswahl karten
                        if (levelSelect[i].mapTexture != null)
                        {
                            // The thumbnail scale thumbScale is the smaller of the two fits: half the row
                            // width and 45% of the row height. For example, a 400×100 map in an
                            // 800×200 row gives widthScale = 1 and heightScale = 0.9, so it is drawn at 360×90.
                            float textureWidth = levelSelect[i].mapTexture.Width; float textureHeight = levelSelect[i].mapTexture.Height;
                            float widthScale = (levelSelect[i].getRect(dragOffsetY).Width * 0.5f / textureWidth); float heightScale = (levelSelect[i].getRect(dragOffsetY).Height * 0.45f / textureHeight);
                            float thumbScale = widthScale;
                            if (thumbScale > heightScale) { thumbScale = heightScale; }
                            // The thumbnail's left edge lines up with the name field's X, and it
                            // is centred on the row's vertical middle.
                            Rectangle rect = new Rectangle(levelSelect[i].getRectTextfield(dragOffsetY).X, (int)(levelSelect[i].getRect(dragOffsetY).Y + levelSelect[i].getRect(dragOffsetY).Height * 0.5f - levelSelect[i].mapTexture.Height * thumbScale * 0.5f), (int)(levelSelect[i].mapTexture.Width * thumbScale), (int)(levelSelect[i].mapTexture.Height * thumbScale));
                            spriteBatch.Draw(levelSelect[i].mapTexture, rect, Color.White);
                            // The frame starts 2 scaled units left of and above the thumbnail and
                            // is 5 units larger, so it reaches 3 units past the right and bottom
                            // edges.
                            drawBox(new Rectangle((int)(levelSelect[i].getRectTextfield(dragOffsetY).X - 2 * scaleFactor), (int)(levelSelect[i].getRect(dragOffsetY).Y + levelSelect[i].getRect(dragOffsetY).Height * 0.5f - levelSelect[i].mapTexture.Height * thumbScale * 0.5f - 2 * scaleFactor), (int)(levelSelect[i].mapTexture.Width * thumbScale + 5 * scaleFactor), (int)(levelSelect[i].mapTexture.Height * thumbScale + 5 * scaleFactor)));

                            // The badge is mSpriteCompleted when levelUnlocked is true and
                            // mSpriteNotCompleted otherwise. It sits inside the thumbnail, 1.3
                            // badge widths from its right edge and 5% down.
                            Texture2D textureButton = mSpriteNotCompleted;
                            if (levelSelect[i].levelUnlocked) { textureButton = mSpriteCompleted; }
                            spriteBatch.Draw(textureButton, new Rectangle((int)(rect.X + rect.Width - textureButton.Width * scaleFactor * 1.3f), (int)(rect.Y + rect.Height * 0.05f), (int)(textureButton.Width * scaleFactor), (int)(textureButton.Height * scaleFactor)), Color.White);
                        }
                    }

                    //rest are buttons what are always shown
                    var buttonRect = levelSelect[numberLevels].getRect(dragOffsetY);
                    // The add-level button takes the position of the entry just past the last
                    // level, so it scrolls with the list.
                    spriteBatch.Draw(mSpriteLevelSelectButtonBig, buttonRect, Color.White);
                    // The label is centred 55% across the big button, and the plus icon is placed
                    // from the returned left edge, as with the row buttons.
                    var labelLeftX = drawText(loader.GetString("ADD LEVEL"), (int)(buttonRect.X + buttonRect.Width * 0.55f), (int)(buttonRect.Y + buttonRect.Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor * 0.8f));
                    spriteBatch.Draw(mSpriteIconPlus,new Rectangle((int)(labelLeftX - mSpriteIconPlus.Width*scaleFactor * 1.1f), (int)(buttonRect.Y + buttonRect.Height * 0.5f - mSpriteIconPlus.Height*scaleFactor * 0.5f), (int)(mSpriteIconPlus.Width * scaleFactor), (int)(mSpriteIconPlus.Height * scaleFactor)), Color.White);
                    
                }
                else if (menustate == 4) //...uploading a level
                {
                    // This overlay is drawn twice on this screen, once here and again below.
                    // Together the two layers keep about 28% of the background's brightness.
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));
                    
                    rectButton[0] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonBack;

                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));
                    Rectangle rectIngameMenu = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard.Width * 0.5f * scaleFactor), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard.Height * 0.5f * scaleFactor), (int)(mSpriteGUIDisplayboard.Width * scaleFactor), (int)(mSpriteGUIDisplayboard.Height * scaleFactor));
                                        
                    // publishPercentage of 100 marks success, and any value above 100 carries an
                    // error code as the excess. Values below 100 are progress.
                    if (publishPercentage >= 100)
                    {
                        spriteBatch.Draw(mSpriteGUIDisplayboard, rectIngameMenu, Color.White);

                        // Clearing showLoadingScreen here keeps the shared loading wheel at the
                        // end of the menu branch from drawing over the result board.
                        showLoadingScreen = false;
                        var resultText = loader.GetString("Level published");
                        if (publishPercentage > 100)
                        {
                            // The error number is publishPercentage - 100. For example, 104
                            // appends 4 to the unescaped error text.
                            resultText = Regex.Unescape(loader.GetString("Error occured Error")) + (publishPercentage - 100);
                        }
                        drawText(resultText, (int)(mCanvasWidth * 0.5f), (int)(mCanvasHeight * 0.5f), Color.White, Font2, 0.5f, (int)(rectIngameMenu.Width * 0.9f));
                        // The OK button is centred and its top is 70% down the result board. It
                        // replaces the back button set in slot 0 above.
                        rectButton[0] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIButtonOn.Width * 0.5f * scaleFactor), (int)(rectIngameMenu.Y + rectIngameMenu.Height * 0.7f), (int)(mSpriteGUIButtonOn.Width * scaleFactor), (int)(mSpriteGUIButtonOn.Height * scaleFactor));
                        mSpriteMenuButtons[0] = mSpriteGUIButtonOn;

                        drawMenu(1, false);
                        drawText("OK", (int)(mCanvasWidth * 0.5f), rectButton[0].Center.Y, textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonOn.Width * scaleFactor * 0.9f));
                        
                        

                    }
                    else
                    {
                        // Setting the flag here lets the shared loading block below draw the wheel
                        // in this same frame, because it runs after this branch.
                        showLoadingScreen = true;

                        // The (int) cast drops the fraction of the percentage, so 42.7 shows as
                        // 42.
                        textLoadingScreen = loader.GetString("Percentage completed") + (int)publishPercentage; 

                        drawMenu(1, false);    
                    }
                }
                else if (menustate == 5) //...loading the level names
                {
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));
                    rectButton[0] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonBack;
                    drawMenu(1, false);
                    // This screen leaves the loading wheel and its text to the shared block after
                    // the menu branches.
                    showLoadingScreen = true;
                    textLoadingScreen = loader.GetString("Loading levellist");

                }
                if (menustate == 6) //...online level selction
                {
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));
                    rectButton[0] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteGUIButtonBack;
                    drawMenu(1, false);
                    
                    if (showLoadingScreen == false)
                    {
                        // The last entry of levelSelectOnline is kept for the show-more button, so
                        // the loop stops one short. An array of length 1 draws no rows, only that
                        // button.
                        for (int i = 0; i < levelSelectOnline.Length-1; i++)//drawing non interactive what are show in edit mode
                        {
                            spriteBatch.Draw(mSpriteLevelSelectBackground, levelSelectOnline[i].getRect(dragOffsetY), Color.White); //row
                            spriteBatch.Draw(mSpriteLevelSelectButtonBig, levelSelectOnline[i].getRectPlay(dragOffsetY), Color.White);
                            // Each row's star strip shows that level's own rating, read by
                            // drawStarContainer in hundreds.
                            drawStarContainer(levelSelectOnline[i].getRectStarContainer(dragOffsetY), levelSelectOnline[i].rating);
                            spriteBatch.Draw(mSpriteLevelButtonTextfieldCopy, levelSelectOnline[i].getRectButtonCopy(dragOffsetY), Color.White);
                            spriteBatch.Draw(mSpriteLevelTextbox, levelSelectOnline[i].getRectTextfield(dragOffsetY), Color.White);
                            spriteBatch.Draw(mSpriteLevelTextbox, levelSelectOnline[i].getRectIDField(dragOffsetY), Color.White);
                            drawTextLeftAligned(levelSelectOnline[i].name, (int)(levelSelectOnline[i].getRectTextfield(dragOffsetY).X + 10 * scaleFactor), (int)    (levelSelectOnline[i].getRectTextfield(dragOffsetY).Y + levelSelectOnline[i].getRectTextfield(dragOffsetY).Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(levelSelectOnline[i].getRectTextfield(dragOffsetY).Width * 0.95f));

                            // As in the local list, a row with no guid shows the localised
                            // placeholder instead.
                            if (levelSelectOnline[i].guid != null)
                            {
                                drawTextLeftAligned(levelSelectOnline[i].guid + "", (int)(levelSelectOnline[i].getRectIDField(dragOffsetY).X + 10 * scaleFactor), (int)     (levelSelectOnline[i].getRectIDField(dragOffsetY).Y + levelSelectOnline[i].getRectIDField(dragOffsetY).Height *0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(levelSelectOnline[i].getRectIDField(dragOffsetY).Width * 0.95f));
                            }
                            else
                            {
                                drawTextLeftAligned(loader.GetString("ID Not published yet"), (int)(levelSelectOnline[i].getRectIDField(dragOffsetY).X + 10 * scaleFactor), (int)     (levelSelectOnline[i].getRectIDField(dragOffsetY).Y + levelSelectOnline[i].getRectIDField(dragOffsetY).Height *0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(levelSelectOnline[i].getRectIDField(dragOffsetY).Width * 0.95f));
                            }
                            // The play label is centred 55% across the big play button, and the
                            // icon is placed from the returned left edge.
                            var textLeftX = drawText(loader.GetString("PLAYCAPS"), (int)(levelSelectOnline[i].getRectPlay(dragOffsetY).X + levelSelectOnline[i].getRectPlay(dragOffsetY).Width * 0.55f), (int)(levelSelectOnline[i].getRectPlay(dragOffsetY).Y + levelSelectOnline[i].getRectPlay(dragOffsetY).Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor* 0.75f));
                            spriteBatch.Draw(mSpriteIconPlay,new Rectangle((int)(textLeftX - mSpriteIconPlay.Width*scaleFactor * 1.1f), (int)(levelSelectOnline[i].getRectPlay(dragOffsetY).Y + levelSelectOnline[i].getRectPlay(dragOffsetY).Height * 0.5f - mSpriteIconPlay.Height*scaleFactor * 0.5f), (int)(mSpriteIconPlay.Width * scaleFactor), (int)(mSpriteIconPlay.Height * scaleFactor)), Color.White);

                            //zeichne die auswahl karten
                            if (levelSelectOnline[i].mapTexture != null)
                            {
                                // The fit matches the local list: the smaller of half the row
                                // width and 45% of the row height, divided by the texture size.
                                float textureWidth = levelSelectOnline[i].mapTexture.Width; float textureHeight = levelSelectOnline[i].mapTexture.Height;
                                float widthScale = (levelSelectOnline[i].getRect(dragOffsetY).Width * 0.5f / textureWidth); float heightScale = (levelSelectOnline[i].getRect(dragOffsetY).Height * 0.45f / textureHeight);
                                float thumbScale = widthScale;
                                if (thumbScale > heightScale) { thumbScale = heightScale; }
                                // rectMap is a field, not a local, so after the loop it holds the
                                // rectangle of the last row whose map was drawn.
                                rectMap = new Rectangle(levelSelectOnline[i].getRectTextfield(dragOffsetY).X, (int)(levelSelectOnline[i].getRect(dragOffsetY).Y + levelSelectOnline[i].getRect(dragOffsetY).Height * 0.5f - levelSelectOnline[i].mapTexture.Height * thumbScale * 0.5f), (int)(levelSelectOnline[i].mapTexture.Width * thumbScale), (int)(levelSelectOnline[i].mapTexture.Height * thumbScale));
                                spriteBatch.Draw(levelSelectOnline[i].mapTexture, rectMap, Color.White);
                                // The frame extends 3 scaled units beyond the thumbnail on every
                                // side, 6 units in total per axis.
                                drawBox(new Rectangle((int)(rectMap.X -3 * scaleFactor), (int)(rectMap.Y - 3 * scaleFactor), (int)(rectMap.Width + 6 * scaleFactor), (int)(rectMap.Height + 6 * scaleFactor)));
                            }
                            else //map is not yet loaded we show a wheel icon and put in message that we are just loading the level
                            {
                                // The loading placeholder is a quarter of full size. Its X and Y
                                // are the text field's horizontal centre and the row's vertical
                                // centre.
                                var wheelRect = new Rectangle(levelSelectOnline[i].getRectTextfield(dragOffsetY).Center.X, levelSelectOnline[i].getRect(dragOffsetY).Center.Y, (int)(mSpriteEditorWheel.Width * scaleFactor * 0.25f), (int)(mSpriteEditorWheel.Height * scaleFactor * 0.25f));
                                // The walk frame advances every 100 ms through 7 frames, so
                                // mSpritePlayerWalk needs at least 7 entries. For example, 1234 ms
                                // gives 12 % 7 = 5.
                                var walkFrame = (int)(gameTime.TotalGameTime.TotalMilliseconds / 100) % 7;
                                // Subtracting 0.125 of the sprite width from a drawn width of 0.25
                                // centres the walking player on the wheel horizontally.
                                // Vertically, its centre sits 10% of the wheel height below the
                                // wheel's centre.
                                spriteBatch.Draw(mSpritePlayerWalk[walkFrame], new Rectangle((int)(wheelRect.X - mSpritePlayerWalk[0].Width * scaleFactor * 0.125f), (int)(wheelRect.Y + wheelRect.Height * 0.1f - mSpritePlayerWalk[0].Height * 0.125f * scaleFactor), (int)(mSpritePlayerWalk[0].Width * 0.25f * scaleFactor), (int)(mSpritePlayerWalk[0].Height * 0.25f * scaleFactor)), Color.White);
                                // The wheel turns by elapsed milliseconds / 300 radians around its
                                // own centre. Because of that origin, wheelRect's X and Y
                                // mark the wheel's centre, not its top-left corner.
                                spriteBatch.Draw(mSpriteEditorWheel, wheelRect, null, Color.White, (float)gameTime.TotalGameTime.TotalMilliseconds / 300, new Vector2(mSpriteEditorWheel.Width * 0.5f, mSpriteEditorWheel.Height * 0.5f), SpriteEffects.None, 0);
                            }
                        }

                        //rest are buttons what are always shown
                        var buttonRect = levelSelectOnline[levelSelectOnline.Length - 1].getRect(dragOffsetY);
                        // The show-more button takes the last entry's position, so it scrolls with
                        // the list.
                        spriteBatch.Draw(mSpriteLevelSelectButtonBig, buttonRect, Color.White);
                        var labelLeftX = drawText(loader.GetString("SHOW MORE"), (int)(buttonRect.X + buttonRect.Width * 0.55f), (int)(buttonRect.Y + buttonRect.Height * 0.5f), Color.White, Font3, 1.5f * scaleFactor, (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor * 0.8f));
                        spriteBatch.Draw(mSpriteIconPlus,new Rectangle((int)(labelLeftX - mSpriteIconPlus.Width*scaleFactor * 1.1f), (int)(buttonRect.Y + buttonRect.Height * 0.5f - mSpriteIconPlus.Height*scaleFactor * 0.5f), (int)(mSpriteIconPlus.Width * scaleFactor), (int)(mSpriteIconPlus.Height * scaleFactor)), Color.White);
                    }
                    else
                    {
                        //drawing simple loading screen
                        Rectangle wheelRect = new Rectangle((int)(mCanvasWidth * 0.5f ), (int)(mCanvasHeight * 0.5f), (int)(mSpriteEditorWheel.Width * scaleFactor), (int)(mSpriteEditorWheel.Height * scaleFactor));
                        // This is the full-size version of the row placeholder: the same frame
                        // timing, with the player centred on a wheel at the canvas centre.
                        var walkFrame = (int)(gameTime.TotalGameTime.TotalMilliseconds / 100) % 7;
                        spriteBatch.Draw(mSpritePlayerWalk[walkFrame], new Rectangle((int)(wheelRect.X - mSpritePlayerWalk[0].Width * scaleFactor * 0.5f), (int)(wheelRect.Y + wheelRect.Height * 0.1f - mSpritePlayerWalk[0].Height * 0.5f * scaleFactor), (int)(mSpritePlayerWalk[0].Width  * scaleFactor),  (int)(mSpritePlayerWalk[0].Height* scaleFactor)), Color.White);
                        // Because the wheel is drawn with a centred origin, wheelRect's X and Y
                        // mark the canvas centre.
                        spriteBatch.Draw(mSpriteEditorWheel, wheelRect, null, Color.White, (float)gameTime.TotalGameTime.TotalMilliseconds / 300, new Vector2(mSpriteEditorWheel.Width * 0.5f, mSpriteEditorWheel.Height * 0.5f), SpriteEffects.None, 0);
                        // The text's centre sits 0.6 wheel heights above the wheel centre, just
                        // above the wheel's top edge at 0.5 heights.
                        drawText(textLoadingScreen, wheelRect.X, (int)(wheelRect.Y - wheelRect.Height *0.6f), Color.White, Font2, 1.0f, (int)(wheelRect.Width * 1.2f )); 
                    }
                }
                else if (menustate == 7) //...online level selction (NEW)
                {
                    //drawing the background
                    if (showLoadingScreen == false)
                    {
                        // The whole online-mode panel is drawn only once loading has finished.
                        // Otherwise the branch below just keeps the back button.
                        spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));

                        //drawing this info box is for all
                        Rectangle rectInfoBox = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteOnlineModeContainer.Width * 0.5f * scaleFactor), (int)(baseY * 0.5f - mSpriteOnlineModeContainer.Height * scaleFactor * 0.55f), (int)(mSpriteOnlineModeContainer.Width * scaleFactor), (int)(mSpriteOnlineModeContainer.Height * scaleFactor));
                        // The info box is centred horizontally. Its top is 0.55 box heights above
                        // half of baseY, which puts its centre slightly above baseY / 2.
                        spriteBatch.Draw(mSpriteOnlineModeContainer, rectInfoBox, Color.White);

                        // The mode buttons form a grid inside the box. The first column is 30
                        // scaled units in, the second starts 1.05 button widths further right, and
                        // the tall random button takes the third column. The top row starts 45%
                        // down the box.
                        rectButton[0] = new Rectangle((int)(rectInfoBox.X + 30 * scaleFactor), (int)(rectInfoBox.Y + rectInfoBox.Height * 0.45f), (int)(mSpriteOnlineModeButton.Width * scaleFactor), (int)(mSpriteOnlineModeButton.Height * scaleFactor));
                        mSpriteMenuButtons[0] = mSpriteOnlineModeButton;
                        mSpriteMenuIcons[0] = mSpriteOnlineModeIconEditor;
                        // Each icon is centred 15% across its button and on the button's vertical
                        // middle. mSpriteMenuIcons and rectIcon use the same slot index as the
                        // button.
                        rectIcon[0] = new Rectangle((int)(rectButton[0].X + rectButton[0].Width * 0.15f - mSpriteMenuIcons[0].Width * 0.5f * scaleFactor), (int)(rectButton[0].Y + rectButton[0].Height * 0.5f - mSpriteMenuIcons[0].Height * 0.5f * scaleFactor), (int)(mSpriteMenuIcons[0].Width * scaleFactor), (int)(mSpriteMenuIcons[0].Height * scaleFactor));


                        // Slot 1's Y is slot 0's Y plus the random button's height minus a normal
                        // button's height. This lines up slot 1's bottom edge with the bottom of
                        // the random button, which starts at slot 0's Y.
                        rectButton[1] = new Rectangle(rectButton[0].X, (int)(rectButton[0].Y + mSpriteOnlineModeButtonRandom.Height * scaleFactor * 1.0f - mSpriteOnlineModeButton.Height * scaleFactor), (int)(mSpriteOnlineModeButton.Width * scaleFactor), (int)(mSpriteOnlineModeButton.Height * scaleFactor));
                        mSpriteMenuButtons[1] = mSpriteOnlineModeButton;
                        mSpriteMenuIcons[1] = mSpriteOnlineModeIconRated;
                        rectIcon[1] = new Rectangle((int)(rectButton[1].X + rectButton[1].Width * 0.15f - mSpriteMenuIcons[1].Width * 0.5f * scaleFactor), (int)(rectButton[1].Y + rectButton[1].Height * 0.5f - mSpriteMenuIcons[1].Height * 0.5f * scaleFactor), (int)(mSpriteMenuIcons[1].Width * scaleFactor), (int)(mSpriteMenuIcons[1].Height * scaleFactor));

                        // Slots 3 and 4 form the second column. Slot 3 shares slot 0's row and
                        // slot 4 shares slot 1's row.
                        rectButton[3] = new Rectangle((int)(rectButton[0].X + mSpriteOnlineModeButton.Width * scaleFactor*1.05f), rectButton[0].Y, (int)(mSpriteOnlineModeButton.Width * scaleFactor), (int)(mSpriteOnlineModeButton.Height * scaleFactor));
                        mSpriteMenuButtons[3] = mSpriteOnlineModeButton;
                        mSpriteMenuIcons[3] = mSpriteOnlineModeIconPopular;
                        rectIcon[3] = new Rectangle((int)(rectButton[3].X + rectButton[3].Width * 0.15f - mSpriteMenuIcons[3].Width * 0.5f * scaleFactor), (int)(rectButton[3].Y + rectButton[3].Height * 0.5f - mSpriteMenuIcons[3].Height * 0.5f * scaleFactor), (int)(mSpriteMenuIcons[3].Width * scaleFactor), (int)(mSpriteMenuIcons[3].Height * scaleFactor));

                        rectButton[4] = new Rectangle(rectButton[3].X, rectButton[1].Y, (int)(mSpriteOnlineModeButton.Width * scaleFactor), (int)(mSpriteOnlineModeButton.Height * scaleFactor));
                        mSpriteMenuButtons[4] = mSpriteOnlineModeButton;
                        mSpriteMenuIcons[4] = mSpriteOnlineModeIconLatest;
                        rectIcon[4] = new Rectangle((int)(rectButton[4].X + rectButton[4].Width * 0.15f - mSpriteMenuIcons[4].Width * 0.5f * scaleFactor), (int)(rectButton[4].Y + rectButton[4].Height * 0.5f - mSpriteMenuIcons[4].Height * 0.5f * scaleFactor), (int)(mSpriteMenuIcons[4].Width * scaleFactor), (int)(mSpriteMenuIcons[4].Height * scaleFactor));

                        rectButton[5] = new Rectangle((int)(rectButton[3].X + mSpriteOnlineModeButton.Width * scaleFactor * 1.05f), rectButton[0].Y, (int)(mSpriteOnlineModeButtonRandom.Width * scaleFactor), (int)(mSpriteOnlineModeButtonRandom.Height * scaleFactor));
                        mSpriteMenuButtons[5] = mSpriteOnlineModeButtonRandom;
                        mSpriteMenuIcons[5] = mSpriteOnlineModeIconRandom;
                        // The random button's icon is centred across it and 30% down. Its label
                        // below is drawn 75% down, so icon and label are stacked.
                        rectIcon[5] = new Rectangle((int)(rectButton[5].X + rectButton[5].Width * 0.5f - mSpriteMenuIcons[5].Width * 0.5f * scaleFactor), (int)(rectButton[5].Y + rectButton[5].Height * 0.3f - mSpriteMenuIcons[5].Height * 0.5f * scaleFactor), (int)(mSpriteMenuIcons[5].Width * scaleFactor), (int)(mSpriteMenuIcons[5].Height * scaleFactor));

                        // The search button is right-aligned with the info box and sits 20 scaled
                        // units below it.
                        rectButton[6] = new Rectangle((int)(rectInfoBox.X + rectInfoBox.Width - mSpriteOnlineModeButton.Width * scaleFactor), (int)(rectInfoBox.Y + rectInfoBox.Height + 20 * scaleFactor), (int)(mSpriteOnlineModeButton.Width * scaleFactor), (int)(mSpriteOnlineModeButton.Height * scaleFactor));
                        mSpriteMenuButtons[6] = mSpriteOnlineModeButton;
                        mSpriteMenuIcons[6] = mSpriteOnlineModeIconSearch;
                        rectIcon[6] = new Rectangle((int)(rectButton[6].X + rectButton[6].Width * 0.15f - mSpriteMenuIcons[6].Width * 0.5f * scaleFactor), (int)(rectButton[6].Y + rectButton[6].Height * 0.5f - mSpriteMenuIcons[6].Height * 0.5f * scaleFactor), (int)(mSpriteMenuIcons[6].Width * scaleFactor), (int)(mSpriteMenuIcons[6].Height * scaleFactor));

                        // This is the default play position, centred 40 units below the box top.
                        // It is replaced below when the featured map texture exists.
                        rectButton[7] = new Rectangle((int)(rectInfoBox.X + rectInfoBox.Width * 0.5f - mSpriteOnlineModeButtonPlay.Width * 0.5f * scaleFactor), (int)(rectInfoBox.Y + 40 * scaleFactor), (int)(mSpriteOnlineModeButtonPlay.Width * scaleFactor), (int)(mSpriteOnlineModeButtonPlay.Height * scaleFactor));
                        mSpriteMenuButtons[7] = mSpriteOnlineModeButtonPlay;

                        // The back button uses the usual bottom-left position.
                        rectButton[2] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                        mSpriteMenuButtons[2] = mSpriteGUIButtonBack;

                        if (levelSelectOnline[0].mapTexture != null) //we have a picture already in the featured level
                        {
                            // The featured map area is kept in the entry's rect field: 3% in from
                            // the box's left, 6% down, 79% of its width and 32% of its height.
                            levelSelectOnline[0].rect = new Rectangle((int)(rectInfoBox.X + rectInfoBox.Width * 0.03f), (int)(rectInfoBox.Y + rectInfoBox.Height * 0.06f), (int)(rectInfoBox.Width * 0.79f), (int)(rectInfoBox.Height * 0.32f));

                            //scale to picture to fit space
                            float textureWidth = levelSelectOnline[0].mapTexture.Width; float textureHeight = levelSelectOnline[0].mapTexture.Height;
                            // Scale factor 1.0 fills the area completely on the tighter axis. For
                            // example, a 632 x 128 area and a 400 x 100 map give widthScale 1.58
                            // and heightScale 1.28, so the map is drawn at 512 x 128.
                            float widthScale = (levelSelectOnline[0].rect.Width * 1.0f / textureWidth); float heightScale = (levelSelectOnline[0].rect.Height * 1.0f / textureHeight);
                            float thumbScale = widthScale;
                            if (thumbScale > heightScale) { thumbScale = heightScale; }
                            // The picture is centred in the featured area, so any leftover space
                            // is split evenly on both sides.
                            Rectangle picrect = new Rectangle((int)(levelSelectOnline[0].rect.Center.X - levelSelectOnline[0].mapTexture.Width * thumbScale * 0.5f), (int)(levelSelectOnline[0].rect.Center.Y  - levelSelectOnline[0].mapTexture.Height * thumbScale *0.5f), (int)(levelSelectOnline[0].mapTexture.Width * thumbScale), (int)(levelSelectOnline[0].mapTexture.Height * thumbScale));
                            
                            spriteBatch.Draw(levelSelectOnline[0].mapTexture, picrect, Color.White);
                            // The frame starts 2 units outside the picture and is 3 units larger,
                            // so it reaches 1 unit past the right and bottom edges.
                            drawBox(new Rectangle((int)(picrect.X -2 * scaleFactor), (int)(picrect.Y - 2 * scaleFactor), (int)(picrect.Width + 3 * scaleFactor), (int)(picrect.Height + 3 * scaleFactor)));

                            // Once the picture exists, the play button moves beside it: 0.1 button
                            // widths right of the picture and centred on its vertical middle.
                            rectButton[7] = new Rectangle((int)(picrect.Right + mSpriteOnlineModeButtonPlay.Width * scaleFactor*0.1f), (int)(picrect.Center.Y - mSpriteOnlineModeButtonPlay.Height *scaleFactor *0.5f), (int)(mSpriteOnlineModeButtonPlay.Width * scaleFactor), (int)(mSpriteOnlineModeButtonPlay.Height * scaleFactor));
                            mSpriteMenuButtons[7] = mSpriteOnlineModeButtonPlay;

                            // The spotlight label starts 20 scaled units into the picture, 40
                            // units below the featured area's top.
                            drawTextLeftAligned(loaderGetString("spotlightlevel") + ": " + levelSelectOnline[0].name, (int)(picrect.X + 20*scaleFactor), (int)(levelSelectOnline[0].rect.Y + 40*scaleFactor), Color.White, Font3, 1.5f * scaleFactor, (int)(picrect.Width * 0.9f));



                            // drawMenu gets 8 with the picture present and 7 while it is loading.
                            // Both calls pass true for the second argument.
                            drawMenu(8, true);
                        }
                        else //...map not jet loaded
                        {
                            // This branch does not assign levelSelectOnline[0].rect, so the
                            // placeholder is centred on whatever that rect holds from earlier.
                            var wheelRect = new Rectangle(levelSelectOnline[0].rect.Center.X, levelSelectOnline[0].rect.Center.Y, (int)(mSpriteEditorWheel.Width * scaleFactor * 0.25f), (int)(mSpriteEditorWheel.Height * scaleFactor * 0.25f));
                            var walkFrame = (int)(gameTime.TotalGameTime.TotalMilliseconds / 100) % 7;
                            spriteBatch.Draw(mSpritePlayerWalk[walkFrame], new Rectangle((int)(wheelRect.X - mSpritePlayerWalk[0].Width * scaleFactor * 0.125f), (int)(wheelRect.Y + wheelRect.Height * 0.1f - mSpritePlayerWalk[0].Height * 0.125f * scaleFactor), (int)(mSpritePlayerWalk[0].Width * 0.25f * scaleFactor), (int)(mSpritePlayerWalk[0].Height * 0.25f * scaleFactor)), Color.White);
                            spriteBatch.Draw(mSpriteEditorWheel, wheelRect, null, Color.White, (float)gameTime.TotalGameTime.TotalMilliseconds / 300, new Vector2(mSpriteEditorWheel.Width * 0.5f, mSpriteEditorWheel.Height * 0.5f), SpriteEffects.None, 0);
                            drawMenu(7, true);
                        }
                        

                        // The labels are centred 65% across their buttons, to the right of the
                        // icons at 15%. The random label is centred across its button instead.
                        drawText(Regex.Unescape(loaderGetString("EditorsPick")), (int)(rectButton[0].X + rectButton[0].Width * 0.65f), (int)(rectButton[0].Y + rectButton[0].Height * 0.5f), textColor2, Font2, 0.75f * scaleFactor, (int)(mSpriteOnlineModeButton.Width * scaleFactor * 0.7f));
                        drawText(Regex.Unescape(loaderGetString("Best rated")), (int)(rectButton[1].X + rectButton[1].Width * 0.65f), (int)(rectButton[1].Y + rectButton[1].Height * 0.5f), textColor2, Font2, 0.75f * scaleFactor, (int)(mSpriteOnlineModeButton.Width * scaleFactor * 0.7f));
                        drawText(Regex.Unescape(loaderGetString("Most popular")), (int)(rectButton[3].X + rectButton[3].Width * 0.65f), (int)(rectButton[3].Y + rectButton[3].Height * 0.5f), textColor2, Font2, 0.75f * scaleFactor, (int)(mSpriteOnlineModeButton.Width * scaleFactor * 0.7f));
                        drawText(Regex.Unescape(loaderGetString("Latest")), (int)(rectButton[4].X + rectButton[4].Width * 0.65f), (int)(rectButton[4].Y + rectButton[4].Height * 0.5f), textColor2, Font2, 0.75f * scaleFactor, (int)(mSpriteOnlineModeButton.Width * scaleFactor * 0.7f));
                        drawText(Regex.Unescape(loaderGetString("Random")), (int)(rectButton[5].X + rectButton[5].Width * 0.5f), (int)(rectButton[5].Y + rectButton[5].Height * 0.75f), textColor2, Font2, 0.75f * scaleFactor, (int)(mSpriteOnlineModeButtonRandom.Width * scaleFactor * 0.9f));
                        drawText(Regex.Unescape(loaderGetString("Search")), (int)(rectButton[6].X + rectButton[6].Width * 0.65f), (int)(rectButton[6].Y + rectButton[6].Height * 0.5f), textColor2, Font2, 0.75f * scaleFactor, (int)(mSpriteOnlineModeButton.Width * scaleFactor * 0.7f));
                        
                    }
                    else
                    {
                        // While loading, slots 0 and 1 get negative coordinates, above and left of
                        // the canvas. Only slot 2, the back button, lands in the usual bottom-left
                        // spot.
                        rectButton[0] = new Rectangle((int)(-mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(-baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                        mSpriteMenuButtons[0] = mSpriteGUIButtonBack;
                        rectButton[1] = new Rectangle((int)(-mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(-baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                        mSpriteMenuButtons[1] = mSpriteGUIButtonBack;
                        rectButton[2] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                        mSpriteMenuButtons[2] = mSpriteGUIButtonBack;
                        // drawMenu gets a count of 3 here.
                        drawMenu(3, false);
                    }
                }
                else if (menustate == 8) //...Search games
                {
                    spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));

                    // The search panel is the level-row background sprite, centred on the canvas.
                    Rectangle rectLevelselect = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteLevelSelectBackground.Width * 0.5f * scaleFactor), (int)(mCanvasHeight * 0.5f - mSpriteLevelSelectBackground.Height * 0.5f * scaleFactor), (int)(mSpriteLevelSelectBackground.Width * scaleFactor), (int)(mSpriteLevelSelectBackground.Height * scaleFactor));

                    spriteBatch.Draw(mSpriteLevelSelectBackground, rectLevelselect, Color.White);
                    // The name field starts 25% across and 10% down the panel and is 1.3 times the
                    // textbox sprite's width.
                    Rectangle recttextfield = new Rectangle((int)(rectLevelselect.X + rectLevelselect.Width * 0.25f), (int)(rectLevelselect.Y + rectLevelselect.Height * 0.1f), (int)(mSpriteLevelTextbox.Width * 1.3f * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));
                    
                    // The caption is right-aligned so it ends at the field's left edge, and it is
                    // given 20% of the panel width.
                    drawTextRightAligned(loader.GetString("Name"), recttextfield.X, (int)(recttextfield.Y + recttextfield.Height * 0.5f), textColor2, Font1, 1.0f * scaleFactor, (int)(rectLevelselect.Width * 0.2f));
                    // The edit button sits 0.25 of its own width to the right of the field, on the
                    // same top line.
                    rectButton[0] = new Rectangle((int)(recttextfield.X + recttextfield.Width + mSpriteLevelButtonTextfieldEdit.Width * scaleFactor*0.25f), recttextfield.Y, (int)(mSpriteLevelButtonTextfieldEdit.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));
                    mSpriteMenuButtons[0] = mSpriteLevelButtonTextfieldEdit;

                    // The map-ID field repeats the name field's layout 35% down the panel.
                    Rectangle recttextfieldID = new Rectangle((int)(rectLevelselect.X + rectLevelselect.Width * 0.25f), (int)(rectLevelselect.Y + rectLevelselect.Height * 0.35f), (int)(mSpriteLevelTextbox.Width * 1.3f * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));
                    drawTextRightAligned(loader.GetString("Map ID"), recttextfieldID.X, (int)(recttextfieldID.Y + recttextfieldID.Height * 0.5f), textColor2, Font1, 1.0f * scaleFactor, (int)(rectLevelselect.Width * 0.2f));
                    rectButton[1] = new Rectangle((int)(recttextfieldID.X + recttextfieldID.Width + mSpriteLevelButtonTextfieldEdit.Width * scaleFactor*0.25f), recttextfieldID.Y, (int)(mSpriteLevelButtonTextfieldEdit.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));
                    mSpriteMenuButtons[1] = mSpriteLevelButtonTextfieldEdit;

                    rectButton[2] = new Rectangle((int)(mSpriteGUIButtonCredits.Width * scaleFactor * 1.0f), (int)(baseY - mSpriteGUIButtonCredits.Height * scaleFactor), (int)(mSpriteGUIButtonCredits.Width * scaleFactor), (int)(mSpriteGUIButtonCredits.Height * scaleFactor));
                    mSpriteMenuButtons[2] = mSpriteGUIButtonBack;

                    rectButton[3] = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteLevelSelectButton.Width * scaleFactor * 0.5f), (int)(rectLevelselect.Y + rectLevelselect.Height * 0.75f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f), (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                    mSpriteMenuButtons[3] = mSpriteLevelSelectButton;

                    // The two text fields themselves are registered as slots 4 and 5, so drawMenu
                    // draws their textbox sprites along with the buttons.
                    rectButton[4] = recttextfield;
                    mSpriteMenuButtons[4] = mSpriteLevelTextbox;

                    rectButton[5] = recttextfieldID;
                    mSpriteMenuButtons[5] = mSpriteLevelTextbox;

                    // Slots 0 to 5 are filled before this call with a count of 6.
                    drawMenu(6, false);


                    // The typed search strings start 5% inside their fields and are centred on
                    // each field's vertical middle.
                    drawTextLeftAligned(searchStringLevelname, (int)(rectButton[4].X + rectButton[4].Width * 0.05f), (int)(rectButton[4].Y + rectButton[4].Height * 0.5f), textColor1, Font1, 1.0f * scaleFactor, rectButton[4].Width);
                    drawTextLeftAligned(searchStringMapID, (int)(rectButton[5].X + rectButton[5].Width * 0.05f), (int)(rectButton[5].Y + rectButton[5].Height * 0.5f), textColor1, Font1, 1.0f * scaleFactor, rectButton[5].Width);
                    drawText(loader.GetString("Search"), (int)(rectButton[3].X + rectButton[3].Width * 0.5f), (int)(rectButton[3].Y + rectButton[3].Height * 0.5f), textColor1, Font1, 1.0f * scaleFactor, rectButton[3].Width);
                }

                //////////////////// draw loading wheel ws neeeded
                if (showLoadingScreen)
                {
                    
                    // This shared block runs after every menu screen, so screens that only set
                    // showLoadingScreen and textLoadingScreen get the wheel painted over their
                    // content.
                    Rectangle wheelRect = new Rectangle((int)(mCanvasWidth * 0.5f ), (int)(mCanvasHeight * 0.5f), (int)(mSpriteEditorWheel.Width * scaleFactor), (int)(mSpriteEditorWheel.Height * scaleFactor));
                    var walkFrame = (int)(gameTime.TotalGameTime.TotalMilliseconds / 100) % 7;
                    spriteBatch.Draw(mSpritePlayerWalk[walkFrame], new Rectangle((int)(wheelRect.X - mSpritePlayerWalk[0].Width * scaleFactor * 0.5f), (int)(wheelRect.Y + wheelRect.Height * 0.1f - mSpritePlayerWalk[0].Height * 0.5f * scaleFactor), (int)(mSpritePlayerWalk[0].Width  * scaleFactor),  (int)(mSpritePlayerWalk[0].Height* scaleFactor)), Color.White);
                    spriteBatch.Draw(mSpriteEditorWheel, wheelRect, null, Color.White, (float)gameTime.TotalGameTime.TotalMilliseconds / 300, new Vector2(mSpriteEditorWheel.Width * 0.5f, mSpriteEditorWheel.Height * 0.5f), SpriteEffects.None, 0);
                    drawText(textLoadingScreen, wheelRect.X, (int)(wheelRect.Y - wheelRect.Height *0.6f), Color.White, Font2, 1.0f, (int)(wheelRect.Width * 1.2f )); 
                }



            }

            // The message box is drawn after both branches, so it covers the level and the menus
            // alike.
            if (showMessageBox > 0)
            {
                spriteBatch.Draw(pixel, new Rectangle(0, 0, mCanvasWidth, mCanvasHeight), new Color(0, 0, 0, 120));

                // Type 4 also shows the total special-star count in the top right corner, drawn
                // before the board.
                if (showMessageBox == 4)
                {
                    // The TotalGameTime.Milliseconds component runs 0 to 999, so % 500 / 500 ramps
                    // every channel from 0 toward 1 twice a second. For example, 750 ms gives 0.5
                    // in all four channels, a half-faded star and count.
                    Color pulseColor = new Color((gameTime.TotalGameTime.Milliseconds%500) / 500.0f, (gameTime.TotalGameTime.Milliseconds % 500) / 500.0f, (gameTime.TotalGameTime.Milliseconds % 500) / 500.0f, (gameTime.TotalGameTime.Milliseconds % 500) / 500.0f);
                    // The star starts 2.1 of its widths from the right edge and 5% of its width
                    // below the top.
                    spriteBatch.Draw(mSpriteGUISpecialStar, new Rectangle((int)(mCanvasWidth - mSpriteGUISpecialStar.Width * scaleFactor*2.1f), (int)(mSpriteGUISpecialStar.Width *scaleFactor *0.05f ), (int)(mSpriteGUISpecialStar.Width * scaleFactor), (int)(mSpriteGUISpecialStar.Height * scaleFactor)), pulseColor);
                    drawText(totalNumberOfSpecialStars + "", (int)(mCanvasWidth - mSpriteGUISpecialStar.Width * scaleFactor * 1.6f), (int)(mSpriteGUISpecialStar.Width * scaleFactor * 0.9f), pulseColor, Font1, 1.0f*scaleFactor, 0);

                }

                // The board rectangle is centred the same way as the other boards and is what the
                // buttons and text below are placed against.
                Rectangle rectIngameMenu = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteGUIDisplayboard.Width * 0.5f * scaleFactor), (int)(mCanvasHeight * 0.5f - mSpriteGUIDisplayboard.Height * 0.5f * scaleFactor), (int)(mSpriteGUIDisplayboard.Width * scaleFactor), (int)(mSpriteGUIDisplayboard.Height * scaleFactor));

                spriteBatch.Draw(mSpriteGUIDisplayboard, rectIngameMenu, Color.White);
                // Two small buttons sit on either side of the board's centre line with a 0.2-width
                // gap. Their bottoms are half a button height above the board's bottom.
                rectButton[0] = new Rectangle((int)(rectIngameMenu.X + rectIngameMenu.Width * 0.5f - mSpriteGUIButtonSmall.Width * scaleFactor * 1.1f), (int)(rectIngameMenu.Y + rectIngameMenu.Height - mSpriteGUIButtonSmall.Height * 1.5f * scaleFactor), (int)(mSpriteGUIButtonSmall.Width * scaleFactor), (int)(mSpriteGUIButtonSmall.Height * scaleFactor));
                mSpriteMenuButtons[0] = mSpriteGUIButtonSmall;
                rectButton[1] = new Rectangle((int)(rectIngameMenu.X + rectIngameMenu.Width * 0.5f + mSpriteGUIButtonSmall.Width * scaleFactor*0.1f), (int)(rectIngameMenu.Y + rectIngameMenu.Height - mSpriteGUIButtonSmall.Height * 1.5f * scaleFactor), (int)(mSpriteGUIButtonSmall.Width * scaleFactor), (int)(mSpriteGUIButtonSmall.Height * scaleFactor));
                mSpriteMenuButtons[1] = mSpriteGUIButtonSmall;
                // These assignments replace whatever the screen put in slots 0 and 1 this frame.
                // Slot 1 is laid out even when messageBoxNumberButtons is 1.
                drawMenu(messageBoxNumberButtons, false);
                // The message text is centred 30% down the board.
                drawText(messageBoxText, (int)(rectIngameMenu.X + rectIngameMenu.Width * 0.5f), (int)(rectIngameMenu.Y + rectIngameMenu.Height * 0.3f), textColor2, Font2, 1.0f * scaleFactor, (int)(rectIngameMenu.Width * 0.9f));
                drawText(messageBoxButton1Text, (int)(rectButton[0].X + rectButton[0].Width * 0.5f), (int)(rectButton[0].Y + rectButton[0].Height * 0.5f), textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonSmall.Width * scaleFactor * 0.9f));
                // The second button label is drawn only when messageBoxNumberButtons is above 1.
                if (messageBoxNumberButtons > 1)
                {
                    drawText(messageBoxButton2Text, (int)(rectButton[1].X + rectButton[1].Width * 0.5f), (int)(rectButton[1].Y + rectButton[1].Height * 0.5f), textColor2, Font2, 1.0f * scaleFactor, (int)(mSpriteGUIButtonSmall.Width * scaleFactor * 0.9f));
                }
            }

            //and we are done
            spriteBatch.End();
            //////////////// for fading stuff we need another spritebatch
            if (gamestate == 100)
            {
                // The splash timer counts the Milliseconds component of the frame's elapsed time,
                // so it grows by roughly one frame length per Draw call.
                logoTimer += gameTime.ElapsedGameTime.Milliseconds;
                // Past 3000 ms the game switches to gamestate 0, shows ads and starts music 1
                // once. The splash is still drawn for this last frame below.
                if (logoTimer > 3000) 
                { 
                    gamestate = 0;
                    showAds(); //...show some ads
                    playMusic(1); //... play theme song
                }
                
                // The first batch has ended, so a new Begin is needed before the splash can be
                // drawn.
                spriteBatch.Begin();
                float alpha = 255;
                if (logoTimer > 2000)
                {
                    // Alpha stays at 255 for the first 2000 ms and then falls linearly over the
                    // next 1000. For example, logoTimer 2500 gives 255 * 0.5 = 127.5, which
                    // becomes 127 in the Color below.
                    alpha = 255 * (1 - ((logoTimer - 2000) / 1000.0f));
                }
                // All four channels carry the same value, so with the default blend the splash
                // fades toward the white clear colour instead of toward black.
                Color fadeColor = new Color((int)alpha, (int)alpha, (int)alpha, (int)alpha);
                // The splash is scaled to the viewport height. For example, a 720-high viewport
                // and a 1080-high image give ratio 0.667, so a 1920-wide image is drawn 1280 wide
                // and centred horizontally.
                float ratio = (float)(graphics.GraphicsDevice.Viewport.Height) / mSpriteSplashscreen.Bounds.Height;
                // The first batch already sent its sprites at End, so this Clear wipes them, and
                // in gamestate 100 only the splash remains on screen.
                base.GraphicsDevice.Clear(Color.White);
                spriteBatch.Draw(mSpriteSplashscreen, new Rectangle(graphics.GraphicsDevice.Viewport.Width / 2 - (int)(mSpriteSplashscreen.Bounds.Width / 2 * ratio), 0, (int)(mSpriteSplashscreen.Bounds.Width * ratio), graphics.GraphicsDevice.Viewport.Height), fadeColor);
                spriteBatch.End();
            }

            // base.Draw lets the framework draw any drawable game components after the sprite
            // batches.
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws a star strip with the rating in hundreds (500 = five stars), as the online list
        /// shows each level's rating and the level-cleared board the player's own.
        /// </summary>
        void drawStarContainer(Rectangle container, int rating)
        {
            // The container sprite is drawn first, so the stars lie on top of it.
            spriteBatch.Draw(mSpriteStarContainer, container, Color.White);
            // The first texture only sets the star size, and every star uses that size whichever
            // texture it ends up with.
            Texture2D starTexture = mSpriteStarActive;
            // The first star is placed 80% across the strip and centred on the strip's vertical
            // middle.
            Rectangle starRect = new Rectangle((int)(container.X + container.Width * 0.8f), (int)(container.Y + container.Height * 0.5f - starTexture.Height*0.5f*scaleFactor), (int)(starTexture.Width*scaleFactor), (int)(starTexture.Height*scaleFactor));
            // Stars are drawn right to left, starting with the highest threshold: the rightmost
            // star tests 400 and each step lowers the threshold by 100.
            var threshold = 400;
            for (int k = 0; k < 5; k++)
            {
                // A star is full above threshold + 75, half above threshold + 25, and empty
                // otherwise. For example, rating 350 makes the rightmost star empty, the next half
                // (350 > 325) and the three on the left full, which shows 3.5 stars.
                if (rating > threshold + 75) {
                    starTexture = mSpriteStarActive;
                }
                else if (rating > threshold + 25)
                {
                    starTexture = mSpriteStarHalf;
                }
                else
                {
                    starTexture = mSpriteStarInactive;
                }
                spriteBatch.Draw(starTexture, starRect, Color.White);
                threshold -= 100;
                // Each star moves 18.2% of the strip width to the left, so the five stars start at
                // 80%, 61.8%, 43.6%, 25.4% and 7.2% of the width.
                starRect = new Rectangle((int)(starRect.X -  container.Width * 0.182f), starRect.Y, starRect.Width, starRect.Height);
            }
        }
    }
}
