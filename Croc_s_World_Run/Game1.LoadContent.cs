/*
 * Loads every texture, sound effect and song the game uses into fields of the Game class, once,
 * when the XNA framework calls LoadContent before the first Update and Draw. Most assets go into
 * single fields. Indexed families such as object frames, player walk frames, water frames and
 * sound effects go into arrays, and their index is fixed by the assignment order here, so any code
 * reading them must use the same positions. A 1x1 white texture is built in memory instead of
 * loaded. After all assets are in place, language data and the font are set up, and two game
 * methods run last so they can read any field filled above.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Windows.Storage;
using Microsoft.Xna.Framework.Input.Touch;
using System.Xml.Serialization;
using Crocs_World_Run;

namespace Croc_s_World_Run
{
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// The framework calls this after Initialize. If an asset name is missing from the content
		/// output, Content.Load throws ContentLoadException and the method stops there, so every
		/// field assigned after the failing line stays unset. Assets loaded through Content belong
		/// to the ContentManager and are released by its Unload, not one by one.
		/// </summary>
		protected override void LoadContent()
		{
			// SpriteBatch needs a live GraphicsDevice. The device is ready from LoadContent on but
			// not in the Game constructor, so this can't move earlier.
			this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
			// A 1x1 texture without mipmaps, in Color format. It is created directly rather than
			// through Content, so the ContentManager does not own or unload it.
			this.pixel = new Texture2D(this.GraphicsDevice, 1, 1, false, SurfaceFormat.Color);
			// SetData needs exactly as many elements as the texture has pixels, here one. A single
			// white pixel lets SpriteBatch.Draw stretch it over any rectangle and tint it with the
			// draw colour, since white multiplied by a tint gives the tint itself.
			this.pixel.SetData<Color>(new Color[]
			{
				Color.White
			});
			// Each Load takes the asset name without its extension, relative to
			// Content.RootDirectory. The string, not the field name, decides which image ends up
			// in the field, so renaming an asset means editing the string here.
			this.mSpriteSplashscreen = base.Content.Load<Texture2D>("miradex");
			// Loaded as separate fields like most single images below. A missing image here fails
			// the whole load pass, even if that image is rarely drawn.
			this.mSpriteAndroid = base.Content.Load<Texture2D>("appstoreandroid");
			this.mSpriteiOS = base.Content.Load<Texture2D>("appstoreios");
			// The GUI textures from here on are one-per-field. Their order only matters in that a
			// failing Load stops every later assignment.
			this.mSpriteGUILives = base.Content.Load<Texture2D>("gui_lives");
			this.mSpriteGUITime = base.Content.Load<Texture2D>("gui_time");
			this.mSpriteGUIStone = base.Content.Load<Texture2D>("gui_stones");
			this.mSpriteGUIStone2 = base.Content.Load<Texture2D>("gui_stones2");
			this.mSpriteGUIDiamond = base.Content.Load<Texture2D>("gui_diamond");
			this.mSpriteGUIDiamondSmall = base.Content.Load<Texture2D>("guidiamondsmall");
			// The field and asset names don't match here; the field holds whatever "settings"
			// contains.
			this.mSpriteGUIButtonMenu = base.Content.Load<Texture2D>("settings");
			this.mSpriteGUIShield = base.Content.Load<Texture2D>("gui_shield");
			this.mSpriteGUIFirehelmet = base.Content.Load<Texture2D>("gui_firehelmet");
			this.mSpriteGUIFastShoe = base.Content.Load<Texture2D>("gui_fastshoe");
			this.mSpriteGUICollectableBox = base.Content.Load<Texture2D>("gui_collectablebox");
			this.mSpriteGUIWhiteCircle = base.Content.Load<Texture2D>("circlewhite");
			this.mSpriteGUIBlackCircle = base.Content.Load<Texture2D>("circleblack");
			// Two board textures, the second loaded from the "_high" asset. They are kept as
			// separate fields, so a caller picks one by field, not by index.
			this.mSpriteGUIDisplayboard = base.Content.Load<Texture2D>("gui_displayboard");
			this.mSpriteGUIDisplayboard2 = base.Content.Load<Texture2D>("gui_displayboard_high");
			this.mSpriteGUIButtonReplay = base.Content.Load<Texture2D>("gui_button_replay");
			this.mSpriteGUIButtonPlay = base.Content.Load<Texture2D>("gui_button_play");
			this.mSpriteGUIButtonLevellist = base.Content.Load<Texture2D>("gui_button_levellist");
			this.mSpriteGUIButtonOn = base.Content.Load<Texture2D>("button_backing");
			this.mSpriteGUIButtonOff = base.Content.Load<Texture2D>("button_backingoff");
			this.mSpriteGUIButtonCredits = base.Content.Load<Texture2D>("button_credits");
			this.mSpriteGUIButtonSettings = base.Content.Load<Texture2D>("button_settings");
			this.mSpriteGUIButtonFacebook = base.Content.Load<Texture2D>("button_facebook");
			this.mSpriteGUIButtonTwitter = base.Content.Load<Texture2D>("button_twitter");
			this.mSpriteGUIButtonBack = base.Content.Load<Texture2D>("button_back");
			this.mSpriteGUIButtonLevel1 = base.Content.Load<Texture2D>("button_levelselect1");
			this.mSpriteGUIButtonLevel2 = base.Content.Load<Texture2D>("button_levelselect2");
			this.mSpriteGUIButtonLevelLocked = base.Content.Load<Texture2D>("button_levelselect_locked");

			// Four textures, one per star count from 0 to 3, held in separate fields rather than
			// an array. Picking one by a count therefore means choosing among four fields; there
			// is no index to compute.
			this.mSpriteGUIButtonLevel0Stars = base.Content.Load<Texture2D>("levelselect-0stars");
			this.mSpriteGUIButtonLevel1Stars = base.Content.Load<Texture2D>("levelselect-1stars");
			this.mSpriteGUIButtonLevel2Stars = base.Content.Load<Texture2D>("levelselect-2stars");
			this.mSpriteGUIButtonLevel3Stars = base.Content.Load<Texture2D>("levelselect-3stars");

			// Next, forward and backward button textures, each its own field.
			this.mSpriteGUIButtonNextLevel = base.Content.Load<Texture2D>("gui_button_nextlevel");
			this.mSpriteGUIButtonForward = base.Content.Load<Texture2D>("gui_button_forward");
			this.mSpriteGUIButtonBackward = base.Content.Load<Texture2D>("gui_button_backward");
			// Two character-select textures in separate fields; nothing here ties them to an
			// index.
			this.mSpriteCharacterSelectCroc = base.Content.Load<Texture2D>("crocselect");
			this.mSpriteCharacterSelectRoo = base.Content.Load<Texture2D>("rooselect");
			// Two energy bar textures loaded as a pair.
			this.mSpriteEnergybar1 = base.Content.Load<Texture2D>("energybar1");
			this.mSpriteEnergybar2 = base.Content.Load<Texture2D>("energybar2");
			this.mSpriteParticleCloud = base.Content.Load<Texture2D>("particletexture");
			this.mSpriteButtonL = base.Content.Load<Texture2D>("buttonl");
			this.mSpriteButtonR = base.Content.Load<Texture2D>("buttonr");
			this.mSpriteButtonO = base.Content.Load<Texture2D>("buttono");
			this.mSpriteButtonS = base.Content.Load<Texture2D>("buttons");
			this.mSpriteButtonU = base.Content.Load<Texture2D>("buttonu");
			this.mSpriteButtonD = base.Content.Load<Texture2D>("buttond");
			this.mSpriteLikeButton = base.Content.Load<Texture2D>("likebutton");
			this.mSpriteStone = base.Content.Load<Texture2D>("Stone");
			this.mSpriteStone2 = base.Content.Load<Texture2D>("Stone2");
			this.mSpriteWorldSelect1 = base.Content.Load<Texture2D>("worldselect1");
			this.mSpriteWorldSelect2 = base.Content.Load<Texture2D>("worldselect2");
			// Filled and blank star textures, kept side by side so each star slot can be drawn
			// with one or the other.
			this.mSpriteGUIStar = base.Content.Load<Texture2D>("gui_star");
			this.mSpriteGUIStarBlank = base.Content.Load<Texture2D>("gui_starblank");
			// Full background and title images, loaded like the others with no scaling applied at
			// load time.
			this.mSpriteBackground = base.Content.Load<Texture2D>("background");
			this.mSpriteTitle = base.Content.Load<Texture2D>("title");

			this.mSpriteGUIButtonVideo = base.Content.Load<Texture2D>("button_video");
			this.mSpriteGUIVideoText = base.Content.Load<Texture2D>("button_video_text");

			// Two castle textures, the second from the "_star" variant of the same asset family.
			this.mSpriteCastleLock = base.Content.Load<Texture2D>("castle_lock");
			this.mSpriteCastleStar = base.Content.Load<Texture2D>("castle_lock_star");

			// Editor button and arrow textures from here to the block's end, each in its own
			// field. The four adjust arrows and the round one are separate fields, not an indexed
			// set.
			this.mSpriteEditorButtonPlay = base.Content.Load<Texture2D>("editorbuttonplay");
			this.mSpriteEditorButtonBlank = base.Content.Load<Texture2D>("editorbuttonblank");
			this.mSpriteEditorButtonSelected = base.Content.Load<Texture2D>("editorbuttonselected");
			this.mSpriteEditorButtonEraser = base.Content.Load<Texture2D>("editorbuttoneraser");
			this.mSpriteEditorButtonSave = base.Content.Load<Texture2D>("editorbuttonsave");
			this.mSpriteEditorDirectionalArrow = base.Content.Load<Texture2D>("editordirectionalarrows");
			this.mSpriteEditorAdjustArrowUp = base.Content.Load<Texture2D>("editoradjustarrowup");
			this.mSpriteEditorAdjustArrowRight = base.Content.Load<Texture2D>("editoradjustarrowright");
			this.mSpriteEditorAdjustArrowDown = base.Content.Load<Texture2D>("editoradjustarrowdown");
			this.mSpriteEditorAdjustArrowLeft = base.Content.Load<Texture2D>("editoradjustarrowleft");
			this.mSpriteEditorAdjustArrowRotate = base.Content.Load<Texture2D>("editoradjustarrowround");
			this.mSpriteEditorButtonPlatformHoriz = base.Content.Load<Texture2D>("editorbuttonplatformhoriz");
			this.mSpriteEditorButtonPlatformVert = base.Content.Load<Texture2D>("editorbuttonplatformvert");
			this.mSpriteEditorButtonPlatformMinus = base.Content.Load<Texture2D>("editorbuttonplatformminus");
			this.mSpriteEditorButtonPlatformPlus = base.Content.Load<Texture2D>("editorbuttonplatformplus");
			this.mSpriteEditorButtonMainmenu = base.Content.Load<Texture2D>("editorbuttonmainmenu");
			this.mSpriteEditorButtonMap = base.Content.Load<Texture2D>("editorbuttonmap");
			this.mSpriteEditorButtonX = base.Content.Load<Texture2D>("editorbuttonx");
			this.mSpriteEditorButtonLeft = base.Content.Load<Texture2D>("editorbuttonleft");
			this.mSpriteEditorButtonRight = base.Content.Load<Texture2D>("editorbuttonright");
			this.mSpriteEditorButtonUp = base.Content.Load<Texture2D>("editorbuttonup");
			this.mSpriteEditorButtonDown = base.Content.Load<Texture2D>("editorbuttondown");

			// Level-select screen textures: background, button, the two text-field variants and a
			// textbox, each its own field.
			this.mSpriteLevelSelectBackground = base.Content.Load<Texture2D>("levelselectbackground");
			this.mSpriteLevelSelectButton = base.Content.Load<Texture2D>("levelselectbutton");
			this.mSpriteLevelButtonTextfieldEdit = base.Content.Load<Texture2D>("levelselectbuttontextedit");
			this.mSpriteLevelButtonTextfieldCopy = base.Content.Load<Texture2D>("levelselectbuttontextcopy");
			this.mSpriteLevelTextbox = base.Content.Load<Texture2D>("Textbox");

			// Five icon textures loaded from assets whose names start with "Icon_".
			this.mSpriteIconDelete = base.Content.Load<Texture2D>("Icon_Delete");
			this.mSpriteIconEdit = base.Content.Load<Texture2D>("Icon_Edit");
			this.mSpriteIconPlay = base.Content.Load<Texture2D>("Icon_Play");
			this.mSpriteIconPublish = base.Content.Load<Texture2D>("Icon_Publish");
			this.mSpriteIconPlus = base.Content.Load<Texture2D>("Icon_Plus");

			this.mSpriteEditorWheel = base.Content.Load<Texture2D>("wheel");

			this.mSpriteGUIButtonSmall = base.Content.Load<Texture2D>("Button_Small");

			// Four map resize button textures, a plus and minus for each of horizontal and
			// vertical.
			this.mSpriteEditorMapButtonHorizPlus = base.Content.Load<Texture2D>("editorbuttonmaphorizplus");
			this.mSpriteEditorMapButtonHorizMinus = base.Content.Load<Texture2D>("editorbuttonmaphorizminus");
			this.mSpriteEditorMapButtonVertPlus = base.Content.Load<Texture2D>("editorbuttonmapvertplus");
			this.mSpriteEditorMapButtonVertMinus = base.Content.Load<Texture2D>("editorbuttonmapvertminus");
			this.mSpriteLevelSelectButtonBig = base.Content.Load<Texture2D>("Button_Green_Big");

			// Four star-state textures (container, active, half, inactive) held separately.
			this.mSpriteStarContainer = base.Content.Load<Texture2D>("Star_Container");
			this.mSpriteStarActive = base.Content.Load<Texture2D>("Star_Active");
			this.mSpriteStarHalf = base.Content.Load<Texture2D>("Star_Half");
			this.mSpriteStarInactive = base.Content.Load<Texture2D>("Star_InActive");
			// The Box field names use their letters in a different order from the asset names. For
			// example, mSpriteBoxLU holds "MapBoxUL" and mSpriteBoxRO holds "MapBoxOR". Match them
			// by the string, not by the field suffix.
			this.mSpriteBoxU = base.Content.Load<Texture2D>("MapBoxU");
			this.mSpriteBoxLU = base.Content.Load<Texture2D>("MapBoxUL");
			this.mSpriteBoxL = base.Content.Load<Texture2D>("MapBoxL");
			this.mSpriteBoxLO = base.Content.Load<Texture2D>("MapBoxOL");
			this.mSpriteBoxO = base.Content.Load<Texture2D>("MapBoxO");
			this.mSpriteBoxRO = base.Content.Load<Texture2D>("MapBoxOR");
			this.mSpriteBoxR = base.Content.Load<Texture2D>("MapBoxR");
			this.mSpriteBoxRU = base.Content.Load<Texture2D>("MapBoxUR");
			// A pair of completed and not-completed textures.
			this.mSpriteCompleted = base.Content.Load<Texture2D>("checkmark");
			this.mSpriteNotCompleted = base.Content.Load<Texture2D>("notcompleted");
			// Horizontal and vertical arrow textures for the editor, loaded as a pair.
			this.mSpriteEditorBeeArrowHoriz = base.Content.Load<Texture2D>("beearrowhoriz");
			this.mSpriteEditorBeeArrowVert = base.Content.Load<Texture2D>("beearrowvert");
			this.mSpriteButtonMakeNewLevel = base.Content.Load<Texture2D>("buttonmakenewlevel");
			this.mSpriteButtonPlayLevels = base.Content.Load<Texture2D>("buttonplaylevels");

			// Online-mode textures: a plain button, its play and random variants, a container and
			// six icons, each its own field.
			this.mSpriteOnlineModeButton = base.Content.Load<Texture2D>("MapMenu_button");
			this.mSpriteOnlineModeButtonPlay = base.Content.Load<Texture2D>("MapMenu_button_play_map");
			this.mSpriteOnlineModeButtonRandom = base.Content.Load<Texture2D>("MapMenu_button_random");
			this.mSpriteOnlineModeContainer = base.Content.Load<Texture2D>("MapMenu_Container");
			this.mSpriteOnlineModeIconEditor = base.Content.Load<Texture2D>("MapMenu_icon_editor");
			this.mSpriteOnlineModeIconLatest = base.Content.Load<Texture2D>("MapMenu_icon_latest");
			this.mSpriteOnlineModeIconPopular = base.Content.Load<Texture2D>("MapMenu_icon_popular");
			this.mSpriteOnlineModeIconRandom = base.Content.Load<Texture2D>("MapMenu_icon_random");
			this.mSpriteOnlineModeIconRated = base.Content.Load<Texture2D>("MapMenu_icon_rated");
			this.mSpriteOnlineModeIconSearch = base.Content.Load<Texture2D>("MapMenu_icon_search");

			// Six slots, where slot i gets "editorworld" plus (i+1). Slot 0 gets "editorworld1"
			// and slot 5 gets "editorworld6". A seventh world image would need both a larger array
			// and another line.
			this.mSpriteEditorWorldItems = new Texture2D[6];
			this.mSpriteEditorWorldItems[0] = base.Content.Load<Texture2D>("editorworld1");
			this.mSpriteEditorWorldItems[1] = base.Content.Load<Texture2D>("editorworld2");
			this.mSpriteEditorWorldItems[2] = base.Content.Load<Texture2D>("editorworld3");
			this.mSpriteEditorWorldItems[3] = base.Content.Load<Texture2D>("editorworld4");
			this.mSpriteEditorWorldItems[4] = base.Content.Load<Texture2D>("editorworld5");
			this.mSpriteEditorWorldItems[5] = base.Content.Load<Texture2D>("editorworld6");


			// Given a value here so it is set before the first Draw.
			this.scaleFactorBackground2 = 1f;

			// These two arrays are only allocated here; every element is still null when this
			// method returns.
			this.mSpriteClouds = new Texture2D[5];
			this.mSpriteTiles = new Texture2D[2];
			// Row r holds the frames of asset family "object(r+1)" and column c holds frame c+1.
			// For example, "object27-24" lands at [26,23], the largest column used, which is why
			// the second dimension is 24; 41 rows fit the last family at row 40. Rows 8 and 17 get
			// no assignment, and columns past a row's last frame stay null, so code reading this
			// grid must keep within the frames filled for that row.
			this.mSpriteObjects = new Texture2D[41, 24];
			this.mSpriteObjects[0, 0] = base.Content.Load<Texture2D>("object1-1");
			this.mSpriteObjects[0, 1] = base.Content.Load<Texture2D>("object1-2");
			this.mSpriteObjects[0, 2] = base.Content.Load<Texture2D>("object1-3");
			this.mSpriteObjects[0, 3] = base.Content.Load<Texture2D>("object1-4");
			this.mSpriteObjects[0, 4] = base.Content.Load<Texture2D>("object1-5");
			this.mSpriteObjects[0, 5] = base.Content.Load<Texture2D>("object1-6");
			this.mSpriteObjects[0, 6] = base.Content.Load<Texture2D>("object1-7");
			this.mSpriteObjects[0, 7] = base.Content.Load<Texture2D>("object1-8");
			this.mSpriteObjects[0, 8] = base.Content.Load<Texture2D>("object1-9");
			this.mSpriteObjects[0, 9] = base.Content.Load<Texture2D>("object1-10");
			this.mSpriteObjects[0, 10] = base.Content.Load<Texture2D>("object1-11");
			this.mSpriteObjects[1, 0] = base.Content.Load<Texture2D>("object2-1");
			this.mSpriteObjects[1, 1] = base.Content.Load<Texture2D>("object2-2");
			this.mSpriteObjects[1, 2] = base.Content.Load<Texture2D>("object2-3");
			this.mSpriteObjects[1, 3] = base.Content.Load<Texture2D>("object2-4");
			this.mSpriteObjects[2, 0] = base.Content.Load<Texture2D>("object3-1");
			this.mSpriteObjects[2, 1] = base.Content.Load<Texture2D>("object3-2");
			this.mSpriteObjects[2, 2] = base.Content.Load<Texture2D>("object3-3");
			this.mSpriteObjects[2, 3] = base.Content.Load<Texture2D>("object3-4");
			this.mSpriteObjects[2, 4] = base.Content.Load<Texture2D>("object3-5");
			this.mSpriteObjects[2, 5] = base.Content.Load<Texture2D>("object3-6");
			this.mSpriteObjects[2, 6] = base.Content.Load<Texture2D>("object3-7");
			this.mSpriteObjects[2, 7] = base.Content.Load<Texture2D>("object3-8");
			this.mSpriteObjects[3, 0] = base.Content.Load<Texture2D>("object4-1");
			this.mSpriteObjects[3, 1] = base.Content.Load<Texture2D>("object4-2");
			this.mSpriteObjects[3, 2] = base.Content.Load<Texture2D>("object4-3");
			this.mSpriteObjects[3, 3] = base.Content.Load<Texture2D>("object4-4");
			this.mSpriteObjects[3, 4] = base.Content.Load<Texture2D>("object4-5");
			this.mSpriteObjects[3, 5] = base.Content.Load<Texture2D>("object4-6");
			this.mSpriteObjects[3, 6] = base.Content.Load<Texture2D>("object4-7");
			// "snaildead" sits in the column right after object4's seven numbered frames, at
			// [3,7], not under its own row.
			this.mSpriteObjects[3, 7] = base.Content.Load<Texture2D>("snaildead");
			this.mSpriteObjects[4, 0] = base.Content.Load<Texture2D>("object5-1");
			this.mSpriteObjects[5, 0] = base.Content.Load<Texture2D>("object6-1");
			this.mSpriteObjects[6, 0] = base.Content.Load<Texture2D>("object7-1");
			this.mSpriteObjects[6, 1] = base.Content.Load<Texture2D>("object7-2");
			this.mSpriteObjects[6, 2] = base.Content.Load<Texture2D>("object7-3");
			this.mSpriteObjects[6, 3] = base.Content.Load<Texture2D>("object7-4");
			this.mSpriteObjects[6, 4] = base.Content.Load<Texture2D>("object7-5");
			this.mSpriteObjects[6, 5] = base.Content.Load<Texture2D>("object7-6");
			this.mSpriteObjects[6, 6] = base.Content.Load<Texture2D>("object7-7");
			this.mSpriteObjects[6, 7] = base.Content.Load<Texture2D>("object7-8");
			this.mSpriteObjects[7, 0] = base.Content.Load<Texture2D>("object8-1");
			this.mSpriteObjects[7, 1] = base.Content.Load<Texture2D>("object8-2");
			this.mSpriteObjects[7, 2] = base.Content.Load<Texture2D>("object8-3");
			this.mSpriteObjects[7, 3] = base.Content.Load<Texture2D>("object8-4");
			this.mSpriteObjects[7, 4] = base.Content.Load<Texture2D>("object8-5");
			this.mSpriteObjects[7, 5] = base.Content.Load<Texture2D>("object8-6");
			this.mSpriteObjects[7, 6] = base.Content.Load<Texture2D>("object8-7");
			this.mSpriteObjects[7, 7] = base.Content.Load<Texture2D>("object8-8");
			this.mSpriteObjects[7, 8] = base.Content.Load<Texture2D>("object8-9");
			// "crabdead" is placed the same way, at [7,9], right after object8's nine numbered
			// frames.
			this.mSpriteObjects[7, 9] = base.Content.Load<Texture2D>("crabdead");
			// Index 8 is skipped. Index 9 takes "object10-1", so for this row the index still
			// equals the family number minus one.
			this.mSpriteObjects[9, 0] = base.Content.Load<Texture2D>("object10-1");
			this.mSpriteObjects[10, 0] = base.Content.Load<Texture2D>("object11-1");
			this.mSpriteObjects[11, 0] = base.Content.Load<Texture2D>("object12-1");
			this.mSpriteObjects[12, 0] = base.Content.Load<Texture2D>("object13-1");
			this.mSpriteObjects[13, 0] = base.Content.Load<Texture2D>("object14-1");
			this.mSpriteObjects[13, 1] = base.Content.Load<Texture2D>("object14-2");
			this.mSpriteObjects[13, 2] = base.Content.Load<Texture2D>("object14-3");
			this.mSpriteObjects[13, 3] = base.Content.Load<Texture2D>("object14-4");
			this.mSpriteObjects[14, 0] = base.Content.Load<Texture2D>("object15-1");
			this.mSpriteObjects[14, 1] = base.Content.Load<Texture2D>("object15-2");
			this.mSpriteObjects[14, 2] = base.Content.Load<Texture2D>("object15-3");
			this.mSpriteObjects[14, 3] = base.Content.Load<Texture2D>("object15-4");
			this.mSpriteObjects[15, 0] = base.Content.Load<Texture2D>("object16-1");
			this.mSpriteObjects[15, 1] = base.Content.Load<Texture2D>("object16-2");
			this.mSpriteObjects[15, 2] = base.Content.Load<Texture2D>("object16-3");
			this.mSpriteObjects[15, 3] = base.Content.Load<Texture2D>("object16-4");
			this.mSpriteObjects[15, 4] = base.Content.Load<Texture2D>("object16-5");
			this.mSpriteObjects[15, 5] = base.Content.Load<Texture2D>("object16-6");
			this.mSpriteObjects[16, 0] = base.Content.Load<Texture2D>("object17-1");
			this.mSpriteObjects[16, 1] = base.Content.Load<Texture2D>("object17-2");
			this.mSpriteObjects[16, 2] = base.Content.Load<Texture2D>("object17-3");
			this.mSpriteObjects[16, 3] = base.Content.Load<Texture2D>("object17-4");
			this.mSpriteObjects[16, 4] = base.Content.Load<Texture2D>("object17-5");
			this.mSpriteObjects[16, 5] = base.Content.Load<Texture2D>("object17-6");
			this.mSpriteObjects[16, 6] = base.Content.Load<Texture2D>("object17-7");
			this.mSpriteObjects[16, 7] = base.Content.Load<Texture2D>("object17-8");
			this.mSpriteObjects[16, 8] = base.Content.Load<Texture2D>("object17-9");
			this.mSpriteObjects[16, 9] = base.Content.Load<Texture2D>("object17-10");
			this.mSpriteObjects[18, 0] = base.Content.Load<Texture2D>("object35-1");
			this.mSpriteObjects[19, 0] = base.Content.Load<Texture2D>("object20-1");
			this.mSpriteObjects[20, 0] = base.Content.Load<Texture2D>("object21-1");
			this.mSpriteObjects[21, 0] = base.Content.Load<Texture2D>("object22-1");
			this.mSpriteObjects[22, 0] = base.Content.Load<Texture2D>("object23-1");
			this.mSpriteObjects[23, 0] = base.Content.Load<Texture2D>("object24-1");
			this.mSpriteObjects[23, 1] = base.Content.Load<Texture2D>("object24-2");
			this.mSpriteObjects[23, 2] = base.Content.Load<Texture2D>("object24-3");
			this.mSpriteObjects[23, 3] = base.Content.Load<Texture2D>("object24-4");
			this.mSpriteObjects[23, 4] = base.Content.Load<Texture2D>("object24-5");
			this.mSpriteObjects[23, 5] = base.Content.Load<Texture2D>("object24-6");
			this.mSpriteObjects[23, 6] = base.Content.Load<Texture2D>("object24-7");
			this.mSpriteObjects[23, 7] = base.Content.Load<Texture2D>("object24-8");
			this.mSpriteObjects[23, 8] = base.Content.Load<Texture2D>("object24-9");
			this.mSpriteObjects[24, 0] = base.Content.Load<Texture2D>("object25-1");
			this.mSpriteObjects[24, 1] = base.Content.Load<Texture2D>("object25-2");
			this.mSpriteObjects[24, 2] = base.Content.Load<Texture2D>("object25-3");
			this.mSpriteObjects[24, 3] = base.Content.Load<Texture2D>("object25-4");
			this.mSpriteObjects[24, 4] = base.Content.Load<Texture2D>("object25-5");
			this.mSpriteObjects[24, 5] = base.Content.Load<Texture2D>("object25-6");
			this.mSpriteObjects[24, 6] = base.Content.Load<Texture2D>("object25-7");
			this.mSpriteObjects[24, 7] = base.Content.Load<Texture2D>("object25-8");
			this.mSpriteObjects[24, 8] = base.Content.Load<Texture2D>("object25-9");
			this.mSpriteObjects[24, 9] = base.Content.Load<Texture2D>("object25-10");
			this.mSpriteObjects[24, 10] = base.Content.Load<Texture2D>("object25-11");
			this.mSpriteObjects[24, 11] = base.Content.Load<Texture2D>("object25-12");
			this.mSpriteObjects[24, 12] = base.Content.Load<Texture2D>("object25-13");
			this.mSpriteObjects[24, 13] = base.Content.Load<Texture2D>("object25-14");
			this.mSpriteObjects[24, 14] = base.Content.Load<Texture2D>("object25-15");
			this.mSpriteObjects[24, 15] = base.Content.Load<Texture2D>("object25-16");
			// object26 has 18 frames, filling columns 0 to 17 of row 25.
			this.mSpriteObjects[25, 0] = base.Content.Load<Texture2D>("object26-1");
			this.mSpriteObjects[25, 1] = base.Content.Load<Texture2D>("object26-2");
			this.mSpriteObjects[25, 2] = base.Content.Load<Texture2D>("object26-3");
			this.mSpriteObjects[25, 3] = base.Content.Load<Texture2D>("object26-4");
			this.mSpriteObjects[25, 4] = base.Content.Load<Texture2D>("object26-5");
			this.mSpriteObjects[25, 5] = base.Content.Load<Texture2D>("object26-6");
			this.mSpriteObjects[25, 6] = base.Content.Load<Texture2D>("object26-7");
			this.mSpriteObjects[25, 7] = base.Content.Load<Texture2D>("object26-8");
			this.mSpriteObjects[25, 8] = base.Content.Load<Texture2D>("object26-9");
			this.mSpriteObjects[25, 9] = base.Content.Load<Texture2D>("object26-10");
			this.mSpriteObjects[25, 10] = base.Content.Load<Texture2D>("object26-11");
			this.mSpriteObjects[25, 11] = base.Content.Load<Texture2D>("object26-12");
			this.mSpriteObjects[25, 12] = base.Content.Load<Texture2D>("object26-13");
			this.mSpriteObjects[25, 13] = base.Content.Load<Texture2D>("object26-14");
			this.mSpriteObjects[25, 14] = base.Content.Load<Texture2D>("object26-15");
			this.mSpriteObjects[25, 15] = base.Content.Load<Texture2D>("object26-16");
			this.mSpriteObjects[25, 16] = base.Content.Load<Texture2D>("object26-17");
			this.mSpriteObjects[25, 17] = base.Content.Load<Texture2D>("object26-18");
			// object27 fills all 24 columns from 0 to 23, the only row that does, so it sets the
			// width of the whole grid.
			this.mSpriteObjects[26, 0] = base.Content.Load<Texture2D>("object27-1");
			this.mSpriteObjects[26, 1] = base.Content.Load<Texture2D>("object27-2");
			this.mSpriteObjects[26, 2] = base.Content.Load<Texture2D>("object27-3");
			this.mSpriteObjects[26, 3] = base.Content.Load<Texture2D>("object27-4");
			this.mSpriteObjects[26, 4] = base.Content.Load<Texture2D>("object27-5");
			this.mSpriteObjects[26, 5] = base.Content.Load<Texture2D>("object27-6");
			this.mSpriteObjects[26, 6] = base.Content.Load<Texture2D>("object27-7");
			this.mSpriteObjects[26, 7] = base.Content.Load<Texture2D>("object27-8");
			this.mSpriteObjects[26, 8] = base.Content.Load<Texture2D>("object27-9");
			this.mSpriteObjects[26, 9] = base.Content.Load<Texture2D>("object27-10");
			this.mSpriteObjects[26, 10] = base.Content.Load<Texture2D>("object27-11");
			this.mSpriteObjects[26, 11] = base.Content.Load<Texture2D>("object27-12");
			this.mSpriteObjects[26, 12] = base.Content.Load<Texture2D>("object27-13");
			this.mSpriteObjects[26, 13] = base.Content.Load<Texture2D>("object27-14");
			this.mSpriteObjects[26, 14] = base.Content.Load<Texture2D>("object27-15");
			this.mSpriteObjects[26, 15] = base.Content.Load<Texture2D>("object27-16");
			this.mSpriteObjects[26, 16] = base.Content.Load<Texture2D>("object27-17");
			this.mSpriteObjects[26, 17] = base.Content.Load<Texture2D>("object27-18");
			this.mSpriteObjects[26, 18] = base.Content.Load<Texture2D>("object27-19");
			this.mSpriteObjects[26, 19] = base.Content.Load<Texture2D>("object27-20");
			this.mSpriteObjects[26, 20] = base.Content.Load<Texture2D>("object27-21");
			this.mSpriteObjects[26, 21] = base.Content.Load<Texture2D>("object27-22");
			this.mSpriteObjects[26, 22] = base.Content.Load<Texture2D>("object27-23");
			this.mSpriteObjects[26, 23] = base.Content.Load<Texture2D>("object27-24");
			this.mSpriteObjects[27, 0] = base.Content.Load<Texture2D>("object28-1");
			// Rows 27 to 29 each hold a single frame in column 0.
			this.mSpriteObjects[28, 0] = base.Content.Load<Texture2D>("object29-1");
			this.mSpriteObjects[29, 0] = base.Content.Load<Texture2D>("object30-1");
			this.mSpriteObjects[30, 0] = base.Content.Load<Texture2D>("object31-1");
			this.mSpriteObjects[30, 1] = base.Content.Load<Texture2D>("object31-2");
			this.mSpriteObjects[30, 2] = base.Content.Load<Texture2D>("object31-3");
			this.mSpriteObjects[30, 3] = base.Content.Load<Texture2D>("object31-4");
			this.mSpriteObjects[30, 4] = base.Content.Load<Texture2D>("object31-5");
			this.mSpriteObjects[30, 5] = base.Content.Load<Texture2D>("object31-6");
			this.mSpriteObjects[30, 6] = base.Content.Load<Texture2D>("object31-7");
			this.mSpriteObjects[30, 7] = base.Content.Load<Texture2D>("object31-8");
			this.mSpriteObjects[31, 0] = base.Content.Load<Texture2D>("object32-1");
			this.mSpriteObjects[31, 1] = base.Content.Load<Texture2D>("object32-2");
			this.mSpriteObjects[31, 2] = base.Content.Load<Texture2D>("object32-3");
			this.mSpriteObjects[31, 3] = base.Content.Load<Texture2D>("object32-4");
			this.mSpriteObjects[31, 4] = base.Content.Load<Texture2D>("object32-5");
			this.mSpriteObjects[32, 0] = base.Content.Load<Texture2D>("object33-1");
			this.mSpriteObjects[32, 1] = base.Content.Load<Texture2D>("object33-2");
			this.mSpriteObjects[32, 2] = base.Content.Load<Texture2D>("object33-3");
			this.mSpriteObjects[32, 3] = base.Content.Load<Texture2D>("object33-4");
			this.mSpriteObjects[32, 4] = base.Content.Load<Texture2D>("object33-5");
			this.mSpriteObjects[32, 5] = base.Content.Load<Texture2D>("object33-6");
			this.mSpriteObjects[32, 6] = base.Content.Load<Texture2D>("object33-7");
			this.mSpriteObjects[32, 7] = base.Content.Load<Texture2D>("object33-8");
			this.mSpriteObjects[32, 8] = base.Content.Load<Texture2D>("object33-9");
			this.mSpriteObjects[32, 9] = base.Content.Load<Texture2D>("object33-10");
			this.mSpriteObjects[32, 10] = base.Content.Load<Texture2D>("object33-11");
			this.mSpriteObjects[33, 0] = base.Content.Load<Texture2D>("object34-1");
			this.mSpriteObjects[34, 0] = base.Content.Load<Texture2D>("object35-1");
			this.mSpriteObjects[35, 0] = base.Content.Load<Texture2D>("object36-1");
			this.mSpriteObjects[35, 1] = base.Content.Load<Texture2D>("object36-2");
			this.mSpriteObjects[35, 2] = base.Content.Load<Texture2D>("object36-3");
			this.mSpriteObjects[35, 3] = base.Content.Load<Texture2D>("object36-4");
			this.mSpriteObjects[36, 0] = base.Content.Load<Texture2D>("object37-1");
			this.mSpriteObjects[36, 1] = base.Content.Load<Texture2D>("object37-2");
			this.mSpriteObjects[36, 2] = base.Content.Load<Texture2D>("object37-3");
			this.mSpriteObjects[37, 0] = base.Content.Load<Texture2D>("object38-1");
			this.mSpriteObjects[37, 1] = base.Content.Load<Texture2D>("object38-2");
			this.mSpriteObjects[37, 2] = base.Content.Load<Texture2D>("object38-3");
			this.mSpriteObjects[37, 3] = base.Content.Load<Texture2D>("object38-4");
			this.mSpriteObjects[37, 4] = base.Content.Load<Texture2D>("object38-5");
			this.mSpriteObjects[37, 5] = base.Content.Load<Texture2D>("object38-6");
			this.mSpriteObjects[37, 6] = base.Content.Load<Texture2D>("object38-7");
			this.mSpriteObjects[37, 7] = base.Content.Load<Texture2D>("object38-8");
			this.mSpriteObjects[37, 8] = base.Content.Load<Texture2D>("object38-9");
			// Rows 38 and 39 have one frame each. Row 40 then takes object41's eleven frames, the
			// last row the 41-row grid allows.
			this.mSpriteObjects[38, 0] = base.Content.Load<Texture2D>("object39-1");
			this.mSpriteObjects[39, 0] = base.Content.Load<Texture2D>("object40-1");
			this.mSpriteObjects[40, 0] = base.Content.Load<Texture2D>("object41-1");
			this.mSpriteObjects[40, 1] = base.Content.Load<Texture2D>("object41-2");
			this.mSpriteObjects[40, 2] = base.Content.Load<Texture2D>("object41-3");
			this.mSpriteObjects[40, 3] = base.Content.Load<Texture2D>("object41-4");
			this.mSpriteObjects[40, 4] = base.Content.Load<Texture2D>("object41-5");
			this.mSpriteObjects[40, 5] = base.Content.Load<Texture2D>("object41-6");
			this.mSpriteObjects[40, 6] = base.Content.Load<Texture2D>("object41-7");
			this.mSpriteObjects[40, 7] = base.Content.Load<Texture2D>("object41-8");
			this.mSpriteObjects[40, 8] = base.Content.Load<Texture2D>("object41-9");
			this.mSpriteObjects[40, 9] = base.Content.Load<Texture2D>("object41-10");
			this.mSpriteObjects[40, 10] = base.Content.Load<Texture2D>("object41-11");

			// An 8 by 4 grid. Only row 5 (from "piece6-1" to "piece6-4", again family number minus
			// one) and [6,0] are filled here, and every other entry stays null.
			this.mSpriteParticles = new Texture2D[8, 4];
			this.mSpriteParticles[5, 0] = base.Content.Load<Texture2D>("piece6-1");
			this.mSpriteParticles[5, 1] = base.Content.Load<Texture2D>("piece6-2");
			this.mSpriteParticles[5, 2] = base.Content.Load<Texture2D>("piece6-3");
			this.mSpriteParticles[5, 3] = base.Content.Load<Texture2D>("piece6-4");
			this.mSpriteParticles[6, 0] = base.Content.Load<Texture2D>("bubble1");

			// Four textures kept as separate fields.
			this.mSpritePromoCWCK = base.Content.Load<Texture2D>("promocwck");
			this.mSpritePromoCW1 = base.Content.Load<Texture2D>("cw1");
			this.mSpritePromoCW2 = base.Content.Load<Texture2D>("cw2");
			this.mSpritePromoCW3 = base.Content.Load<Texture2D>("cw3");


			// Twelve frames in four groups of three: down at 0–2, up at 3–5, left at 6–8 and right
			// at 9–11. Frame f (0-based) of group g sits at g*3+f, so the right group's third
			// frame is 3*3+2 = 11.
			this.mSpritePlayerWorld = new Texture2D[12];
			this.mSpritePlayerWorld[0] = base.Content.Load<Texture2D>("Croc_down_01");
			this.mSpritePlayerWorld[1] = base.Content.Load<Texture2D>("Croc_down_02");
			this.mSpritePlayerWorld[2] = base.Content.Load<Texture2D>("Croc_down_03");
			this.mSpritePlayerWorld[3] = base.Content.Load<Texture2D>("Croc_up_01");
			this.mSpritePlayerWorld[4] = base.Content.Load<Texture2D>("Croc_up_02");
			this.mSpritePlayerWorld[5] = base.Content.Load<Texture2D>("Croc_up_03");
			this.mSpritePlayerWorld[6] = base.Content.Load<Texture2D>("Croc_worldmap_left_01");
			this.mSpritePlayerWorld[7] = base.Content.Load<Texture2D>("Croc_worldmap_left_02");
			this.mSpritePlayerWorld[8] = base.Content.Load<Texture2D>("Croc_worldmap_left_03");
			this.mSpritePlayerWorld[9] = base.Content.Load<Texture2D>("Croc_worldmap_right_01");
			this.mSpritePlayerWorld[10] = base.Content.Load<Texture2D>("Croc_worldmap_right_02");
			this.mSpritePlayerWorld[11] = base.Content.Load<Texture2D>("Croc_worldmap_right_03");

			// Four slots from three assets, in the order 03, 01, 02, 01. Because ContentManager
			// caches by asset name, slots 1 and 3 get the same Texture2D instance. If an index
			// steps 0,1,2,3 and wraps, 02 and 03 are never shown back to back, since every step
			// passes through 01.
			this.mSpriteWaterWaves = new Texture2D[4];
			this.mSpriteWaterWaves[0] = base.Content.Load<Texture2D>("water_03");
			this.mSpriteWaterWaves[1] = base.Content.Load<Texture2D>("water_01");
			this.mSpriteWaterWaves[2] = base.Content.Load<Texture2D>("water_02");
			this.mSpriteWaterWaves[3] = base.Content.Load<Texture2D>("water_01");


			// Three cloud textures, where slot i holds "Cloud_0" plus (i+1), so slot 2 is
			// "Cloud_03".
			this.mSpriteSmallClouds = new Texture2D[3];
			this.mSpriteSmallClouds[0] = base.Content.Load<Texture2D>("Cloud_01");
			this.mSpriteSmallClouds[1] = base.Content.Load<Texture2D>("Cloud_02");
			this.mSpriteSmallClouds[2] = base.Content.Load<Texture2D>("Cloud_03");

			// Three world-map textures: slot 0 from "worldtiles", 1 from "worldpath" and 2 from
			// "worlddecoration". Changing this order changes what each index draws.
			this.mWorldTiles = new Texture2D[3];
			this.mWorldTiles[0] = base.Content.Load<Texture2D>("worldtiles");
			this.mWorldTiles[1] = base.Content.Load<Texture2D>("worldpath");
			this.mWorldTiles[2] = base.Content.Load<Texture2D>("worlddecoration");

			// Five small background variants in separate fields, then the special star texture.
			this.mSpriteSmallBackground = base.Content.Load<Texture2D>("smallbackground");
			this.mSpriteSmallBackgroundDummy = base.Content.Load<Texture2D>("smallbackgrounddummy");
			this.mSpriteSmallBackgroundDiamond = base.Content.Load<Texture2D>("smallbackgrounddiamond");
			this.mSpriteSmallBackgroundPlay = base.Content.Load<Texture2D>("smallbackgroundplay");
			this.mSpriteSmallBackgroundTall = base.Content.Load<Texture2D>("smallbackgroundtall");
			this.mSpriteGUISpecialStar = base.Content.Load<Texture2D>("gui_specialstar");
			
			// Language setup runs once in the same load pass, after all textures and before
			// setFont, and that order is kept here.
			LanguageList.Init();
			setFont();
			// Eleven slots whose index is fixed by position: 0 is "gameover", 5 is "jump" and 10
			// is "extralife". Any code playing a sound by number depends on this order, and adding
			// a twelfth needs a larger array.
			this.soundEffect = new SoundEffect[11];
			this.soundEffect[0] = base.Content.Load<SoundEffect>("gameover");
			this.soundEffect[1] = base.Content.Load<SoundEffect>("hit");
			this.soundEffect[2] = base.Content.Load<SoundEffect>("ruby");
			this.soundEffect[3] = base.Content.Load<SoundEffect>("select");
			this.soundEffect[4] = base.Content.Load<SoundEffect>("die");
			this.soundEffect[5] = base.Content.Load<SoundEffect>("jump");
			this.soundEffect[6] = base.Content.Load<SoundEffect>("objective");
			this.soundEffect[7] = base.Content.Load<SoundEffect>("completed");
			this.soundEffect[8] = base.Content.Load<SoundEffect>("block");
			this.soundEffect[9] = base.Content.Load<SoundEffect>("throw");
			this.soundEffect[10] = base.Content.Load<SoundEffect>("extralife");
			// Loading a Song does not start playback; these two are only held ready for
			// MediaPlayer.
			this.music1 = this.Content.Load<Song>("music1");
			this.music2 = this.Content.Load<Song>("music2");
			// These two calls come last, so every texture, sound and song field above is assigned
			// before they run. The argument 1 is passed exactly as written.
			this.loadPlayerSprite(1);
			this.setLevelParameters();
		}
	}
}
