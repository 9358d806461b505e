using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Crocs_World_Run
{
    /// <summary>
    /// A single game object, such as the player, an enemy, a platform or an item. It holds motion,
    /// animation, collision and behaviour state together.
    /// </summary>
    class sprite
    {
        public float positionx;
        public float positiony;
        public float dx;
        public float dy;

        public int dataIndex;
        public int typ;
        public int typ2;

        //storage variable for behaviours
        public int mode;

        //0    normal
        //2    the sprite is in the expansion phase
        //3    the sprite is shrinking
        public int status;

        //use to lock player jump
        public bool lockJump;

        /// <summary>
        /// Bounds that the sprite moves between, in the same units as positionx and positiony.
        /// </summary>
        public float limitX1;
        public float limitX2;
        public float limitY1;
        public float limitY2;
        public float velX;

        //triggers for triggers like bubbles, that destroy themselves once they hit a certain condition
        public bool hit;

        //animation system updated by level timer
        public float animTimer;
        /// <summary>
        /// animFrame is a float so that it can advance by fractions each tick. Truncate it to get
        /// the frame to draw.
        /// </summary>
        public float animFrame;
        public bool animMirror;
        public int animDelta;
        
        public float height; //Frame height
        public float width;
        public int numberFrames;   //Number of frames per animation

        //useful for player
        public bool hasHelmet;
        public bool hasFireHelmet;
        public bool hasSpecialShot;
        public bool hasInvincibleShield;

        //circular spinning platform
        public float degrees;
        /// <summary>
        /// Starting angle for circular platforms. degrees holds the current angle.
        /// </summary>
        public int degreesStart;
        public float startPosX;
        public float startPosY;
        public float length;
        public bool killsPlayer;
        public bool isCircle;
        public bool canBeShot;

        //platform on which player is standing while platform is moving
        public int standingOnPlatform;
        //show pulsating effect while invincibility is active
        public float invincibleTimer;
        /// <summary>
        /// Offset from the position to the sprite's centre.
        /// </summary>
        public float deltaCenterPositionx;
        public float deltaCenterPositiony;
        public bool isCollectableItem;

        //useful for pickup items in level 11
        public float oldPosY;
        //visible to draw
        public bool visible;

        //global transformations
        public bool flipX;
        /// <summary>
        /// Transforms applied when drawing.
        /// </summary>
        public bool flipY;
        public float opacity;
        public float anchorPointx;
        public float anchorPointy;

        //animation framerate. Standard is 5. Do not use 0, which will be set to 5 by default.
        public float frameRate;

        //a frame at which a character is about to get killed. Default of 100 stands for unset
        public int killFrame;

        //0 stands for background layer and 1000 for foreground
        public int layer;

        //e.g. guy on a bike which can be jumped on (not being killable by default and with specific behavior for the lucus bike plattform)
        public bool canBeJumpedOn;

        //timer that is set for disappearing objects, in this the falling block
        public float disappearTimer;

        //the memory where spawn point data is stored for class 100
        public int checkpointID;

        public bool isOnSlope;

        //for displaying boss energy
        public float energy;
        public float maxEnergy;

        public bool isEndBoss;

        //for individual animation rates for certain characters
        public int numberFramesWalk;
        public int numberFramesIdle;
        public int numberFramesJump;
        public int numberFramesSwim;

        //controls the flight time of bubble shots to disapper after a certain time span
        public float bubbleTimer;

        //currently gridX and gridY is being used for carp fish movement to force 2 unit integer steps.
        public int gridX;
        public int gridY;
        
        //tileID stores the animation frame of shell hit spawns: (flying star?)
        public int tileID;

        //stores a redundant copy of level item number x which serves to be able to reposition the character after being killed
        public int saveX;
        public int saveY;

        public int direction;

        ///left is -1 right is 1 for both x and y
        public Rectangle rectAdjustLeft;
        public Rectangle rectAdjustRight;
        public Rectangle rectAdjustUp;
        public Rectangle rectAdjustDown;
        public Rectangle rectAdjustOption;     
        
        /// <summary>
        /// Only the position and speed are set explicitly. Every other field starts at 0, false or
        /// null, so frameRate starts at 0 and killFrame at 0 rather than 100. Code that relies on
        /// those defaults must assign them.
        /// </summary>
        public sprite()
        {
            positionx = 0;
            positiony = 0;
            dx = 0;
            dy = 0;
        
        }
    }
}
