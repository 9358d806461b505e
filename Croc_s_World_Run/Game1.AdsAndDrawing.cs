/*
 * Ad and store requests are passed from Game1 to the page object held by the running App, and the
 * game world is drawn with the shared spriteBatch. World positions are kept in tile units with Y
 * growing upward, and each draw method converts them to screen pixels. X becomes position *
 * tileWidth - offsetX. Y becomes mCanvasHeight - position * tileWidth + offsetY, which flips the
 * axis and applies the camera. Several draw methods write the chosen sprite's size back into the
 * player, object, particle and shot records, so those sizes follow the last drawn frame. The draw
 * calls need a SpriteBatch Begin that is still open, which these methods do not start themselves.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Diagnostics;
using Windows.UI.Xaml;
using Windows.ApplicationModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Serialization;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Croc_s_World_Run
{
    public partial class Game1 : Game
    {
        #region Check ad timer
        void checkAdTimer()
        {
        }
        #endregion

        #region Menu touches

        #endregion

        #region Get current application version string in format xx.xx.xx.xx

        public string GetApplicationVersion()
        {
            PackageVersion version = Package.Current.Id.Version;
            return String.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
        }

        /// <summary>
        /// Counts the runs. On every fifth run the store's rating page is opened, until the
        /// player has been sent there once.
        /// </summary>
        private void rateGame()
        {
            // The counter goes up before the test, so the 5th, 10th and 15th calls pass the modulo
            // check until alreadyRated is set.
            timesRun++;
            if (!alreadyRated && timesRun % 5 == 0)
            {
                // The local flag and the App-level gameRated flag are both set before the launch,
                // so the store page is not requested again even if the launch fails.
                alreadyRated = true;
                ((App)Windows.UI.Xaml.Application.Current).gameRated = true;
                // The launch is not awaited, so the method carries on to saving while the store is
                // still opening. The review URI is built from the package family name.
                Windows.System.Launcher.LaunchUriAsync(new Uri("ms-windows-store://review/?PFN=" + Package.Current.Id.FamilyName));
            }
            // Settings are saved on every call, not only when the store is opened, so the run
            // count is kept between sessions.
            saveSettingsData();
        }

        #region Inline advertising controls
        /// <summary>
        /// Each of these wrappers casts Application.Current to App. If the current application is
        /// some other type, the cast throws InvalidCastException.
        /// </summary>
        private void hideAds()
        {
            ((App)Windows.UI.Xaml.Application.Current).gamePage.hideAds();
        }
        private void showAds()
        {
            ((App)Windows.UI.Xaml.Application.Current).gamePage.showAds();
        }
        #endregion

        #region Fullscreen ad = video + rewarded video
        private void fetchRewardedAd()
        {
            ((App)Windows.UI.Xaml.Application.Current).gamePage.fetchRewardedAd();
        }
        /// <summary>
        /// The method is async void, so callers get control back at the first await and cannot
        /// observe when it finishes or whether it fails.
        /// </summary>
        private async void showInterstitialAd()
        {
            Debug.WriteLine("starting to show interstitial add, waiting for application to pause video");
            // The 500 ms pause comes before any audio or banner change. The debug line says this
            // gives the application time to pause video first.
            await Task.Delay(500);            

            // Stop all game audio
            string lastbackgroundaudio = backgroundaudio;
            // Music volume is forced to 0 for the ad and set back to 1.0 afterwards. Any volume
            // the player had before is not kept.
            VolumeMusic = 0f;

            // make sure banner is hidden
            ((App)Windows.UI.Xaml.Application.Current).gamePage.hideBanner();
            // An empty backgroundaudio means no track was playing. The flag records this so that
            // no track is put back after the ad.
            bool wasSilent = false;
            if (backgroundaudio == "")
            {
                wasSilent = true;
            }
            backgroundaudio = "";

            // Display advertisement
            ((App)Windows.UI.Xaml.Application.Current).gamePage.showInterstitial();
                        
            // Continue playing all game audio
            VolumeMusic = 1.0f;
            // Only a track that was playing before the ad is restored. This runs as soon as
            // showInterstitial returns.
            if (!wasSilent)
            {
                backgroundaudio = lastbackgroundaudio;
            }
        }
        /// <summary>
        /// Passes the request straight to the page's rewarded-ad player. No audio or banner
        /// handling is done here, unlike showInterstitialAd.
        /// </summary>
        private void showRewardedAd()
        {
            ((App)Windows.UI.Xaml.Application.Current).gamePage.vunglePlayRewardedAd();
        }
        #endregion
        #endregion

        /// <summary>
        /// Draws white 2-pixel outlines over the collision rectangles of the player and of every
        /// visible object, then a white circle marker for each visible debug object. Rectangles
        /// from getPlayerRect and getObjectRect are in world pixels with Y upward. Only the camera
        /// offset is removed here, and DrawRectangle flips Y afterwards.
        /// </summary>
        void drawDebugStuff()
        {
            // collision detection player
            DrawRectangle(
                new Microsoft.Xna.Framework.Rectangle((int)(getPlayerRect().X - offsetX),
                (int)(getPlayerRect().Y - offsetY),
                getPlayerRect().Width,
                getPlayerRect().Height),
                2,
                Microsoft.Xna.Framework.Color.White);

            // collision detection active objects visible
            for (int i = 0; i < (objects.Length); i++)
            {
                // Only visible objects get an outline, so hidden slots in the objects array are
                // skipped.
                if (objects[i].visible == true)
                {
                    DrawRectangle(
                    new Microsoft.Xna.Framework.Rectangle((int)(getObjectRect(i).X - offsetX),
                    (int)(getObjectRect(i).Y - offsetY),
                    getObjectRect(i).Width,
                    getObjectRect(i).Height),
                    2,
                    Microsoft.Xna.Framework.Color.White);
                }
            }
            // This loop counts to objects.Length but reads debugObjects, so debugObjects needs at
            // least as many entries as objects or an IndexOutOfRangeException follows.
            for (int i = 0; i < (objects.Length); i++)
            {
                if (debugObjects[i].visible == true)
                {
                    // The Y position here is mCanvasHeight - positiony * tileWidth + offsetY.
                    // This is already screen space, so it does not go through DrawRectangle.
                    spriteBatch.Draw(mSpriteGUIWhiteCircle,
                        new Microsoft.Xna.Framework.Rectangle((int)(debugObjects[i].positionx * tileWidth - offsetX),
                        (int)(mCanvasHeight - debugObjects[i].positiony * tileWidth + offsetY),
                        (int)(mSpriteGUIWhiteCircle.Width * scaleFactor),
                        (int)(mSpriteGUIWhiteCircle.Height * scaleFactor)),
                        Microsoft.Xna.Framework.Color.White);
                }
            }
            
        }

        /// <summary>
        /// Takes a rectangle whose Y is measured from the bottom of the canvas. It flips that to a
        /// top-left origin with Y' = mCanvasHeight - Y - Height, then stretches the pixel texture
        /// into four bars. With canvas height 480, Y 100 and height 50, the top edge lands at 330.
        /// The right and bottom bars are moved inward by the thickness, so the border stays inside
        /// the rectangle and the corners overlap.
        /// </summary>
        void DrawRectangle(Rectangle rectangleToDraw, int thicknessOfBorder, Microsoft.Xna.Framework.Color borderColor)
        {
            // Revert Y to phone specific Y with 0/0 bottom left corner
            rectangleToDraw = new Rectangle(rectangleToDraw.X, mCanvasHeight - rectangleToDraw.Y - rectangleToDraw.Height, rectangleToDraw.Width, rectangleToDraw.Height);

            //// Draw top line
            spriteBatch.Draw(pixel, new Rectangle(rectangleToDraw.X, rectangleToDraw.Y, rectangleToDraw.Width, thicknessOfBorder), borderColor);
            //// Draw left line
            spriteBatch.Draw(pixel, new Rectangle(rectangleToDraw.X, rectangleToDraw.Y, thicknessOfBorder, rectangleToDraw.Height), borderColor);
            //// Draw right line
            spriteBatch.Draw(pixel, new Rectangle((rectangleToDraw.X + rectangleToDraw.Width - thicknessOfBorder),
                            rectangleToDraw.Y, thicknessOfBorder, rectangleToDraw.Height), borderColor);
            //// Draw bottom line
            spriteBatch.Draw(pixel, new Rectangle(rectangleToDraw.X,
                            rectangleToDraw.Y + rectangleToDraw.Height - thicknessOfBorder,
                            rectangleToDraw.Width, thicknessOfBorder), borderColor);
        }
        /// <summary>
        /// Draws the first numberItems menu buttons, and their icons if asked. buttonPressed is
        /// 1-based with 0 meaning none pressed. rectButton, mSpriteMenuButtons and, with icons,
        /// rectIcon and mSpriteMenuIcons each need at least numberItems entries.
        /// </summary>
        void drawMenu(int numberItems, bool withObjects=false)
        {
            numberOfMenuItems = numberItems;
            for (int i = 0; i < (numberItems); i++)
            {
                // The pressed button is compared as buttonPressed - 1, so buttonPressed 3 enlarges
                // the item at index 2.
                if (buttonPressed != 0 && i == buttonPressed - 1)
                {
                    // The pressed button grows to 110% and is moved back by 5% on each side, so it
                    // stays centred. A 200 x 80 button at (100, 50) becomes 220 x 88 at (90, 46).
                    Microsoft.Xna.Framework.Rectangle pressedRect = new Microsoft.Xna.Framework.Rectangle((int)(rectButton[i].X - rectButton[i].Width * 0.05f),
                                (int)(rectButton[i].Y - rectButton[i].Height * 0.05f), (int)(rectButton[i].Width * 1.1f), (int)(rectButton[i].Height * 1.1f));
                    spriteBatch.Draw(mSpriteMenuButtons[i],
                        pressedRect, Microsoft.Xna.Framework.Color.White);
                    // An icon rectangle with X equal to 0 counts as "no icon", so an icon placed
                    // exactly at the left edge would never be drawn.
                    if (withObjects == true && rectIcon[i].X != 0)
                    {
                        Microsoft.Xna.Framework.Rectangle pressedIconRect = new Microsoft.Xna.Framework.Rectangle(
                           (int)(rectIcon[i].X - rectIcon[i].Width * 0.05f),
                                   (int)(rectIcon[i].Y - rectIcon[i].Height * 0.05f), (int)(rectIcon[i].Width * 1.1f), (int)(rectIcon[i].Height * 1.1f));
                        spriteBatch.Draw(mSpriteMenuIcons[i],
                            pressedIconRect,
                            Microsoft.Xna.Framework.Color.White);
                    }
                }
                else
                {
                    spriteBatch.Draw(mSpriteMenuButtons[i],
                        rectButton[i], Microsoft.Xna.Framework.Color.White);
                    if (withObjects == true && rectIcon[i].X != 0)
                    {
                        spriteBatch.Draw(mSpriteMenuIcons[i],
                            rectIcon[i],
                            Microsoft.Xna.Framework.Color.White);
                    }
                }
            }
        }
        /// <summary>
        /// Lays out the HUD in screen pixels, with the scaled width of the lives sprite as the
        /// unit. All icons share one top row at 0.05 units and their numbers a row at 0.9 units.
        /// With a 100-pixel lives sprite and scaleFactor 1, lives sits at x 10 and the timer at x
        /// 130. The star and the diamond sit 330 and 210 pixels in from the right edge, and their
        /// counters are placed with the same unit.
        /// </summary>
        void drawHUD()
        {
            // lives
            spriteBatch.Draw(mSpriteGUILives, new Microsoft.Xna.Framework.Rectangle((int)(mSpriteGUILives.Width * scaleFactor * 0.1f),
                (int)(mSpriteGUILives.Width * scaleFactor * 0.05f),
                (int)(mSpriteGUILives.Width * scaleFactor),
                (int)(mSpriteGUILives.Height * scaleFactor)), Microsoft.Xna.Framework.Color.White);
            
            // level timer
            spriteBatch.Draw(mSpriteGUITime, 
                new Microsoft.Xna.Framework.Rectangle((int)(mSpriteGUILives.Width * scaleFactor * 1.3f),
                (int)(mSpriteGUILives.Width * scaleFactor * 0.05f),
                (int)(mSpriteGUITime.Width * scaleFactor),
                (int)(mSpriteGUITime.Height * scaleFactor)), Microsoft.Xna.Framework.Color.White);

            // level special star
            spriteBatch.Draw(mSpriteGUISpecialStar, 
                new Microsoft.Xna.Framework.Rectangle((int)(mCanvasWidth - mSpriteGUILives.Width * scaleFactor * 3.3f),
                (int)(mSpriteGUILives.Width * scaleFactor * 0.05f),
                (int)(mSpriteGUISpecialStar.Width * scaleFactor),
                (int)(mSpriteGUISpecialStar.Height * scaleFactor)), Microsoft.Xna.Framework.Color.White);

            // diamonds 
            spriteBatch.Draw(mSpriteGUIDiamond, 
                new Microsoft.Xna.Framework.Rectangle((int)(mCanvasWidth - mSpriteGUILives.Width * scaleFactor * 2.1f),
                (int)(mSpriteGUILives.Width * scaleFactor * 0.05f),
                (int)(mSpriteGUIDiamond.Width * scaleFactor),
                (int)(mSpriteGUIDiamond.Height * scaleFactor)), Microsoft.Xna.Framework.Color.White);
            
            // button menu
            rectButtonSettings = new Microsoft.Xna.Framework.Rectangle((int)(mCanvasWidth - mSpriteGUIButtonMenu.Width * scaleFactor * 1.2f),
                (int)(mSpriteGUIButtonMenu.Width * scaleFactor * 0.1f),
                (int)(mSpriteGUIButtonMenu.Width * scaleFactor),
                (int)(mSpriteGUIButtonMenu.Height * scaleFactor));

            // rectButtonSettings is rebuilt on every HUD draw and kept in a field, so the stored
            // rectangle always matches where the menu button was last drawn at the current scale.
            spriteBatch.Draw(mSpriteGUIButtonMenu, rectButtonSettings,
                Microsoft.Xna.Framework.Color.White);

            // draw shield if active
            if (imagePlayer.hasInvincibleShield == true)
            {
                // The shield is drawn at the player's screen X, raised by 1.5 times the scaled
                // height of the first idle frame. It therefore floats above the player whatever
                // frame is shown.
                Microsoft.Xna.Framework.Rectangle shieldRect = new Microsoft.Xna.Framework.Rectangle((int)(imagePlayer.positionx * tileWidth - offsetX),
                    (int)(mCanvasHeight - imagePlayer.positiony * tileWidth + offsetY - mSpritePlayerIdle[0].Height * 1.5f * scaleFactor),
                    (int)(mSpriteGUIShield.Width * scaleFactor),
                    (int)(mSpriteGUIShield.Height * scaleFactor));

                spriteBatch.Draw(mSpriteGUIShield, shieldRect, Microsoft.Xna.Framework.Color.White);

                // shield time
                drawText(((int)imagePlayer.invincibleTimer).ToString(), (int)(shieldRect.X + shieldRect.Width * 0.5f), (int)(shieldRect.Y + shieldRect.Height * 0.5f), textColor1, Font1, 1.0f * scaleFactor, 0);
            }
            
            // number of lives
            int showLivesCount = lives;
            // Only the displayed value is clamped, so a negative lives count shows as 0 while the
            // lives field itself is left unchanged.
            if (showLivesCount < 0)
            {
                showLivesCount = 0;
            }
            // The shield timer and level time are cast to int for display, which truncates, so 4.9
            // seconds shows as 4.
            drawText(showLivesCount.ToString(), 
                (int)(mSpriteGUILives.Width * scaleFactor * 0.6f), 
                (int)(mSpriteGUILives.Width * scaleFactor * 0.9f),                
                textColor1, Font1, 1.0f*scaleFactor, 0);

            // number of level timer in seconds
            drawText(((int)leveltime).ToString(), 
                (int)(mSpriteGUILives.Width * scaleFactor * 1.8f),
                (int)(mSpriteGUILives.Width * scaleFactor * 0.9f),
                textColor1, Font1, 1.0f * scaleFactor, 0);

            // number of special stars collected
            drawText(numberOfSpecialStars.ToString(),
                (int)(mCanvasWidth - mSpriteGUILives.Width * scaleFactor * 2.8f),
                (int)(mSpriteGUILives.Width * scaleFactor * 0.9f),
                textColor1, Font1, 1.0f * scaleFactor, 0);

            // number of diamonds
            drawText(bonus.ToString(), (int)(mCanvasWidth - mSpriteGUILives.Width * scaleFactor * 1.6f), (int)(mSpriteGUILives.Width * scaleFactor * 0.9f),
                textColor1, Font1, 1.0f * scaleFactor, 0);

        }
        /// <summary>
        /// Scans 20 fixed slots, so animatedItems needs at least 20 entries. Unlike the other draw
        /// methods, positions are used directly as screen pixels, with no tileWidth scaling and no
        /// camera offset.
        /// </summary>
        void drawAnimatedItems()
        {
            for (int i = 0; i < (20); i++)
            {
                if (animatedItems[i].visible == true)
                {
                    // Type 2 uses the first frame of object sheet row 40, and every other type
                    // uses row 0. The size always comes from row 0, so a type 2 sprite with a
                    // different size is stretched to it.
                    Microsoft.Xna.Framework.Graphics.Texture2D currentFrameSprite = mSpriteObjects[0, 0];
                    if (animatedItems[i].typ == 2)
                    {
                        currentFrameSprite = mSpriteObjects[40, 0];
                    }
                    // Sizes come from mSpriteObjects[0, 0] whichever texture was chosen above.
                    spriteBatch.Draw(currentFrameSprite,
                        new Microsoft.Xna.Framework.Rectangle((int)animatedItems[i].positionx, (int)animatedItems[i].positiony,
                        (int)(mSpriteObjects[0,0].Width * scaleFactor),
                        (int)(mSpriteObjects[0,0].Height * scaleFactor)), Microsoft.Xna.Framework.Color.White);
                }
            }
        }
        /// <summary>
        /// Chooses the player frame, updates the player's size in tiles from that frame, and draws
        /// it with flicker, flip and slope offsets. While the game state is 50 or higher, an editor
        /// arrow is also drawn.
        /// </summary>
        void drawPlayer(GameTime gameTime)
        {
            Microsoft.Xna.Framework.Graphics.Texture2D currentFrameSprite = mSpritePlayerIdle[0];

            int offset = 0;

            // adjust color when player is invinceable
            Microsoft.Xna.Framework.Color animatedColor = Microsoft.Xna.Framework.Color.White;

            // Helmet frames sit after the plain frames in each array, so offset 1 adds that
            // animation's frame count. Walk frame 3 with 8 walk frames becomes index 11.
            if (imagePlayer.hasHelmet)
            {
                offset = 1;
            }
            // Being hit overrides every movement and mode choice, and the dead frame is drawn.
            if (imagePlayer.hit)
            {
                currentFrameSprite = mSpritePlayerDead;
            }
            else
            {
                // Mode 1 always uses the swim frames, indexed by animFrame.
                if (imagePlayer.mode != 1) // normal
                {
                    // The jump frames are used only when there is vertical movement and the player
                    // is neither on a platform (standingOnPlatform of -1) nor on a slope.
                    if (imagePlayer.dy != 0 && imagePlayer.standingOnPlatform == -1 && imagePlayer.isOnSlope == false)
                    {
                        // A negative dy picks jump frame 1 and any positive dy picks frame 0, both
                        // shifted by the helmet offset.
                        if (imagePlayer.dy < 0)
                        {
                            currentFrameSprite = mSpritePlayerJump[1 + offset * imagePlayer.numberFramesJump];
                        }
                        else
                        {
                            currentFrameSprite = mSpritePlayerJump[0 + offset * imagePlayer.numberFramesJump];
                        }
                    }
                    else if (imagePlayer.dx == 0 && imagePlayer.dy == 0)
                    {
                        // If dy is nonzero but the player is on a platform or slope with dx 0,
                        // none of these branches match. The sprite then stays at idle frame 0
                        // without the helmet offset.
                        currentFrameSprite = mSpritePlayerIdle[(int)imagePlayer.animFrame + offset * imagePlayer.numberFramesIdle];
                    }
                    else if (imagePlayer.dx != 0)
                    {
                        currentFrameSprite = mSpritePlayerWalk[(int)imagePlayer.animFrame + offset * imagePlayer.numberFramesWalk];
                       
                    }
                }
                else
                {
                    currentFrameSprite = mSpritePlayerSwim[(int)imagePlayer.animFrame + offset * imagePlayer.numberFramesSwim];
                }
            }

            // The width is stored in tiles: a 100-pixel frame at scaleFactor 1 and tileWidth 50
            // gives 2.0.
            imagePlayer.width = currentFrameSprite.Width * scaleFactor / tileWidth;
            // Height uses 90% of the frame height, in tiles. A 150-pixel frame gives 2.7, which
            // the next check caps at 2.2.
            imagePlayer.height = currentFrameSprite.Height * scaleFactor * 0.9f / tileWidth;
            if (imagePlayer.height > 2.2f)
            {
                imagePlayer.height = 2.2f;
            }

            // playerWidth keeps 82% of the drawn width, so this value is narrower than the sprite.
            playerWidth = imagePlayer.width * 0.82f;

            Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
            if (imagePlayer.flipX)
            {
                spriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
            }
            
            float extraY;
            float extraX;
            // While invincible, one random value from 0 to 254 is used for all four colour
            // channels on each frame. The player therefore flickers between dark, see-through and
            // nearly full brightness.
            if (imagePlayer.invincibleTimer > 0)
            {
                int flickerValue = generator.Next(255);
                animatedColor = new Microsoft.Xna.Framework.Color(flickerValue, flickerValue, flickerValue, flickerValue);
            }

            
            // extraY is in tiles and is subtracted from positiony, so the 0.15 slope value draws
            // the sprite lower by 0.15 tile.
            extraY = 0;
            if (imagePlayer.isOnSlope == true)
            {
                extraY = 0.15f;
            }

            // extraX shifts the sprite left in tiles and extraY lowers it on slopes. Character 2
            // gets its own offsets, which depend on facing because its art is not centred.
            extraX = 0.1f;
            if (characterLoaded == 2) // police
            {
                extraY += 0.05f;
                extraX = -0.1f;
                if (imagePlayer.flipX)
                {
                    extraX = 0.3f;
                }
            }

            // positiony marks the sprite's bottom edge, so the frame height is subtracted to get
            // the top. With positiony 3, extraY 0, tileWidth 50, canvas height 480, offsetY 0 and
            // a 100-pixel frame, the top is 480 - 150 - 100 = 230.
            spriteBatch.Draw(currentFrameSprite,
                new Microsoft.Xna.Framework.Rectangle((int)((imagePlayer.positionx - extraX) * tileWidth - offsetX),
                (int)(mCanvasHeight - (imagePlayer.positiony - extraY) * tileWidth + offsetY - currentFrameSprite.Height * scaleFactor),
                (int)(currentFrameSprite.Width * scaleFactor),
                (int)(currentFrameSprite.Height * scaleFactor)), null,
                animatedColor,
                0.0f, new Microsoft.Xna.Framework.Vector2(0, 0), spriteEffect, 0);
            // Game states of 50 and above show a 100 x 100 scaled arrow one tile right of and one
            // tile above the player sprite.
            if (gamestate >= 50)
            {
                spriteBatch.Draw(mSpriteEditorDirectionalArrow,
                new Microsoft.Xna.Framework.Rectangle((int)((imagePlayer.positionx + 1 - extraX) * tileWidth - offsetX),
                (int)(mCanvasHeight - (imagePlayer.positiony - 1 - extraY) * tileWidth + offsetY - currentFrameSprite.Height * scaleFactor),
                (int)(100 * scaleFactor),
                (int)(100 * scaleFactor)),
                 Microsoft.Xna.Framework.Color.White);                
            }
        }
        /// <summary>
        /// Draws every visible object on the given layer and works out its frame, size, flip and
        /// opacity. Objects of type const_typeFireball pass the layer test on every call. Inside
        /// their branch, only layer 2 draws the anchor and only layer 3 draws the chain and editor
        /// arrows.
        /// </summary>
        void drawObjects(int layer)
        {
            Microsoft.Xna.Framework.Graphics.Texture2D currentSprite = mSpriteObjects[0, 0]; // object type 1 first frame

            for (int i = 0; i < (objects.Length); i++)
            {
                if (objects[i].visible == true)
                {                    
                    // Because of the const_typeFireball clause, that type is processed on each
                    // layer pass, and its layer field is not checked.
                    if (objects[i].layer == layer || objects[i].typ == const_typeFireball) // draw on right layer only
                    {
                        int moreFrames = 0;
                        
                        // moreFrames moves the frame index into a later block of the sprite row
                        // for some boss states. For type 27, status 1 adds 8 and status 10 adds
                        // 16.
                        if (objects[i].isEndBoss != true && objects[i].typ == const_typeEndBoss)
                        {
                            // do nothing, single door
                        }
                        else if (objects[i].isEndBoss == true && (objects[i].typ == const_typeEndBoss2))
                        {
                            // local boss door is now 8 frames (1-2-3-4-5-6-1-2)
                            if (objects[i].status == 10)
                            {
                                moreFrames = 8;
                            }
                        }
                        else if (objects[i].isEndBoss == true && (objects[i].typ == 27))
                        {
                            if (objects[i].status == 1)
                            {
                                moreFrames = 8;
                            }
                            if (objects[i].status == 10)
                            {
                                moreFrames = 16;
                            }
                        }

                        // Object types are 1-based and sprite rows 0-based, so type 5 reads row 4.
                        // animFrame plus moreFrames has to stay within that row's frames.
                        currentSprite = mSpriteObjects[objects[i].typ - 1, (int)objects[i].animFrame + moreFrames];
                        if (objects[i].hit == true)
                        {
                            // A hit object shows its killFrame instead, unless killFrame is 0,
                            // which keeps the normal animation frame.
                            if (objects[i].killFrame != 0)
                            {
                                currentSprite = mSpriteObjects[objects[i].typ - 1, objects[i].killFrame];
                            }
                        }
                        // Width and height are written back in tiles from the chosen frame, so
                        // they follow the current animation frame.
                        objects[i].width = currentSprite.Width * scaleFactor / tileWidth;
                        objects[i].height = currentSprite.Height * scaleFactor / tileWidth;

                        Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
                        // Spikeballs and platforms are never flipped horizontally. Other objects
                        // face the way dx points and keep their last facing when dx is 0.
                        if (objects[i].typ == const_typeSpikeball || objects[i].typ == const_typePlatform)
                        {
                            objects[i].flipX = false;
                        }
                        else if (objects[i].dx < 0)
                        {
                            objects[i].flipX = true;
                        }
                        else if (objects[i].dx > 0)
                        {
                            objects[i].flipX = false;
                        }
                        if (objects[i].flipX == true)
                        {
                            spriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
                        }
                        // flipY replaces the effect rather than adding to it, so an object with
                        // both flags is only flipped vertically.
                        if (objects[i].flipY == true)
                        {
                            spriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipVertically;
                        }

                        Microsoft.Xna.Framework.Color opacity = Microsoft.Xna.Framework.Color.White;
                        // An opacity of 0 means fully opaque. Any other value from 1 to 255 scales
                        // all four channels equally, so 128 gives about half opacity.
                        if (objects[i].opacity != 0)
                        {
                            opacity = new Microsoft.Xna.Framework.Color(objects[i].opacity / 255f, objects[i].opacity / 255f, objects[i].opacity / 255f, objects[i].opacity / 255f);
                        }

                        // Type 12 takes its drawn height from length in tiles rather than from the
                        // sprite. The source rectangle keeps the texture width and takes length /
                        // scaleFactor pixels of height.
                        if (objects[i].typ == 12) // Platform Long
                        {

                            // Rotation is applied around the anchor point, given as a fraction of
                            // the texture size. An anchor of 0.5, 0.5 spins the object around its
                            // centre.
                            spriteBatch.Draw(currentSprite,
                                new Microsoft.Xna.Framework.Rectangle(
                                (int)(objects[i].positionx * tileWidth - offsetX),
                                (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY),
                                (int)(objects[i].width * tileWidth),
                                (int)(objects[i].length * tileWidth)),
                                new Rectangle(0, 0, currentSprite.Width, (int)(objects[i].length / scaleFactor)),
                                opacity,
                                (float)DegreesToRadians(objects[i].degrees),
                                new Microsoft.Xna.Framework.Vector2(objects[i].anchorPointx * currentSprite.Width, 
                                objects[i].anchorPointy * currentSprite.Height),
                                spriteEffect, 0);
                        }
                        else if (objects[i].typ == const_typeFireball) // Rope
                        {
                            // Rope Anchor
                            if (layer == 2)
                            {
                                // The anchor uses the same tile-to-screen mapping as other objects
                                // but is drawn unrotated.
                                spriteBatch.Draw(currentSprite,
                                    new Microsoft.Xna.Framework.Rectangle(
                                    (int)(objects[i].positionx * tileWidth - offsetX),
                                    (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY),
                                    (int)(objects[i].width * tileWidth),
                                    (int)(objects[i].height * tileWidth)),
                                    null,
                                    opacity,
                                    0.0f,
                                    new Microsoft.Xna.Framework.Vector2(objects[i].anchorPointx * currentSprite.Width,
                                    objects[i].anchorPointy * currentSprite.Height),
                                    spriteEffect, 0);
                            }

                            // The chain starts at the centre of the object's tile: half a tile
                            // right and half a tile up from its grid corner.
                            double x = objects[i].positionx * tileWidth + tileWidth * 0.5f - offsetX;
                            double y = mCanvasHeight - objects[i].positiony * tileWidth - tileWidth* 0.5f + offsetY;

                            // The rotate handle is placed at the chain's midpoint, (length - 1) /
                            // 2 segments along the direction. It is recalculated on each layer
                            // pass.
                            objects[i].rectAdjustOption = new Microsoft.Xna.Framework.Rectangle(
                                (int)(x + Math.Sin(DegreesToRadians(objects[i].degrees)) * tileWidth * 0.65f * (objects[i].length - 1) * 0.5f),
                                (int)(y - Math.Cos(DegreesToRadians(objects[i].degrees)) * tileWidth * 0.65f * (objects[i].length - 1) * 0.5f),
                                (int)(mSpriteEditorAdjustArrowUp.Width * scaleFactor),
                                (int)(mSpriteEditorAdjustArrowUp.Height * scaleFactor));

                            // Segments are 0.65 tile apart. At 0 degrees each step moves straight
                            // up the screen, and at 90 degrees it moves right.
                            if (layer == 3)
                            {
                                // Rope
                                for (int j = 0; j < (objects[i].length); j++)
                                {
                                    // rectAdjustUp is reset on each pass before the step, so after
                                    // the loop it holds the position of the last segment.
                                    objects[i].rectAdjustUp = new Microsoft.Xna.Framework.Rectangle((int)x,
                                    (int)y,
                                    (int)(mSpriteEditorAdjustArrowUp.Width * scaleFactor),
                                    (int)(mSpriteEditorAdjustArrowUp.Height * scaleFactor));

                                    spriteBatch.Draw(mSpriteObjects[38, 0],
                                        new Microsoft.Xna.Framework.Rectangle((int)(x),
                                        (int)y,
                                        (int)(mSpriteObjects[38, 0].Width * scaleFactor),
                                        (int)(mSpriteObjects[38, 0].Height * scaleFactor)),
                                        null,
                                        opacity,
                                        (float)DegreesToRadians(objects[i].degrees),
                                        new Microsoft.Xna.Framework.Vector2(mSpriteObjects[38, 0].Width * 0.5f,
                                        mSpriteObjects[38, 0].Height * 0.5f),
                                        spriteEffect, 0);
                                    // Sin and cos are recalculated for every segment from the same
                                    // angle, so all segments lie on one straight line.
                                    x += Math.Sin(DegreesToRadians(objects[i].degrees)) * tileWidth * 0.65f;
                                    y -= Math.Cos(DegreesToRadians(objects[i].degrees)) * tileWidth * 0.65f;
                                }

                                // The editor arrows are drawn with their origin at the texture
                                // centre, so the X and Y of each stored rectangle are the arrow's
                                // centre.
                                if (gamestate >= 50)
                                {
                                    spriteBatch.Draw(mSpriteEditorAdjustArrowUp,
                                        objects[i].rectAdjustUp,
                                        null,
                                        opacity,
                                        (float)DegreesToRadians(objects[i].degrees),
                                        new Microsoft.Xna.Framework.Vector2(mSpriteEditorAdjustArrowUp.Width * 0.5f,
                                        mSpriteEditorAdjustArrowUp.Height * 0.5f),
                                        spriteEffect, 0);

                                    // After drawing, the stored hit rectangle is moved half a tile
                                    // left and up, so touch tests use a box that starts near the
                                    // arrow's top-left corner.
                                    objects[i].rectAdjustUp = new Microsoft.Xna.Framework.Rectangle(
                                        (int)(objects[i].rectAdjustUp.X - tileWidth * 0.5f),
                                        (int)(objects[i].rectAdjustUp.Y - tileWidth * 0.5f),
                                        objects[i].rectAdjustUp.Width,
                                        objects[i].rectAdjustUp.Height);
                                    // Rotate arrow
                                    spriteBatch.Draw(mSpriteEditorAdjustArrowRotate,
                                        objects[i].rectAdjustOption,
                                        null,
                                        opacity,
                                        0.0f,
                                        new Microsoft.Xna.Framework.Vector2(mSpriteEditorAdjustArrowUp.Width * 0.5f,
                                        mSpriteEditorAdjustArrowUp.Height * 0.5f),
                                        spriteEffect, 0);
                                    // The rotate handle gets the same half-tile shift after it is
                                    // drawn.
                                    objects[i].rectAdjustOption = new Microsoft.Xna.Framework.Rectangle(
                                        (int)(objects[i].rectAdjustOption.X - tileWidth * 0.5f),
                                        (int)(objects[i].rectAdjustOption.Y - tileWidth * 0.5f),
                                        objects[i].rectAdjustOption.Width,
                                        objects[i].rectAdjustOption.Height);
                                }

                            }
                        }
                        else
                        {
                            spriteBatch.Draw(currentSprite,
                                new Microsoft.Xna.Framework.Rectangle((int)(objects[i].positionx * tileWidth - offsetX),
                                (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY),
                                (int)(objects[i].width * tileWidth),
                                (int)(objects[i].height * tileWidth)),
                                null,
                                opacity,
                                (float)DegreesToRadians(objects[i].degrees),
                                new Microsoft.Xna.Framework.Vector2(objects[i].anchorPointx * currentSprite.Width, 
                                    objects[i].anchorPointy * currentSprite.Height),
                                spriteEffect, 0);


                        }

                        // energy bar
                        if (objects[i].isEndBoss == true)
                        {
                            // The boss bar is drawn only while energy is above 0, so a defeated
                            // boss shows no bar.
                            if (objects[i].energy > 0)
                            {
                                // The fill ratio scales both the drawn width and the source width.
                                // Energy 30 of 60 gives 0.5, so only the left half of the fill
                                // texture is shown at half width.
                                float energyscale = objects[i].energy / objects[i].maxEnergy;
                                spriteBatch.Draw(mSpriteEnergybar2,
                                    new Microsoft.Xna.Framework.Rectangle(
                                        (int)(objects[i].positionx * tileWidth - offsetX + objects[i].width*tileWidth*0.5f),
                                        (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY - objects[i].height*tileWidth*1.2f),
                                        (int)(mSpriteEnergybar2.Width*scaleFactor*energyscale),
                                        (int)(mSpriteEnergybar2.Height * scaleFactor)),  new Microsoft.Xna.Framework.Rectangle(0, 0,
                                        (int)(mSpriteEnergybar2.Width * energyscale), mSpriteEnergybar2.Height),
                                    Microsoft.Xna.Framework.Color.White,
                                    0f,
                                    new Microsoft.Xna.Framework.Vector2(mSpriteEnergybar2.Width * 0.5f, mSpriteEnergybar2.Height * 0.5f),
                                        Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1.0f);
                                // The second texture is drawn at full width in the same place,
                                // after the fill, so it lies over the partial bar. The bar is
                                // centred half the object's width to the right and 1.2 object
                                // heights above its top.
                                spriteBatch.Draw(mSpriteEnergybar1,
                                    new Microsoft.Xna.Framework.Rectangle(
                                        (int)(objects[i].positionx * tileWidth - offsetX + objects[i].width * tileWidth * 0.5f),
                                        (int)(mCanvasHeight - objects[i].positiony * tileWidth + offsetY - objects[i].height * tileWidth * 1.2f),
                                        (int)(mSpriteEnergybar2.Width * scaleFactor),
                                        (int)(mSpriteEnergybar2.Height * scaleFactor)),
                                    null,
                                    Microsoft.Xna.Framework.Color.White,
                                    0f,
                                    new Microsoft.Xna.Framework.Vector2(mSpriteEnergybar2.Width * 0.5f, mSpriteEnergybar2.Height * 0.5f),
                                        Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1.0f);
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Fades and shrinks each visible cloud particle using animTimer. The code treats animTimer
        /// as running from 1 down to 0.
        /// </summary>
        void drawParticleClouds()
        {
            for (int i = 0; i < (particleClouds.Length); i++)
            {
                if (particleClouds[i].visible == true)
                {
                    // animTimer is used for every channel including alpha, so the cloud goes from
                    // white and opaque at 1 to fully transparent at 0.
                    Microsoft.Xna.Framework.Color fadeColor = new Microsoft.Xna.Framework.Color(particleClouds[i].animTimer / 1.0f, particleClouds[i].animTimer / 1.0f, particleClouds[i].animTimer, particleClouds[i].animTimer/1.0f);
                    // The size shrinks linearly as the timer drops. At timer 1 it is the full
                    // width, and at 0 it is one third. A 90-pixel cloud at timer 0.5 draws 90 -
                    // 0.5 / 1.5 * 90 = 60 pixels wide.
                    float width = particleClouds[i].width - (1.0f - particleClouds[i].animTimer) / 1.5f * particleClouds[i].width;
                    spriteBatch.Draw(mSpriteParticleCloud,
                        new Microsoft.Xna.Framework.Rectangle((int)(particleClouds[i].positionx * tileWidth - offsetX),
                        (int)(mCanvasHeight - particleClouds[i].positiony * tileWidth + offsetY - particleClouds[i].height),
                        (int)width,
                        (int)width),
                        null,
                        fadeColor,
                        (float)DegreesToRadians(particleClouds[i].degrees), new Microsoft.Xna.Framework.Vector2(mSpriteParticleCloud.Width *0.5f, mSpriteParticleCloud.Height*0.5f),
                        Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
                }
            }
        }
        /// <summary>
        /// Chooses a texture for each visible particle by typ and, for sheets with variants, by the
        /// 1-based typ2. It then draws the particle centred and rotated. Unlike objects, a
        /// particle's width and height are stored in pixels, not tiles.
        /// </summary>
        void drawParticles()
        {
            Microsoft.Xna.Framework.Graphics.Texture2D currentSprite = mSpriteParticles[0, 0]; // stone type

            for (int i = 0; i < (particles.Length); i++)
            {
                if (particles[i].visible == true)
                {
                    // Types 5, 6 and 20 borrow the first frame of object rows 4, 5 and 19. Types
                    // 7, 8 and 10 use particle rows 4, 5 and 7 with typ2 picking the variant. Type
                    // 9 always uses particle row 6, variant 0.
                    if (particles[i].typ == 5)
                    {
                        currentSprite = mSpriteObjects[4, 0]; // smoke
                    }
                    else if (particles[i].typ == 6)
                    {
                        currentSprite = mSpriteObjects[5, 0]; // sparkle
                    }
                    else if (particles[i].typ == 20)
                    {
                        currentSprite = mSpriteObjects[19, 0]; // fish
                    }
                    else if (particles[i].typ == 7) // special star coins
                    {
                        currentSprite = mSpriteParticles[4, particles[i].typ2 - 1];
                    }
                    else if (particles[i].typ == 8)
                    {
                        currentSprite = mSpriteParticles[5, particles[i].typ2 - 1]; // candy
                    }
                    else if (particles[i].typ == 9)
                    {
                        currentSprite = mSpriteParticles[6, 0]; // wood
                    }
                    else if (particles[i].typ == 10)
                    {
                        currentSprite = mSpriteParticles[7, particles[i].typ2 - 1]; // mechanics pieces
                    }
                    else
                    {
                        // Any other type maps directly to row typ - 1 and column typ2 - 1, so both
                        // values must be at least 1.
                        currentSprite = mSpriteParticles[particles[i].typ - 1, particles[i].typ2 - 1];
                    }
                    particles[i].width = currentSprite.Width * scaleFactor;
                    particles[i].height = currentSprite.Height * scaleFactor;

                    Microsoft.Xna.Framework.Color tint = Microsoft.Xna.Framework.Color.White;

                    spriteBatch.Draw(currentSprite,
                        new Microsoft.Xna.Framework.Rectangle((int)(particles[i].positionx * tileWidth - offsetX),
                        (int)(mCanvasHeight - particles[i].positiony * tileWidth + offsetY - particles[i].height),
                        (int)particles[i].width,
                        (int)particles[i].height),
                        null,
                        tint,
                        (float)DegreesToRadians(particles[i].degrees), new Microsoft.Xna.Framework.Vector2(currentSprite.Width * 0.5f, currentSprite.Height * 0.5f),
                        Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0);
                }
            }
        }
        /// <summary>
        /// Draws the visible shots on the given layer from 10 fixed slots, so shot needs at least
        /// 10 entries.
        /// </summary>
        void drawShots(int layer)
        {
            for (int i = 0; i < (10); i++)
            {
                if (shot[i].visible == true && shot[i].layer == layer)
                {
                    Microsoft.Xna.Framework.Graphics.Texture2D currentFrameSprite = mSpriteStone;
                    // Any nonzero typ uses the second stone texture.
                    if (shot[i].typ != 0)
                    {
                        currentFrameSprite = mSpriteStone2;
                    }
                    // Shot size is stored in tiles and converted back to pixels for the
                    // destination rectangle.
                    shot[i].width = currentFrameSprite.Width * scaleFactor / tileWidth;
                    shot[i].height = currentFrameSprite.Height * scaleFactor / tileWidth;

                    Microsoft.Xna.Framework.Graphics.SpriteEffects spriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;

                    Microsoft.Xna.Framework.Color tint = Microsoft.Xna.Framework.Color.White;

                    // The rotation origin uses the size of the first stone texture even when the
                    // second texture is drawn.
                    spriteBatch.Draw(currentFrameSprite,
                        new Microsoft.Xna.Framework.Rectangle((int)(shot[i].positionx * tileWidth - offsetX),
                        (int)(mCanvasHeight - shot[i].positiony * tileWidth - shot[i].height + offsetY),
                        (int)(shot[i].width*tileWidth),
                        (int)(shot[i].height*tileWidth)),
                        null,
                        tint,
                        (float)DegreesToRadians(shot[i].degrees), new Microsoft.Xna.Framework.Vector2(mSpriteStone.Width * 0.5f, mSpriteStone.Height * 0.5f),
                        spriteEffect, 0);
                }
            }
        }
         
        /// <summary>
        /// Clears to a colour for each world type, then draws three layers that repeat across the
        /// screen and scroll more slowly than the camera. The far background moves at one tenth of
        /// offsetX, the clouds at 1/7.5 plus cloudPosX, and the near layer at one fifth.
        /// </summary>
        void drawBackground()
        {
            float screenresolutionX = mCanvasWidth;

            // background color
            if (worldType == 1)
            {
                // World types outside 1 to 6 skip the Clear call, so the previous frame's contents
                // stay behind the layers.
                GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(0.168f, 0.713f, 1.0f));
            }
            else if (worldType == 2)
            {
                GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(0.341f, 0.666f, 0.972f));
            }
            else if (worldType == 3)
            {
                GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(0.29f, 0.764f, 0.917f));
            }
            else if (worldType == 4)
            {
                GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(0.443f, 0.462f, 0.698f));
            }
            else if (worldType == 5)
            {
                // This uses the integer 0 to 255 constructor, unlike the float 0 to 1 values used
                // by the other worlds.
                GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(22, 18, 30));
            }
            else if (worldType == 6)
            {
                GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(0.004f, 0.078f, 0.059f));
            }

            // Parallax layer 1
            offsetXParalax1 = offsetX / 10.0f;
            float tileScale = 1.0f;
            // The modulo is taken on unscaled texture pixels and then scaled, so the first tile
            // starts up to one texture width left of the screen. With offsetX 3000, the parallax
            // value is 300. With a 256-pixel texture the remainder is 44, so drawing starts at x =
            // -44 * scaleFactor.
            float x1 = 0 - (int)(offsetXParalax1 % (mSpriteBackground1.Width)) * scaleFactor * tileScale;

            // A do-while always draws at least one tile. It keeps adding tiles until the next one
            // would start past the right edge, which needs a scaled texture width above 0 to end.
            do
            {                
                spriteBatch.Draw(mSpriteBackground1,
                    new Microsoft.Xna.Framework.Rectangle((int)(x1),
                    (int)(0 + offsetY / 10.0f),
                    (int)(mSpriteBackground1.Width * scaleFactor * tileScale),
                    (int)(mSpriteBackground1.Height * scaleFactor * tileScale)),
                    Microsoft.Xna.Framework.Color.White);
                x1 += mSpriteBackground1.Width * scaleFactor * tileScale;
            } while (x1 < (screenresolutionX));
        

            // foreground objects
            Microsoft.Xna.Framework.Graphics.Texture2D currentSprite;

            // Parallax layer 1a: clouds
            int cloudScroll = (int)(cloudPosX + offsetX/ 7.5f);
            // The cloud row begins 10% of the canvas height above the top edge and moves
            // vertically at one tenth of offsetY.
            int cloudY = (int)(-mCanvasHeight*0.1f + offsetY / 10.0f);

            float cloudPos = 0;
            // Adds up the unscaled width of the five clouds, each with the 20% spacing included,
            // to get the length of one repeating cycle.
            for (int i = 0; i < 5; i++)
            {
                cloudPos += mSpriteClouds[i].Width * 1.2f;
            }

            // The cloud strip repeats every five clouds. The cycle length is the sum of the five
            // unscaled widths times 1.2, so the 20% gap is built into each cycle. The modulo
            // result is taken before scaling, and a negative cloudScroll gives a positive start.
            cloudPos = 0 - (int)(cloudScroll % (cloudPos)) * scaleFactor;
            // Drawing always starts at cloud 0, which matches the modulo being taken over one full
            // five-cloud cycle.
            int cloudCounter = 0;
            do
            {
                currentSprite = mSpriteClouds[cloudCounter];
                spriteBatch.Draw(currentSprite,
                    new Microsoft.Xna.Framework.Rectangle((int)(cloudPos), cloudY,
                    (int)(currentSprite.Width * scaleFactor),
                    (int)(currentSprite.Height * scaleFactor)),
                    Microsoft.Xna.Framework.Color.White);
                // Each step moves right by the scaled cloud width plus 20%, the same spacing used
                // for the cycle length.
                cloudPos += currentSprite.Width * scaleFactor * 1.2f;

                cloudCounter++;
                if (cloudCounter >= 5)
                {
                    cloudCounter = 0;
                }

            } while (cloudPos < screenresolutionX);


            // Parallax layer 2a: trees etc
            offsetXParalax2 = offsetX / 5.0f;

            // The near layer has its own extra scale factor, so its size is separate from the
            // global scaleFactor.
            float scaleWorld2 = scaleFactor * scaleFactorBackground2;
            // As with the far layer, the remainder is taken in unscaled pixels and then multiplied
            // by the combined scale.
            float x2 = 0 - (int)(offsetXParalax2 % (mSpriteBackground2.Width)) * scaleWorld2;

            do
            {
                spriteBatch.Draw(mSpriteBackground2,
                    new Microsoft.Xna.Framework.Rectangle((int)(x2),
                    (int)(mCanvasHeight - mSpriteBackground2.Height * scaleWorld2 + offsetY / 5.0f),
                    (int)(mSpriteBackground2.Width *scaleWorld2),
                    (int)(mSpriteBackground2.Height * scaleWorld2)),
                    Microsoft.Xna.Framework.Color.White);
                // Each copy is bottom-aligned to the canvas and moves vertically at one fifth of
                // offsetY, while the loop fills the screen's width.
                x2 += mSpriteBackground2.Width * scaleWorld2;
            } while (x2 < (screenresolutionX));
            
        }
    }
}
