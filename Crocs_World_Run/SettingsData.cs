using System;
using Microsoft.Xna.Framework;

namespace Crocs_World_Run
{
    /// <summary>
    /// Persisted settings and progress.
    /// </summary>
    public class settingsData
    {
        public bool mSound;
        public int timesRun;
        public bool alreadyRated;
        public bool mMusic;

        //onscreen controls are visible
        public bool onScreenButtons;
        //names of the dynamically loadable levels
        public String[] levelName;
        //saves all GUID of dynamically loadable levels
        public String[] levelGUID;
        //to load the right .xml file for the right level
        public String[] levelUnlockedString;
        //saves all version numbers of each level to make corresponding highscore entry
        public int[] version;

        /// <summary>
        /// Identifies the player.
        /// </summary>
        public String userID;

        //remember how many levels have been solved already to open up next levels
        public int[] levelSolved;
        //remember how many jewels per level have been collected
        public int[] levelJewelsCollected;

        //count all different loadable levels as a sum without version counting; used to clear memory
        public int numberLevels;
        //saves character to continues on the last character the player was on
        //0 CroCo, 1 Tiboy, 2 Nesro
        public int levelCrocPosition;

         
    }
}
