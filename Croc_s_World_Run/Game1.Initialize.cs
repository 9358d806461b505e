/*
 * Handles the game window being resized. The back buffer is set to the new client size, and then
 * the canvas size, sprite scale and tile sizes are worked out again from the new viewport. The
 * level-select layout is then rebuilt for the current menu state: state 6 hands off to
 * layoutLevelSelectOnline, and state 3 recomputes each entry's rectangles inline. Initialize sets
 * up the game's variables through initializeVars before the base initialization runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Croc_s_World_Run
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        private void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            graphics.PreferredBackBufferWidth = this.Window.ClientBounds.Width;
            graphics.PreferredBackBufferHeight = this.Window.ClientBounds.Height;
            // ApplyChanges has to come before the viewport is read, because the viewport only
            // takes on the new back buffer size once the changes are applied. Reading it first
            // would give the old dimensions.
            graphics.ApplyChanges();
            mCanvasWidth = graphics.GraphicsDevice.Viewport.Width;
            mCanvasHeight = graphics.GraphicsDevice.Viewport.Height;
            // Everything scales from the height alone, with 1536 pixels as the reference. For
            // example, a height of 768 gives (768 / 1536) * 2 = 1.0, and a height of 1536 gives
            // 2.0.
            scaleFactor = (mCanvasHeight / 1536f) * 2f;
            // The casts to int truncate. At a height of 1080, tileWidth is 1080 / 13 = 83.07,
            // which becomes 83, and tileWidthWorld is 1080 / 11 = 98.18, which becomes 98.
            tileWidth = (int)(mCanvasHeight / 13f);
			tileWidthWorld = (int)(mCanvasHeight / 11f);

            // Rectangles are only rebuilt on the level list states 3 and 6 (the online list); other
            // states keep stale ones until they are laid out again.
            if (menustate == 6)
            {
                layoutLevelSelectOnline();
            }
            else if (menustate == 3)
            {
                // Each entry is centred horizontally, and the entries are stacked from y = 0 in
                // steps of 1.3 times the scaled background height. With a background height of 200
                // and a scaleFactor of 1.0, entry 2 starts at y = 2 * 200 * 1.3 = 520.
                for (int i = 0; i < numberLevels; i++)
                {
                    levelSelect[i].rect = new Rectangle((int)((mCanvasWidth * 0.5f) - ((mSpriteLevelSelectBackground.Width * scaleFactor) * 0.5f)), (int)(i * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f), (int)(mSpriteLevelSelectBackground.Width * scaleFactor), (int)(mSpriteLevelSelectBackground.Height * scaleFactor));
                    // The buttons form a two-by-two grid near the right edge. Edit and Play sit
                    // 2.25 button widths in from that edge, and Publish and Delete sit 1.2 widths
                    // in. The top row is centred at 28% of the entry height and the bottom row at
                    // 72%.
                    levelSelect[i].rectButtonEdit = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - (mSpriteLevelSelectButton.Width * scaleFactor * 2.25f)), (int)(levelSelect[i].rect.Y + (levelSelect[i].rect.Height * 0.28f) - (mSpriteLevelSelectButton.Height * scaleFactor * 0.5f)), (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                    levelSelect[i].rectButtonPlay = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - (mSpriteLevelSelectButton.Width * scaleFactor * 2.25f)), (int)(levelSelect[i].rect.Y + (levelSelect[i].rect.Height * 0.72f) - (mSpriteLevelSelectButton.Height * scaleFactor * 0.5f)), (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                    levelSelect[i].rectButtonPublish = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - (mSpriteLevelSelectButton.Width * scaleFactor * 1.2f)), (int)(levelSelect[i].rect.Y + (levelSelect[i].rect.Height * 0.28f) - (mSpriteLevelSelectButton.Height * scaleFactor * 0.5f)), (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                    levelSelect[i].rectButtonDelete = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - (mSpriteLevelSelectButton.Width * scaleFactor * 1.2f)), (int)(levelSelect[i].rect.Y + (levelSelect[i].rect.Height * 0.72f) - (mSpriteLevelSelectButton.Height * scaleFactor * 0.5f)), (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                    // The text-edit button and the text field line up with the Edit button's Y.
                    // The Copy button and the ID field are placed so that their bottoms line up
                    // with the bottom of the Play button.
                    levelSelect[i].rectButtonTextEdit = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width * 0.48f), levelSelect[i].rectButtonEdit.Y, (int)(mSpriteLevelButtonTextfieldEdit.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));
                    levelSelect[i].rectTextfield = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width * 0.04f), levelSelect[i].rectButtonEdit.Y, (int)(mSpriteLevelTextbox.Width * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));
                    levelSelect[i].rectButtonCopy = new Rectangle(levelSelect[i].rectButtonTextEdit.X, (int)(levelSelect[i].rectButtonPlay.Y + levelSelect[i].rectButtonPlay.Height - (mSpriteLevelButtonTextfieldCopy.Height * scaleFactor * 1f)), (int)(mSpriteLevelButtonTextfieldCopy.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));
                    levelSelect[i].rectIDField = new Rectangle(levelSelect[i].rectTextfield.X, (int)(levelSelect[i].rectButtonPlay.Y + levelSelect[i].rectButtonPlay.Height - (mSpriteLevelTextbox.Height * scaleFactor * 1f)), (int)(mSpriteLevelTextbox.Width * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));
                }
                // This extra slot at index numberLevels uses the big button sprite and sits where
                // the next row would fall. levelSelect therefore needs at least numberLevels + 1
                // entries.
                levelSelect[numberLevels].rect = new Rectangle((int)((mCanvasWidth * 0.5f) - ((mSpriteLevelSelectButtonBig.Width * scaleFactor) * 0.5f)), (int)(numberLevels * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f), (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor), (int)(mSpriteLevelSelectButtonBig.Height * scaleFactor));
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
				// The variables are set up before base.Initialize runs, because base.Initialize
				// goes on to call LoadContent.
				initializeVars(); 
	
            base.Initialize();
		}
		
	}
}
