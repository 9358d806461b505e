/*
 * Holds the game's state as fields of one game class: every texture, font, sound and song, the
 * three-dimensional tile grids for the running level and the editor, the sprite arrays for shots,
 * enemies, particles and clouds, the menu and editor button rectangles, world-map data, high
 * scores and online-level state. The constructor only sets up the XNA plumbing. It creates the
 * graphics device manager, fixes the content folder and the allowed landscape orientations, builds
 * the string resource loader and hooks the window-resize event. Field initializers run before that
 * constructor body, so the level-server address and the roaming storage folder are already fixed
 * when it starts. Two properties map the background-music name and the volume straight onto the
 * static MediaPlayer.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Crocs_World_Run;

namespace Croc_s_World_Run
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;
		float adTimer;

		// Textures
		Texture2D[] mSpriteTiles;
		Texture2D[] mSpritePlayerIdle;
		Texture2D[] mSpritePlayerWalk;
		Texture2D[] mSpritePlayerJump;
		Texture2D[] mSpritePlayerSwim;
		Texture2D[] mSpriteMenuButtons;
		Texture2D[] mSpriteClouds;
		Texture2D[] mSpriteMenuIcons;

		Texture2D mSpriteBackground1;
		Texture2D mSpriteBackground2;
		SpriteFont Font1, Font2, Font3;

		/// <summary>
		/// Texture fields and arrays are reference types, so they stay null until code assigns
		/// them.
		/// </summary>
		Texture2D[,] mSpriteObjects;
		Texture2D[,] mSpriteParticles;
		Texture2D mSpritePlayerDead;
		Texture2D mSpriteGUILives;
		Texture2D mSpriteGUITime;
		Texture2D mSpriteGUIStone;
		Texture2D mSpriteGUIDiamond;
		Texture2D mSpriteGUIButtonMenu;
		Texture2D mSpriteGUIDisplayboard;
		Texture2D mSpriteGUIButtonReplay;
		Texture2D mSpriteGUIButtonPlay;
		Texture2D mSpriteGUIButtonLevellist;
		Texture2D mSpriteGUIButtonOn;
		Texture2D mSpriteGUIButtonOff;
		Texture2D mSpriteBackground;
		Texture2D mSpriteTitle;
		Texture2D mSpriteGUIButtonCredits;
		Texture2D mSpriteGUIButtonSettings;
		Texture2D mSpriteGUIButtonFacebook;
		Texture2D mSpriteGUIButtonTwitter;
		Texture2D mSpriteGUIButtonBack;
		Texture2D mSpriteGUIButtonLevel1;
		Texture2D mSpriteGUIButtonLevel2;
		Texture2D mSpriteGUIButtonLevelLocked;
		Texture2D mSpriteGUIButtonLevel0Stars;
		Texture2D mSpriteGUIButtonLevel1Stars;
		Texture2D mSpriteGUIButtonLevel2Stars;
		Texture2D mSpriteGUIButtonLevel3Stars;
		Texture2D mSpriteGUIButtonNextLevel;
		Texture2D mSpriteGUIButtonForward;
		Texture2D mSpriteGUIButtonBackward;
		Texture2D mSpriteGUIStar;
		Texture2D mSpriteGUIStarBlank;
		Texture2D mSpriteStone;
		Texture2D mSpriteStone2;
		Texture2D mSpriteButtonL, mSpriteButtonR, mSpriteButtonO, mSpriteButtonS;
		Texture2D mSpriteGUIDisplayboard2;
		Texture2D mSpriteGUIShield;
		Texture2D mSpriteGUIFirehelmet;
		Texture2D mSpriteGUIFastShoe;
		Texture2D mSpriteGUICollectableBox;
		Texture2D mSpriteGUIStone2;
		Texture2D mSpriteButtonU, mSpriteButtonD;
		Texture2D mSpriteEnergybar1;
		Texture2D mSpriteEnergybar2;
		Texture2D mSpriteCharacterSelectCroc;
		Texture2D mSpriteCharacterSelectRoo;
		Texture2D mSpriteGUIWhiteCircle;
		Texture2D mSpriteGUIBlackCircle;
		Texture2D mSpriteAndroid;
        Texture2D mSpriteiOS;
		Texture2D mSpriteLikeButton;
		Texture2D mSpriteWorldSelect1, mSpriteWorldSelect2;

		Rectangle rectButtonAndroid;
		Rectangle rectButtoniOS;

		Texture2D mSpriteSplashscreen;
		Texture2D mSpriteParticleCloud;

		Texture2D mSpriteGUIButtonVideo;
		Texture2D mSpriteGUIVideoText;

		Texture2D mSpriteCastleLock;
		Texture2D mSpriteCastleStar;

		// Helper pixel
		Texture2D pixel;

		Texture2D mSpritePromoCWCK;
		Texture2D mSpritePromoCW1;
		Texture2D mSpritePromoCW2;
		Texture2D mSpritePromoCW3;

		long logoTimer;
		// Number of tiles at the game field
		int[,,] gameField;
		int[,,] editorGameField;
		int[,,] gameFieldType;
		int menustate;
		int oldMenustate;
		int mCanvasHeight;
		int mCanvasWidth;
		int tileWidth;
		float scaleFactor;

		float offsetX;
		float offsetY;
		float offsetXShift;
		float offsetXOrig;
		float offsetXParalax1;
		float offsetXParalax2;

		float player_acc;
		int mLevel;

		// Text
		bool bitmapFont;
		/// <summary>
		/// Color is a struct, so these start as transparent black, with all four channels at 0,
		/// until they are assigned.
		/// </summary>
		Color textColor1, textColor2, textColor3;
		Color textColorBG1, textColorBG2, textColorBG3;

		// Running objects
		sprite[] shot;
		sprite[] objects;
		sprite[] particles;
		sprite[] debugObjects;
		sprite[] particleClouds;
		sprite[] worldClouds;

		sprite imagePlayer;
		ObjectData[] objectData;
		ObjectData[,] layerObjectData;

		// Audio environment
		bool mSound;
		bool mMusic;
		SoundEffect[] soundEffect;
		public Song music1, music2;
		int musicIsPlaying;

		// Mapsize
		int mapWidth;
		int mapHeight;
		// Map screen size
		float mapWidthMapScreen;
		float mapHeightMapScreen;

		// Framerate indep movement
		double now;
		double mLastTime;
		float scaleFactorBackground2;
		// Score and hiscore
		long score;
		int enemiesKilled;
		int jewelsCollected;
		int bonus;
		int lives;

		int numberOfEnemies;
		int numberOfJewels;
		int numberStones;
		float timerCloudCreate;
		float leveltime;

		int gamestate;
		System.Random generator;
		float oldPlayerX, oldPlayerY, playerWidth;
		int hashButton1;
		int hashButton2;
		int hashButton3;
		int hashButton4;
		float tileDiffX;
		float tileDiffY;
		float cloudPosX;

		// GIDs
		int const_firstStarBlock;
		int const_lastStarBlock;
		int const_firstWater;
		int const_lastWater;
		int const_IDJewel;
		int const_IDBee;
		int const_IDFish;
		int const_IDCroc;
		int const_IDSnail;
		int const_IDCrab;
		int const_IDHedgehog;
		int const_IDStoneblock;
		int const_IDPlatform;
		int const_IDPlatformVert;
		int const_IDPlatformHoriz;
		int const_IDSpikeball;
		int const_IDHinge;
		int const_IDSpikeBoard;
		int const_IDCheckpoint;
		int const_IDFastEnemy;
		int const_IDJumper;
		int const_IDPoisonBug;
		int const_IDSlope1;
		int const_IDSlope2;
		int const_IDSlope2Edge;
		int const_IDSlope2LevelTile;
		int const_IDFire;
		int const_IDEndBoss1;
		int const_IDEndBoss2;
		int const_IDEndBoss3;
		int const_IDEndBoss4;
		int const_IDDoor1;
		int const_IDDoor2;
		int const_IDWater;
		int const_IDJellyFish;
		int const_IDBlueFish;
		int const_IDArmadillo;
		int const_IDStatue;
		int const_IDDisappearingTile1;
		int const_IDDisappearingTile2;
		int const_IDDisappearingTile3;
		int const_IDDisappearingTile4;
		int const_IDBridge;
		int const_IDLeftWall;
		int const_IDRightWall;
		int const_IDBeeVert;
		int const_IDTimeBonus;
		int const_IDSingleStone;
		int const_IDMole;
		int const_IDFireball;
		int const_IDFirebowl;
		int const_IDSymbolPause;
		int const_IDSymbolArrowLeft;
		int const_IDSpecialStar;
		int const_IDSymbolArrowRight;
		int const_IDSymbolArrowUp;

		// Object types (the typ that loadLevel passes to newObject for each tile)
		const int const_typeJewel = 1;
		const int const_typeBee = 2;
		const int const_typeFish = 3;
		const int const_typeSnail = 4;
		const int const_typeHedgehog = 7;
		const int const_typeCrab = 8;
		const int const_typePlatform = 9;
		const int const_typeSpikeball = 10;
		const int const_typeHinge = 11;
		const int const_typeBall = 12;
		const int const_typeCheckpoint = 13;
		const int const_typePoisonBug = 15;
		const int const_typeFastEnemy = 16;
		const int const_typeJumper = 17;
		const int const_typeFire = 18;
		/// <summary>
		/// The three end-boss types take the consecutive values 24, 25 and 26, while four end-boss
		/// IDs are declared above.
		/// </summary>
		const int const_typeEndBoss = 24;
		const int const_typeEndBoss2 = 25;
		const int const_typeEndBoss3 = 26;
		const int const_typeArmadillo = 31;
		const int const_typeBlueFish = 32;
		const int const_typeJellyFish = 33;
		const int const_typeBeeVert = 36;
		const int const_typeTimeBonus = 37;
		const int const_typeMole = 38;
		const int const_typeFireball = 40;
		const int const_typeBonusItem = 41;

		/// <summary>
		/// gamestate is a plain int, so these members are stored and compared through int casts;
		/// for example, (int)gameStates.editor is 50 and (int)gameStates.ingame_editor_map_screen
		/// is 52.
		/// </summary>
		enum gameStates { editor = 50, ingame_editor_dialog = 51, ingame_editor_map_screen = 52 }

		int worldType;

		bool endbossActive;
		float nextRubyUpdate;
		int starBlockGID;
		int starBlockDX;
		int waterGID;
		int waterDX;

		/// <summary>
		/// KeyboardState is a struct, so until its first assignment it is the default state with no
		/// key held.
		/// </summary>
		KeyboardState oldKeyboardState;

		// Buttons
		Rectangle rectButtonSettings;


		/// <summary>
		/// These rectangle arrays are null until allocated, while the single Rectangle fields above
		/// start as the empty rectangle at 0,0.
		/// </summary>
		Rectangle[] rectButton;
		Rectangle[] rectIcon;
		Rectangle[] rectOnscreenButton;


		// Mouse handling
		int	mouseButtonPressed;
		int	oldMouseX;
		int	oldMouseY;

		int	numberOfMenuItems;
		int buttonPressed;

		int[] levelStars2;
		int page;

		bool onScreenButtons;

		int	decorationWidth;

		// Checkpoint
		int counterCheckpoint;
		int checkpointHit;

		int worldSelected;
		int characterSelected;
		int characterLoaded;

		bool roodieAvailable;

		// High score
		HighScoreData hiscore_world1;
		HighScoreData hiscore_world2;

		int showHighscoreDialog;
		string fileOpen;

		// Map2
		sprite[] animatedItems;
		int activeTileX;
		int activeTileY;
		/// <summary>
		/// Point is a struct, so this starts at (0,0) until a position is stored.
		/// </summary>
		Point failSafePosCroc;

		// Reload editor from store
		bool levelFinishedWithVideo;

		// Locked levels
		int[] lockNumberOfStars;
		int promoSpot1, promoSpot2;
		int oldGamestate;

		#region editor variables
		// Editor
		bool editorMode;
		bool editorShowGrid;
		bool editorTileSelectScreen;
		bool editorComeFromMenu;
		bool	editorWorldSelectScreen;

		int editorEraseMode;
		int editorSelectedTileIndex;
		int editorObjectSelected;
		int editorButtonSelected;

		Texture2D mSpriteEditorButtonPlay;
		Texture2D mSpriteEditorButtonBlank;
		Texture2D mSpriteEditorButtonSelected;
		Texture2D mSpriteEditorButtonEraser;
		Texture2D mSpriteEditorButtonSave;
		Texture2D mSpriteEditorButtonMainmenu;
		Texture2D mSpriteEditorButtonMap;
		Texture2D mSpriteEditorDirectionalArrow;
		Texture2D mSpriteEditorAdjustArrowUp, mSpriteEditorAdjustArrowRight, mSpriteEditorAdjustArrowDown, mSpriteEditorAdjustArrowLeft, mSpriteEditorAdjustArrowRotate;
		Texture2D mSpriteEditorButtonLeft, mSpriteEditorButtonRight, mSpriteEditorButtonUp, mSpriteEditorButtonDown;
		Texture2D mSpriteEditorButtonPlatformHoriz;
		Texture2D mSpriteEditorButtonPlatformVert;
		Texture2D mSpriteEditorButtonPlatformMinus;
		Texture2D mSpriteEditorButtonPlatformPlus;
		Texture2D mSpriteEditorMapButtonHorizPlus;
		Texture2D mSpriteEditorMapButtonHorizMinus;
		Texture2D mSpriteEditorMapButtonVertPlus;
		Texture2D mSpriteEditorMapButtonVertMinus;

		Texture2D mSpriteMap;
		Texture2D mSpriteEditorButtonX;
		
		Texture2D	mSpriteLevelSelectBackground;
		Texture2D	mSpriteLevelSelectButton;
		Texture2D	mSpriteLevelSelectButtonBig;
		Texture2D	mSpriteLevelButtonTextfieldEdit;
		Texture2D	mSpriteEditorWheel;

		Texture2D mSpriteGUIButtonSmall;
		Texture2D mSpriteGUIDiamondSmall;
		Texture2D mSpriteLevelButtonTextfieldCopy;
		Texture2D mSpriteLevelTextbox;
		Texture2D mSpriteIconDelete;
		Texture2D mSpriteIconEdit;
		Texture2D mSpriteIconPlay;
		Texture2D mSpriteIconPublish;
		Texture2D mSpriteIconPlus;
		Texture2D mSpriteStarContainer;
		Texture2D mSpriteStarActive;
		Texture2D mSpriteStarInactive;
		Texture2D mSpriteStarHalf;

		Texture2D[] mSpriteEditorWorldItems;

		Texture2D mSpriteButtonMakeNewLevel;
		Texture2D mSpriteButtonPlayLevels;
		Texture2D mSpriteBoxU, mSpriteBoxLU, mSpriteBoxL, mSpriteBoxLO, mSpriteBoxO, mSpriteBoxRO, mSpriteBoxR, mSpriteBoxRU;
		Texture2D mSpriteCompleted, mSpriteNotCompleted;

		Texture2D mSpriteEditorBeeArrowHoriz;
		Texture2D mSpriteEditorBeeArrowVert;

		Texture2D mSpriteOnlineModeButton;
		Texture2D mSpriteOnlineModeButtonPlay;
		Texture2D mSpriteOnlineModeButtonRandom;
		Texture2D mSpriteOnlineModeContainer;
		Texture2D mSpriteOnlineModeIconEditor;
		Texture2D mSpriteOnlineModeIconLatest;
		Texture2D mSpriteOnlineModeIconPopular;
		Texture2D mSpriteOnlineModeIconRandom;
		Texture2D mSpriteOnlineModeIconRated;
		Texture2D mSpriteOnlineModeIconSearch;

		Rectangle rectEditorButtonPlay;
		Rectangle rectEditorButtonTile;
		Rectangle rectEditorButtonEraser;
		Rectangle rectEditorArrowRight;
		Rectangle rectEditorArrowLeft;
		Rectangle rectEditorArrowUp;
		Rectangle rectEditorArrowDown;
		Rectangle rectEditorButtonWorldSelect;
		Rectangle rectEditorButtonMainmenu;
		Rectangle rectEditorButtonMap;
		Rectangle rectEditorButtonClose;
		Rectangle rectMap;
		Rectangle rectEditorButtonLeft;
		Rectangle rectEditorButtonRight;
		Rectangle rectEditorButtonUp;
		Rectangle rectEditorButtonDown;
		Rectangle rectButtonWidthMinus;
		Rectangle rectButtonWidthPlus;
		Rectangle rectButtonHeightMinus;
		Rectangle rectButtonHeightPlus;

		bool editorPlayerSelected;
		EditorObject[] editorObject;
		EditorObject[] editorObjectWorld;
		EditorObject[] editorDragObjects;

		int editorSelectedTile;
		sprite editorImagePlayer;

		LevelSelectClass[] levelSelect;
		LevelSelectClass[] levelSelectOnline;

		float dragStartY;
		float dragLastY;
		float dragSpeedY;
		float dragOffsetY;
		float dragTime;

		float publishPercentage;

		string userID;
		int textBoxSelectedLevel;
		string levelObjID;

		bool showLoadingScreen;
		string textLoadingScreen;

		// The level server; the setting CWR_LEVEL_SERVER points the game at another one.
		string urlAWS = Environment.GetEnvironmentVariable("CWR_LEVEL_SERVER") ?? "https://www.miradex.example/cwr";

		string searchStringMapID;
		string searchStringLevelname;
		bool	searchBoxNameInputOpen;
		bool	searchBoxMapIDOpen;

		int showMessageBox;
		string messageBoxButton1Text;
		string messageBoxButton2Text;
		string messageBoxText;
		int messageBoxNumberButtons;
		int messageBoxSelectedItem;

		int numberLevels;
		bool	wallJumpPossible;

		bool buttonAction;

		int ratingValue;
		Rectangle	rectStarContainer;

		const int MAXWIDTH = 250;
		const int MAXHEIGHT = 250;

		const int numberLayers = 4;

		bool buttonResizeMapClicked;
		int mapPanningStartX;
		int mapPanningStartY;
		/// <summary>
		/// MouseState is a struct. Its default has every button released and the position at (0,0),
		/// so the first frame compares against that.
		/// </summary>
		MouseState oldMouseState;

		datatupel[] ratingsTupel;

		string currentGUID;

		#endregion

		#region World variables

		// Worldmap
		int worldWidth;
		int worldHeight;
		int[,,] worldMapField;
		int[,] worldMapPath;
		// The cells isTileAPath is looking at the neighbours of.
		System.Collections.Generic.HashSet<Point> worldPathTilesChecked = new System.Collections.Generic.HashSet<Point>();

		float worldOffsetX;
		float worldOffsetY;
		float worldOffsetDX;
		float worldOffsetDY;


		Texture2D[]		mWorldTiles;
		int[]			mWorldTilesFirstGID;

		Texture2D[]		mSpritePlayerWorld;
		Texture2D[]		mSpriteWaterWaves;

		Texture2D[] mSpriteSmallClouds;
		Texture2D mSpriteSmallBackground;
		Texture2D mSpriteSmallBackgroundDummy;
		Texture2D mSpriteSmallBackgroundDiamond;
		Texture2D mSpriteSmallBackgroundPlay;
		Texture2D mSpriteSmallBackgroundTall;
		Texture2D mSpriteGUISpecialStar;

		sprite spriteSmallCroc;
		int tileWidthWorld;
		/// <summary>
		/// levelSolved and levelJewelsCollected are null until allocated, so their length is set
		/// wherever they are created.
		/// </summary>
		int[] levelSolved;
		int[] levelJewelsCollected;

		Rectangle rectPlayButtonWorld;

		int selectedLevel;

		int totalNumberOfSpecialStars;
		int numberOfSpecialStars;
		int levelCrocPosition;

		// Rating system
		int timesRun;
		bool alreadyRated;

		// Strings
		Windows.ApplicationModel.Resources.ResourceLoader loader;

		// Files
		Windows.Storage.StorageFolder storageFolder = Windows.Storage.ApplicationData.Current.RoamingFolder;

		// Music: the name of the playing background track ("" = none) and its volume
		string backgroundaudio
		{
			// The getter does not record which song was started. Any playing state of the shared
			// MediaPlayer reports "music2", and a paused or stopped player reports "".
			get { return MediaPlayer.State == MediaState.Playing ? "music2" : ""; }
			// The setter looks only at whether the value is empty. "" calls stopMusic, and any
			// other string, "music1" included, calls playMusic(2).
			set { if (value == "") stopMusic(); else playMusic(2); }
		}
		float VolumeMusic
		{
			// Reads and writes MediaPlayer.Volume, a static setting shared by every song and kept
			// in XNA's 0.0 to 1.0 range.
			get { return MediaPlayer.Volume; }
			set { MediaPlayer.Volume = value; }
		}

		// Online mode
		int onlineLevelMode;
		int onlineLevelIndex;

		#endregion


		/// <summary>
		/// The host builds this once, before Initialize and LoadContent run. The graphics device
		/// does not exist yet at this point, so only setup that needs no device belongs here.
		/// </summary>
		public Game1()
		{
			// The manager has to be created in the constructor. It registers itself as the game's
			// graphics service, and the device is made from it when the game starts running.
			graphics = new GraphicsDeviceManager(this);
			// Asset names passed to Content.Load are resolved relative to this folder.
			Content.RootDirectory = "Content";

			// Both landscape directions are allowed, so the display turns with the device but
			// never switches to portrait.
			graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;

			// A ResourceLoader built with no argument reads its strings from the app's default
			// resource file.
			loader = new Windows.ApplicationModel.Resources.ResourceLoader();

			// The handler runs each time the window's client area changes size. Subscribing in the
			// constructor means resizes are caught from the first frame on.
			Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);
		}
	}
}
