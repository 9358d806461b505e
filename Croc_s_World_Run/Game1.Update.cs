/*
 * Loads fonts and player textures, sets up runtime state, and runs the per-frame game logic for
 * the Game1 partial class. setFont chooses sprite fonts and text colours from the current UI
 * culture, and loadPlayerSprite fills the player's animation texture arrays for one character
 * type. initializeVars sizes tiles from the viewport, allocates the sprite pools and the object
 * grid, and then loads saved and world-map data. Update clamps the frame time, then works in a
 * fixed order through shared fields: menus, text-box results, list scrolling, player speed and
 * timer, tile animation, scrolling, collision, AI, movement, level completion and animation
 * frames. initializeVars must run before loadPlayerSprite because it creates imagePlayer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using System.Xml.Serialization;
using System.Globalization;
using Crocs_World_Run;

namespace Croc_s_World_Run
{
    public partial class Game1 : Game
    {

        /// <summary>
        /// Chooses fonts by the two-letter language of CurrentCulture. Japanese, Chinese, Greek and
        /// Russian get the tt fonts with coloured foreground and background colours, and bitmapFont
        /// is set true. Every other language gets Font1 to Font3 in white, and bitmapFont is false.
        /// The background colour fields are written only in the first branch, so in the second case
        /// they keep whatever they held before.
        /// </summary>
        private void setFont()
        {
            if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ja" || System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "zh" || System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "el" || System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru")
            {
                Font1 = Content.Load<SpriteFont>("ttfont1");
                textColor1 = Color.White;
                textColorBG1 = new Color(3, 82, 132);
                bitmapFont = true;
                // Only Chinese loads a separate second font; ja, el and ru share ttfont2.
                if (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "zh")
                {
                    Font2 = Content.Load<SpriteFont>("ttfont2zh");
              
                }
                else
                {
                    Font2 = Content.Load<SpriteFont>("ttfont2");
                }
                textColor2 = new Color(205, 250, 127);
                textColorBG2 = new Color(20, 93, 2);

                Font3 = Content.Load<SpriteFont>("ttfont3");
                textColor3 = Color.White;
                textColorBG3 = new Color(3, 82, 132);
            }
            else
            {
                textColor1 = Color.White;
                Font1 = Content.Load<SpriteFont>("Font1");
                bitmapFont = false;
                textColor2 = Color.White;
                Font2 = Content.Load<SpriteFont>("Font2");
                textColor3 = Color.White;
                Font3 = Content.Load<SpriteFont>("Font3");
            }

            // With DefaultCharacter set, SpriteFont draws and measures a space for any glyph the
            // font lacks instead of throwing, so text with unsupported characters still renders.
            Font1.DefaultCharacter = ' ';
            Font2.DefaultCharacter = ' ';
            // The negative spacing pulls Font2's glyphs 16 pixels closer together, in both
            // language branches.
            Font2.Spacing = -16f;
            Font3.DefaultCharacter = ' ';
        }

        /// <summary>
        /// Loads the animation textures for character type 0, 1 or 2 and records the type in
        /// characterLoaded, which Update reads to choose the walk speed. animFrame is reset first
        /// so the frame index starts inside the new arrays. Any other type only resets the frame
        /// and sets characterLoaded, leaving the arrays as they were. For types 1 and 2 each array
        /// holds two frame sets back to back: with n frames per set, slots 0 to n-1 come from the
        /// "1-" assets and slots n to 2n-1 from the "2-" assets.
        /// </summary>
        private void loadPlayerSprite(int type)
        {
            imagePlayer.animFrame = 0;
            characterLoaded = type;
            // Type 0 loads only eight walk frames as a single set; the idle, jump, swim and dead
            // textures are not touched.
            if (type == 0)
            {
                mSpritePlayerWalk = new Texture2D[8];
                imagePlayer.numberFramesWalk = 8;
                mSpritePlayerWalk[0] = Content.Load<Texture2D>("Croc_Character_Run_0001");
                mSpritePlayerWalk[1] = Content.Load<Texture2D>("Croc_Character_Run_0002");
                mSpritePlayerWalk[2] = Content.Load<Texture2D>("Croc_Character_Run_0003");
                mSpritePlayerWalk[3] = Content.Load<Texture2D>("Croc_Character_Run_0004");
                mSpritePlayerWalk[4] = Content.Load<Texture2D>("Croc_Character_Run_0005");
                mSpritePlayerWalk[5] = Content.Load<Texture2D>("Croc_Character_Run_0006");
                mSpritePlayerWalk[6] = Content.Load<Texture2D>("Croc_Character_Run_0007");
                mSpritePlayerWalk[7] = Content.Load<Texture2D>("Croc_Character_Run_0008");
            }


         
            else if (type == 1)
            {  // idle
                imagePlayer.numberFramesIdle=5;
                // Ten slots: five idle frames per set, two sets.
                mSpritePlayerIdle = new Texture2D[imagePlayer.numberFramesIdle * 2];
                mSpritePlayerIdle[0] = Content.Load<Texture2D>("playeridle1-1");
                mSpritePlayerIdle[1] = Content.Load<Texture2D>("playeridle1-2");
                mSpritePlayerIdle[2] = Content.Load<Texture2D>("playeridle1-3");
                mSpritePlayerIdle[3] = Content.Load<Texture2D>("playeridle1-4");
                mSpritePlayerIdle[4] = Content.Load<Texture2D>("playeridle1-5");
                mSpritePlayerIdle[5] = Content.Load<Texture2D>("playeridle2-1");
                mSpritePlayerIdle[6] = Content.Load<Texture2D>("playeridle2-2");
                mSpritePlayerIdle[7] = Content.Load<Texture2D>("playeridle2-3");
                mSpritePlayerIdle[8] = Content.Load<Texture2D>("playeridle2-4");
                mSpritePlayerIdle[9] = Content.Load<Texture2D>("playeridle2-5");

                // normal char
                imagePlayer.numberFramesJump=2;

                // Two jump frames per set; slots 0-1 hold set 1 and slots 2-3 hold set 2.
                mSpritePlayerJump = new Texture2D[imagePlayer.numberFramesJump * 2];
                mSpritePlayerJump[0] = Content.Load<Texture2D>("playerjump1-1");
                mSpritePlayerJump[1] = Content.Load<Texture2D>("playerjump1-2");
                mSpritePlayerJump[2] = Content.Load<Texture2D>("playerjump2-1");
                mSpritePlayerJump[3] = Content.Load<Texture2D>("playerjump2-2");

                imagePlayer.numberFramesWalk=8;
                
                // Sixteen slots for two sets of eight walk frames; slots 8 to 15 hold set 2.
                mSpritePlayerWalk = new Texture2D[imagePlayer.numberFramesWalk * 2];
                mSpritePlayerWalk[0] = Content.Load<Texture2D>("playerwalk1-1");
                mSpritePlayerWalk[1] = Content.Load<Texture2D>("playerwalk1-2");
                mSpritePlayerWalk[2] = Content.Load<Texture2D>("playerwalk1-3");
                mSpritePlayerWalk[3] = Content.Load<Texture2D>("playerwalk1-4");
                mSpritePlayerWalk[4] = Content.Load<Texture2D>("playerwalk1-5");
                mSpritePlayerWalk[5] = Content.Load<Texture2D>("playerwalk1-6");
                mSpritePlayerWalk[6] = Content.Load<Texture2D>("playerwalk1-7");
                mSpritePlayerWalk[7] = Content.Load<Texture2D>("playerwalk1-8");

                mSpritePlayerWalk[8] = Content.Load<Texture2D>("playerwalk2-1");
                mSpritePlayerWalk[9] = Content.Load<Texture2D>("playerwalk2-2");
                mSpritePlayerWalk[10] = Content.Load<Texture2D>("playerwalk2-3");
                mSpritePlayerWalk[11] = Content.Load<Texture2D>("playerwalk2-4");
                mSpritePlayerWalk[12] = Content.Load<Texture2D>("playerwalk2-5");
                mSpritePlayerWalk[13] = Content.Load<Texture2D>("playerwalk2-6");
                mSpritePlayerWalk[14] = Content.Load<Texture2D>("playerwalk2-7");
                mSpritePlayerWalk[15] = Content.Load<Texture2D>("playerwalk2-8");
                mSpritePlayerDead = Content.Load<Texture2D>("crocdead");

                // normal char
                imagePlayer.numberFramesSwim=6;
                mSpritePlayerSwim = new Texture2D[imagePlayer.numberFramesSwim * 2];
                // i runs from 1 to 6 because the asset names count from 1. i - 1 is the slot in
                // set 1, and adding numberFramesSwim puts the matching set-2 frame six slots
                // later; for example, i = 3 fills slots 2 and 8.
                for (int i = 1; i < imagePlayer.numberFramesSwim + 1; i++)
                {
                    mSpritePlayerSwim[i - 1] = Content.Load<Texture2D>("player1swim1-" + i);
                    mSpritePlayerSwim[i - 1 + imagePlayer.numberFramesSwim] = Content.Load<Texture2D>("player1swim2-" + i);
                }
            }

            else if (type == 2)
            {  // idle
                imagePlayer.numberFramesIdle=8;
                mSpritePlayerIdle = new Texture2D[imagePlayer.numberFramesIdle * 2];
                // Same two-set layout with eight idle frames: i = 8 fills slots 7 and 15.
                for (int i = 1; i < imagePlayer.numberFramesIdle + 1; i++)
                {
                    mSpritePlayerIdle[i - 1] = Content.Load<Texture2D>("player2idle1-" + i);
                    mSpritePlayerIdle[i - 1 + imagePlayer.numberFramesIdle] = Content.Load<Texture2D>("player2idle2-" + i);
                }
                
                imagePlayer.numberFramesJump=2;
                mSpritePlayerJump = new Texture2D[imagePlayer.numberFramesJump * 2];
                mSpritePlayerJump[0] = Content.Load<Texture2D>("player2jump1-1");
                mSpritePlayerJump[1] = Content.Load<Texture2D>("player2jump1-2");
                mSpritePlayerJump[2] = Content.Load<Texture2D>("player2jump2-1");
                mSpritePlayerJump[3] = Content.Load<Texture2D>("player2jump2-2");

                // Type 2 walks with 13 frames per set, 26 slots in all, and Update advances it at
                // 40 frames per second instead of 10.
                imagePlayer.numberFramesWalk=13;
                mSpritePlayerWalk = new Texture2D[imagePlayer.numberFramesWalk * 2];

                for (int i = 1; i < imagePlayer.numberFramesWalk + 1; i++)
                {
                    mSpritePlayerWalk[i - 1] = Content.Load<Texture2D>("player2walk1-" + i);
                    mSpritePlayerWalk[i - 1 + imagePlayer.numberFramesWalk] = Content.Load<Texture2D>("player2walk2-" + i);
                }
                mSpritePlayerDead = Content.Load<Texture2D>("roodead");

                imagePlayer.numberFramesSwim = 6;
                mSpritePlayerSwim = new Texture2D[imagePlayer.numberFramesSwim * 2];

                for (int i = 1; i < imagePlayer.numberFramesSwim + 1; i++)
                {
                    mSpritePlayerSwim[i - 1] = Content.Load<Texture2D>("player2swim1-" + i);
                    mSpritePlayerSwim[i - 1 + imagePlayer.numberFramesSwim] = Content.Load<Texture2D>("player2swim2-" + i);
                }
            }
        }

        /// <summary>
        /// Builds the runtime state Update relies on. It reads the viewport size, so
        /// graphics.GraphicsDevice must already exist. It ends by calling LoadGameData and
        /// loadWorldMapData, so both see the pools, the high-score objects and the object grid
        /// created above.
        /// </summary>
        private void initializeVars()
        {
            // Seeds from the hash of a new Guid, so each run gets a different random sequence.
            generator = new Random(Guid.NewGuid().GetHashCode());

            mCanvasWidth = graphics.GraphicsDevice.Viewport.Width;
            mCanvasHeight = graphics.GraphicsDevice.Viewport.Height;
            // Level tiles fit 13 rows into the viewport height and world-map tiles fit 11. For
            // example, a 768-pixel viewport gives tileWidth 59 and tileWidthWorld 69 after
            // truncation.
            tileWidth = (int)(mCanvasHeight / 13f);
            tileWidthWorld = (int)(mCanvasHeight / 11f);

            // sprite pools
            shot = new sprite[10];
            // Every slot in each pool gets a new sprite up front, so loops over a pool can read
            // fields such as visible without null checks.
            for (int n = 0; n < shot.Length; n++)
            {
                shot[n] = new sprite();
            }

            // There are 1024 object slots; the animation loop in Update visits all of them every
            // frame and skips the ones that are not visible.
            objects = new sprite[1024];
            for (int n = 0; n < objects.Length; n++)
            {
                objects[n] = new sprite();
            }

            debugObjects = new sprite[1024];
            for (int n = 0; n < debugObjects.Length; n++)
            {
                debugObjects[n] = new sprite();
            }

            particleClouds = new sprite[20];
            for (int n = 0; n < particleClouds.Length; n++)
            {
                particleClouds[n] = new sprite();
            }

            animatedItems = new sprite[20];
            for (int n = 0; n < animatedItems.Length; n++)
            {
                animatedItems[n] = new sprite();
            }

            particles = new sprite[255];
            for (int n = 0; n < particles.Length; n++)
            {
                particles[n] = new sprite();
            }

            // imagePlayer exists only from this point, so loadPlayerSprite must not run before
            // initializeVars.
            imagePlayer = new sprite();

            mSpriteMenuButtons = new Texture2D[50];
            mSpriteMenuIcons = new Texture2D[50];

            // Scale relative to a 1536-pixel reference height, doubled; for example, a 768-pixel
            // viewport gives 768 / 1536 * 2 = 1.0.
            scaleFactor = mCanvasHeight / 1536f * 2f;

            rectButton = new Rectangle[100];
            rectIcon = new Rectangle[100];
            rectOnscreenButton = new Rectangle[4];

            // While gamestate is 100, Update picks new promo spots every frame and skips
            // scrolling, collision and object AI, which all need gamestate below 50.
            gamestate = 100;
            // The water and star block animations start by stepping +1 GID per tick; Update flips
            // the sign at the ends of each range.
            waterDX = 1;
            starBlockDX = 1;
            // animDelta starts at +1, so the idle animation first counts upward.
            imagePlayer.animDelta = 1;

            hiscore_world1 = new HighScoreData();
            hiscore_world2 = new HighScoreData();

            adTimer = 300f;

            // One ObjectData is allocated per cell of the MAXWIDTH by MAXHEIGHT grid before the
            // loaders below run.
            layerObjectData = new ObjectData[MAXWIDTH, MAXHEIGHT];
            for (int x = 0; x < MAXWIDTH; x++)
            {
                for (int y = 0; y < MAXHEIGHT; y++)
                {
                    layerObjectData[x, y] = new ObjectData();
                }
            }

            // Initial drift of the menu background map; Update multiplies these by 20 per second,
            // giving 20 pixels per second horizontally and 16 vertically.
            worldOffsetDX = 1f;
            worldOffsetDY = 0.8f;

            lockNumberOfStars = new int[61];

            // Loading runs last, after every array it may fill exists.
            LoadGameData();
            loadWorldMapData();
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Runs once per frame. elapsed comes from mLastTime, which is written only at the very
        /// end, so every step in between sees the same value. Collision runs before object AI, and
        /// both run before player movement in the same frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            now = gameTime.TotalGameTime.TotalMilliseconds;
            // limit the frame step to 50 ms
            if (now - mLastTime > 50)
            {
                // Moving mLastTime forward caps elapsed at 0.05 s, so a stall or slow frame cannot
                // produce one large movement step; a 400 ms gap still yields elapsed = 0.05.
                mLastTime = now - 50;
            }
            // elapsed is in seconds and lies between 0 and 0.05.
            float elapsed = (float)((now - mLastTime) / 1000);

            adTimer -= elapsed;
            dragTime += elapsed;
            MoveWorldClouds(elapsed);

            // choose two different promo spots when returning to the blank screen or on start
            if ((oldMenustate != 0 && menustate == 0) || gamestate == 100)
            {
                // This runs on the single frame where menustate has just changed to 0 from another
                // value, since oldMenustate is updated right after, and on every frame while
                // gamestate is 100.
                promoSpot1 = generator.Next(4);
                promoSpot2 = generator.Next(4);
                // Next(4) yields 0 to 3. On a tie, spot 2 moves one ahead and a 4 wraps to 0
                // below, so 3 and 3 become 3 and 0 and the two spots always differ.
                if (promoSpot1 == promoSpot2)
                {
                    promoSpot2++;
                }
                if (promoSpot1 > 3)
                {
                    promoSpot1 = promoSpot1 % 4;
                }
                if (promoSpot2 > 3)
                {
                    promoSpot2 = promoSpot2 % 4;
                }
            }
            oldMenustate = menustate;

            // background world map drifting behind the menus
            if (gamestate == 0 && menustate < 10)
            {
                // With gamestate 0 and menustate below 10, the background map pans and reverses
                // direction when an offset passes 0 or the map size in pixels minus the canvas
                // size.
                worldOffsetX += worldOffsetDX * elapsed * 20f;
                // The right limit is the map width in pixels less one screen; 40 world tiles of 69
                // pixels on a 1366-pixel canvas bounce at 2760 - 1366 = 1394.
                if (worldOffsetX > tileWidthWorld * worldWidth - mCanvasWidth)
                {
                    worldOffsetDX = -1f;
                }
                else if (worldOffsetX < 0)
                {
                    worldOffsetDX = 1f;
                }

                worldOffsetY += worldOffsetDY * elapsed * 20f;
                if (worldOffsetY > tileWidthWorld * worldHeight - mCanvasHeight)
                {
                    worldOffsetDY = -0.8f;
                }
                else if (worldOffsetY < 0)
                {
                    worldOffsetDY = 0.8f;
                }
            }

            // world map
            if (gamestate == 0 && menustate == 10)
            {
                // Positions are saved before moveWorldObjects so the view is recentred only on
                // frames where the small croc actually moved. Its position is in tiles and is
                // converted to pixels with tileWidthWorld.
                float oldPosX = spriteSmallCroc.positionx;
                float oldPosY = spriteSmallCroc.positiony;
                moveWorldObjects(elapsed);
                if (oldPosX != spriteSmallCroc.positionx || oldPosY != spriteSmallCroc.positiony)
                {
                    setWorldMapCenter(spriteSmallCroc.positionx * tileWidthWorld, spriteSmallCroc.positiony * tileWidthWorld);
                }
            }

            // text input
            App app = (App)Application.Current;
            // Text-box results are polled here. The page sets textboxClosed and textboxText, and
            // each branch clears the flag, copies the text and hides the editor. While any of
            // these boxes is open, checkInput is skipped entirely, so game input waits until the
            // text arrives.
            if (menustate == 3 && textBoxSelectedLevel > 0)
            {
                if (app.textboxClosed)
                {
                    app.textboxClosed = false;
                    // textBoxSelectedLevel counts from 1 so that 0 can mean no box is open. The
                    // name goes to index textBoxSelectedLevel - 1 and is saved at once.
                    levelSelect[textBoxSelectedLevel - 1].name = app.textboxText;
                    app.gamePage.hideTextEdit();
                    textBoxSelectedLevel = 0;
                    saveSettingsData();
                }
            }
            else if (menustate == 8 && searchBoxMapIDOpen)
            {
                if (app.textboxClosed)
                {
                    app.textboxClosed = false;
                    searchBoxMapIDOpen = false;
                    searchStringMapID = app.textboxText;
                    app.gamePage.hideTextEdit();
                }
            }
            else if (menustate == 8 && searchBoxNameInputOpen)
            {
                if (app.textboxClosed)
                {
                    app.textboxClosed = false;
                    searchBoxNameInputOpen = false;
                    searchStringLevelname = app.textboxText;
                    app.gamePage.hideTextEdit();
                }
            }
            else
            {
                checkInput(elapsed);
            }

            // scrolling of the level lists
            if (menustate == 3 || menustate == 6)
            {
                // Lists in menus 3 and 6 scroll with inertia and stay frozen while a message box
                // or the loading screen shows. dragOffsetY is clamped at the bottom to the last
                // entry's Y minus 70% of the canvas; for the online list, the second-to-last entry
                // is used.
                if (showMessageBox == 0 && !showLoadingScreen)
                {
                    // The top limit is 30% of the canvas above zero; on a 768-pixel canvas the
                    // lowest offset is -230.4.
                    if (dragOffsetY < mCanvasHeight * -0.3f)
                    {
                        dragOffsetY = mCanvasHeight * -0.3f;
                    }

                    if (menustate == 3 && dragOffsetY > levelSelect[numberLevels].rect.Y - mCanvasHeight * 0.7f)
                    {
                        dragOffsetY = levelSelect[numberLevels].rect.Y - mCanvasHeight * 0.7f;
                    }
                    else if (menustate == 6 && levelSelectOnline != null && levelSelectOnline.Length > 1 && dragOffsetY > levelSelectOnline[levelSelectOnline.Length - 2].rect.Y - mCanvasHeight * 0.7f)
                    {
                        dragOffsetY = levelSelectOnline[levelSelectOnline.Length - 2].rect.Y - mCanvasHeight * 0.7f;
                    }

                    // The fling speed moves the offset by dragSpeedY * 20 per second and decays
                    // toward zero by 2.5% of the canvas height per second, stopping exactly at 0
                    // rather than crossing it. At 768 pixels it loses 19.2 per second, so a speed
                    // of 96 stops after 5 s.
                    if (dragSpeedY != 0)
                    {
                        dragOffsetY += dragSpeedY * elapsed * 20f;
                        if (dragSpeedY > 0)
                        {
                            dragSpeedY -= mCanvasHeight * 0.025f * elapsed;
                            if (dragSpeedY < 0)
                            {
                                dragSpeedY = 0;
                            }
                        }
                        else
                        {
                            dragSpeedY += mCanvasHeight * 0.025f * elapsed;
                            if (dragSpeedY > 0)
                            {
                                dragSpeedY = 0;
                            }
                        }
                    }
                }
            }

            // Clouds drift at 15 units per second in gamestate 0 and at 50 in every other state.
            if (gamestate == 0)
            {
                cloudPosX += elapsed * 15f;
            }
            else
            {
                cloudPosX += elapsed * 50f;
            }

            // player speed
            if (gamestate == 1)
            {
                // During play, wallJumpPossible forces status 1 and skips acceleration. Otherwise
                // dx grows by 1.5 per second up to maxSpeed 1. With status 3 the cap is not
                // applied; above maxSpeed the added and subtracted 1.5 * elapsed cancel, so dx
                // keeps its value.
                float maxSpeed = 1f;
                if (wallJumpPossible)
                {
                    imagePlayer.status = 1;
                }
                if (!wallJumpPossible)
                {
                    imagePlayer.dx += elapsed * 1.5f;
                    if (imagePlayer.status != 3 && imagePlayer.dx > maxSpeed)
                    {
                        imagePlayer.dx = maxSpeed;
                    }
                    if (imagePlayer.status == 3 && imagePlayer.dx > maxSpeed)
                    {
                        imagePlayer.dx -= elapsed * 1.5f;
                    }
                }
                // Status 0 always ends the step with dx 0, overriding the acceleration above in
                // the same frame.
                if (imagePlayer.status == 0)
                {
                    imagePlayer.dx = 0;
                }
            }

            // level timer
            if (gamestate == 1 && !endbossActive)
            {
                // The level timer pauses while an end boss is active; once it reaches zero, the
                // death animation starts.
                leveltime -= elapsed;
                if (leveltime <= 0)
                {
                    playerDieAnimation();
                }
            }

            // water and star block animation
            nextRubyUpdate -= elapsed;
            // Every 0.05 s, the on-screen water tiles in layer 2 and star-block tiles in layer 1
            // are rewritten with one shared GID per kind, which moves back and forth between the
            // first and last GID of its range.
            if (nextRubyUpdate < 0)
            {
                // Columns span only the screen plus one, capped at mapWidth; offsetX 300 with
                // tileWidth 59 starts at column 5.
                for (int x = (int)(offsetX / tileWidth); x < offsetX / tileWidth + mCanvasWidth / tileWidth + 1f && x < mapWidth; x++)
                {
                    for (int y = 0; y < mapHeight; y++)
                    {
                        if (getRawTileGID(x, y, 2) >= const_firstWater && getRawTileGID(x, y, 2) <= const_lastWater)
                        {
                            // The water GID is range-checked before each write, so a value one
                            // step outside is pulled back to the end and the direction flips. The
                            // increment happens once after the loops, so every water tile gets the
                            // same GID in a tick.
                            if (waterGID > const_lastWater)
                            {
                                waterGID = const_lastWater;
                                waterDX = -waterDX;
                            }
                            else if (waterGID < const_firstWater)
                            {
                                waterGID = const_firstWater;
                                waterDX = -waterDX;
                            }
                            setTileGID(x, y, 2, waterGID);
                        }
                    }
                }
                waterGID += waterDX;

                for (int x = (int)(offsetX / tileWidth); x < offsetX / tileWidth + mCanvasWidth / tileWidth + 1f && x < mapWidth; x++)
                {
                    // The row bounds are subtracted from mapHeight, so offsetY is measured upward
                    // from the bottom row, and only rows on screen are rewritten.
                    for (int y = (int)(mapHeight - (offsetY / tileWidth + mCanvasHeight / tileWidth)); y < mapHeight - offsetY / tileWidth; y++)
                    {
                        if (getRawTileGID(x, y, 1) >= const_firstStarBlock && getRawTileGID(x, y, 1) <= const_lastStarBlock)
                        {
                            setTileGID(x, y, 1, starBlockGID);
                        }
                    }
                }
                // Unlike water, the star GID is bounced right after the increment, so it stays
                // inside its range and the end value is written on two ticks in a row.
                starBlockGID += starBlockDX;
                if (starBlockGID > const_lastStarBlock)
                {
                    starBlockGID = const_lastStarBlock;
                    starBlockDX = -starBlockDX;
                }
                else if (starBlockGID < const_firstStarBlock)
                {
                    starBlockGID = const_firstStarBlock;
                    starBlockDX = -starBlockDX;
                }
                // Setting the timer to 0.05 instead of adding to it drops any leftover time, so at
                // most one tile update runs per frame.
                nextRubyUpdate = 0.05f;
            }

            // Scrolling, collision and object AI run only while gamestate is below 50, and
            // collision is also skipped while the player is hit.
            if (gamestate < 50)
            {
                scrollScreen(elapsed);
            }

            // fell out of the map
            if (gamestate == 1 && imagePlayer.positiony < -imagePlayer.height)
            {
                // Falling more than the player's height below y = 0 costs a life.
                loseLife();
            }

            if (!imagePlayer.hit && gamestate < 50)
            {
                collisionDetection(elapsed);
            }

            if (gamestate < 50)
            {
                objectAI(elapsed);
            }

            if (gamestate == 1)
            {
                movePlayer(elapsed);
            }

            moveShots(elapsed);
            moveAnimatedItems(elapsed);
            moveParticles(elapsed);
            moveParticleClouds(elapsed);

            // level end reached
            if (imagePlayer.positionx > mapWidth - 2.3f && gamestate == 1)
            {
                // positionx is in tiles, so the level ends 2.3 tiles before the right edge; with
                // mapWidth 200 that happens once it passes 197.7.
                playSound(8);
                // After test play from the editor, the player's motion and hit state are reset and
                // the editor is rebuilt; no results are recorded.
                if (editorMode)
                {
                    imagePlayer.mode = 0;
                    imagePlayer.dx = 0;
                    imagePlayer.dy = 0;
                    imagePlayer.hit = false;
                    editorComeFromMenu = true;
                    hideAds();
                    gamestate = (int)gameStates.editor;
                    editorCreateObjects();
                    processGamefield();
                }
                else
                {
                    gamestate = 4;
                    // World progress is kept for world levels only (levelObjID "1"); a custom
                    // level ("") is marked finished in its own file, an online level keeps
                    // neither. mLevel counts from 1. Stars and jewels are stored only when they
                    // beat the saved best, so replaying a level never lowers progress, and data is
                    // saved only when something changed.
                    if (levelObjID == "") setLevelFinished(mLevel);
                    if (levelObjID == "1" && levelSolved[mLevel - 1] < numberOfSpecialStars)
                    {
                        levelSolved[mLevel - 1] = numberOfSpecialStars;
                        CalculateTotalNumberOfSpecialStars();
                        saveSettingsData();
                    }
                    if (levelObjID == "1" && levelJewelsCollected[mLevel - 1] < jewelsCollected)
                    {
                        levelJewelsCollected[mLevel - 1] = jewelsCollected;
                        saveSettingsData();
                    }
                    showAds();
                    imagePlayer.dx = 0;
                    imagePlayer.dy = 0;
                }
            }

            // player animation
            if (!imagePlayer.hit || gamestate == 0)
            {
                // Player frames advance only while the player is not hit, except in gamestate 0.
                // Swim and walk frames wrap to 0, and idle frames bounce between 0.5 and
                // numberFramesIdle - 0.5.
                if (imagePlayer.mode == 1)
                {
                    // swimming
                    if (imagePlayer.dx != 0)
                    {
                        // Swim frames advance only while the player moves horizontally, at 10 per
                        // second; at rest the frame holds.
                        imagePlayer.animFrame += elapsed * 10f;
                    }
                    if (imagePlayer.animFrame >= imagePlayer.numberFramesSwim)
                    {
                        imagePlayer.animFrame = 0;
                    }
                    if (imagePlayer.animFrame < 0)
                    {
                        imagePlayer.animFrame = 0;
                    }
                }
                else if (imagePlayer.dx == 0 && imagePlayer.dy == 0)
                {
                    // idle
                    imagePlayer.animFrame += elapsed * imagePlayer.animDelta * 10f;
                    // With 5 idle frames, animFrame rises to 4.5, counts down below 0, then
                    // restarts at 0.5, so the animation plays forward and then back.
                    if (imagePlayer.animFrame > imagePlayer.numberFramesIdle - 0.5f)
                    {
                        imagePlayer.animDelta = -1;
                        imagePlayer.animFrame = imagePlayer.numberFramesIdle - 0.5f;
                    }
                    if (imagePlayer.animFrame < 0)
                    {
                        imagePlayer.animFrame = 0.5f;
                        imagePlayer.animDelta = 1;
                    }
                }
                else if (imagePlayer.dx != 0)
                {
                    // walking
                    if (characterLoaded == 1 || characterLoaded == 0)
                    {
                        // Characters 0 and 1 walk at 10 frames per second; any other type, such as
                        // type 2 with 13 frames, walks at 40.
                        imagePlayer.animFrame += elapsed * 10f;
                    }
                    else
                    {
                        imagePlayer.animFrame += elapsed * 40f;
                    }
                    if (imagePlayer.animFrame >= imagePlayer.numberFramesWalk)
                    {
                        imagePlayer.animFrame = 0;
                    }
                    if (imagePlayer.animFrame < 0)
                    {
                        imagePlayer.animFrame = 0;
                    }
                }
            }

            // object animation
            for (int i = 0; i < objects.Length; i++)
            {
                // Objects that are hidden, hit or have no frames are skipped. Jumpers and end
                // bosses in certain states get fixed frames or loop inside a sub-range. All other
                // objects advance at 1 / frameRate frames per second, so frameRate is seconds per
                // frame.
                if (!objects[i].visible || objects[i].numberFrames <= 0 || objects[i].hit)
                {
                    continue;
                }

                if (objects[i].typ == const_typeJumper && objects[i].status == 1)
                {
                    if (objects[i].dy < 0)
                    {
                        objects[i].animFrame = 9;
                    }
                    else
                    {
                        objects[i].animFrame = 8;
                    }
                }
                else if (objects[i].typ == const_typeEndBoss && objects[i].status == 10)
                {
                    // Boss status 10 loops frames 4 to just under 7; with frameRate 0.1 it
                    // advances 10 frames per second.
                    objects[i].animFrame += elapsed * (1f / objects[i].frameRate);
                    if (objects[i].animFrame >= 7)
                    {
                        objects[i].animFrame = 4;
                    }
                }
                else if (objects[i].typ == const_typeEndBoss && objects[i].status == 1)
                {
                    if (objects[i].dy > 0)
                    {
                        objects[i].animFrame = 8;
                    }
                    else if (objects[i].dy < 0)
                    {
                        objects[i].animFrame = 8;
                    }
                }
                else if (objects[i].typ == const_typeEndBoss3 && objects[i].status == 10)
                {
                    // Status 10 of this boss loops frames 11 to just under 18 and lifts any lower
                    // frame straight to 11.
                    objects[i].animFrame += elapsed * (1f / objects[i].frameRate);
                    if (objects[i].animFrame >= 18)
                    {
                        objects[i].animFrame = 11;
                    }
                    if (objects[i].animFrame < 11)
                    {
                        objects[i].animFrame = 11;
                    }
                }
                else
                {
                    objects[i].animFrame += elapsed * objects[i].animDelta * (1f / objects[i].frameRate);
                    // Non-mirrored objects wrap to 0 once past numberFrames. Mirrored ones restart
                    // at the last frame and count down, then turn upward again once below 0.
                    if (objects[i].animFrame > objects[i].numberFrames)
                    {
                        if (objects[i].animMirror)
                        {
                            objects[i].animFrame = objects[i].numberFrames - 1;
                            objects[i].animDelta = -1;
                        }
                        else
                        {
                            objects[i].animFrame = 0;
                        }
                    }
                    else if (objects[i].animFrame < 0 && objects[i].animMirror)
                    {
                        objects[i].animFrame = 0;
                        objects[i].animDelta = 1;
                    }
                }
            }

            // Storing now after all updates makes the next frame's elapsed equal to the time since
            // this frame ran.
            mLastTime = now;
            base.Update(gameTime);
        }
    }
}
