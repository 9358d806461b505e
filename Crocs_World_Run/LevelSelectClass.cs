/*
 * Holds one entry of a level selection list: its tile rectangle, button and field rectangles,
 * preview texture, name, GUID, version, rating and unlock data. The stored rectangles stay at
 * their unscrolled positions. Each get method returns a new copy moved up by a given offset, so
 * scrolling never changes the layout it was built from.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crocs_World_Run
{
    class LevelSelectClass
    {
        /// <summary>
        /// Button and field areas of the entry, read through the matching get methods with the
        /// current scroll offset.
        /// </summary>
        public Rectangle rectButtonPlay;
        public Rectangle rectButtonEdit;
        public Rectangle rectButtonPublish;
        public Rectangle rectButtonTextEdit;
        public Rectangle rectButtonDelete;
        public Rectangle rectButtonCopy;
        public Rectangle rectTextfield;
        public Rectangle rectIDField;
        public Rectangle rectStarContainer;

        /// <summary>
        /// Area of the whole entry; getRect returns it shifted by the scroll offset.
        /// </summary>
        public Rectangle rect;
        /// <summary>
        /// Preview image of the level map drawn in this entry.
        /// </summary>
        public Texture2D mapTexture;
        //store level name
        public String name;
        //store GUID as string
        public String guid;
        //store version
        public int version;
        //rating
        public int rating;
        //store unlock code for restoring
        public String levelUnlockedString;
        //store if level is unlocked (calculted by levelUnlockedString)
        public bool levelUnlocked;

        //help variable when sorting levels by priority to see if they have already been initialized
        public bool uninitialized;

        //use if the spacing between buttons needs to be adjusted (for example between Play and Edit button)
        public Rectangle getRect(float offsetY)
        {
            // The offset is subtracted and the result truncated toward zero: Y 300 with offset
            // 120.7 gives 179.3, stored as 179; Y 10 with offset 10.5 gives -0.5, stored as 0.
            return new Rectangle(rect.X, (int)(rect.Y - offsetY), rect.Width, rect.Height);
        }
        /// <summary>
        /// Same shift as getRect, applied to the Play button; the other getters do the same for
        /// their own rectangle.
        /// </summary>
        public Rectangle getRectPlay(float offsetY)
        {
            return new Rectangle(rectButtonPlay.X, (int)(rectButtonPlay.Y - offsetY), rectButtonPlay.Width, rectButtonPlay.Height);
        }
        public Rectangle getRectEdit(float offsetY)
        {
            return new Rectangle(rectButtonEdit.X, (int)(rectButtonEdit.Y - offsetY), rectButtonEdit.Width, rectButtonEdit.Height);
        }
        public Rectangle getRectPublish(float offsetY)
        {
            return new Rectangle(rectButtonPublish.X, (int)(rectButtonPublish.Y - offsetY), rectButtonPublish.Width, rectButtonPublish.Height);
        }
        public Rectangle getRectTextEdit(float offsetY)
        {
            return new Rectangle(rectButtonTextEdit.X, (int)(rectButtonTextEdit.Y - offsetY), rectButtonTextEdit.Width, rectButtonTextEdit.Height);
        }
        public Rectangle getRectButtonCopy(float offsetY)
        {
            return new Rectangle(rectButtonCopy.X, (int)(rectButtonCopy.Y - offsetY), rectButtonCopy.Width, rectButtonCopy.Height);
        }
        public Rectangle getRectTextfield(float offsetY)
        {
            return new Rectangle(rectTextfield.X, (int)(rectTextfield.Y - offsetY), rectTextfield.Width, rectTextfield.Height);
        }
        public Rectangle getRectIDField(float offsetY)
        {
            return new Rectangle(rectIDField.X, (int)(rectIDField.Y - offsetY), rectIDField.Width, rectIDField.Height);
        }
        public Rectangle getRectDelete(float offsetY)
        {
            return new Rectangle(rectButtonDelete.X, (int)(rectButtonDelete.Y - offsetY), rectButtonDelete.Width, rectButtonDelete.Height);
        }
        public Rectangle getRectStarContainer(float offsetY)
        {
            return new Rectangle(rectStarContainer.X, (int)(rectStarContainer.Y - offsetY), rectStarContainer.Width, rectStarContainer.Height);
        }
    }
}
