/*
 * Manages the custom levels on the level-select screen and the online spotlight list. Local levels
 * live in levelSelect, and numberLevels counts the used slots. The slot at index numberLevels is
 * laid out as one extra big-button row. Each level's map, mapdata and preview image sit in the
 * roaming folder, numbered from 1. Adding or removing a level edits the array and the files,
 * rebuilds the layout through loadLevelSelectScreen, then saves with saveSettingsData.
 * loadLevelSelectButtonsAWS fills levelSelectOnline from a semicolon-separated server reply, lays
 * out its rows and starts the preview loads. Most of these methods are async void, so callers
 * cannot await them.
 */
using System;
using System.IO;
using Windows.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using Windows.Storage.Streams;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Net;
using System.Net.Http;
using Crocs_World_Run;

namespace Croc_s_World_Run
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Loading and Saving
        /// <summary>
        /// Shifts every level after the deleted level number (1-based) down by one, both in
        /// levelSelect and in the roaming-folder files levelN.map, levelN.mapdata and mapN.png.
        /// Slots are 0-based in the array, while the files are numbered from 1, so file i + 1
        /// becomes file i and slot i becomes slot i - 1.
        /// </summary>
        async void resetLevelNames(int number)
        {
            // Runs from the deleted number up to numberLevels - 1. Example: numberLevels = 4 and
            // number = 2. At i = 2, slot 2 is copied to slot 1 and level3 becomes level2. At i =
            // 3, slot 3 is copied to slot 2 and level4 becomes level3. Slot 3 keeps stale values,
            // and it becomes the add row once numberLevels drops to 3.
            for(int i = number; i < numberLevels; i++)
            {
                // Name and guid are copied before the try. The array therefore shifts even when
                // the file renames for this index fail.
                levelSelect[i - 1].name = levelSelect[i].name;
                levelSelect[i - 1].guid = levelSelect[i].guid;
                try
                {
                    StorageFolder folder = ApplicationData.Current.RoamingFolder;

                    // GetFileAsync throws when the file is missing, so the null check never runs
                    // in that case. The catch then skips the renames for this index, including
                    // the mapdata and png renames below.
                    StorageFile file = await folder.GetFileAsync("level" + (i + 1) + ".map");
                    if (file != null)
                    {
                        // ReplaceExisting overwrites any file that already has the lower number.
                        // That name was freed either by removeLevel's delete or by the rename in
                        // the previous iteration.
                        await file.RenameAsync("level" + i + ".map", NameCollisionOption.ReplaceExisting);
                    }

                    // Unlike the .map and .png lookups, this one has no null check. A missing
                    // mapdata file ends in the catch, so the png rename for this index is skipped
                    // too.
                    file = await folder.GetFileAsync("level" + (i + 1) + ".mapdata");
                    await file.RenameAsync("level" + i + ".mapdata", NameCollisionOption.ReplaceExisting);

                    file = await folder.GetFileAsync("map" + (i + 1) + ".png");
                    if (file != null)
                    {
                        await file.RenameAsync("map" + i + ".png", NameCollisionOption.ReplaceExisting);
                    }
                }
                catch (Exception e)
                {

                }
            }
            // The clamp covers a call when no levels exist. There, 0 would drop to -1, and -1
            // would make levelSelect[numberLevels] invalid in loadLevelSelectScreen.
            numberLevels--;
            if (numberLevels < 0)
                numberLevels = 0;
            // Because of the awaits above, this runs only after every rename has finished.
            // loadLevelSelectScreen is async void, so saveSettingsData runs before its texture
            // loads complete.
            loadLevelSelectScreen();
            saveSettingsData();
        }

        /// <summary>
        /// Deletes custom level "number" (1-based). Its own files go first: the shift below only
        /// replaces them when the next level has files.
        /// </summary>
        void removeLevel(int number)
        {
            // Deletes this level's three files by path. System.IO.File.Delete does not throw when
            // a file is absent, so levels without a png or map still reach the shift.
            foreach (string file in new string[] { "level" + number + ".map", "level" + number + ".mapdata", "map" + number + ".png" })
            {
                System.IO.File.Delete(Path.Combine(ApplicationData.Current.RoamingFolder.Path, file));
            }
            // resetLevelNames is async void, so removeLevel returns before the renames and the
            // relayout finish.
            resetLevelNames(number);
        }

        /// <summary>
        /// Adds an empty custom level at the end of the list; the editor makes its map when it is
        /// first edited. The last slot of levelSelect stays the "add" row.
        /// </summary>
        void addNewLevel()
        {
            // Keeps the last array slot free for the add row. Example: with a length of 10, at
            // most 9 levels can be added.
            if (numberLevels >= levelSelect.Length - 1)
                return;
            levelSelect[numberLevels].name = "Level " + (numberLevels + 1);
            // Slots are reused after deletions and keep their old values. Clearing guid stops a
            // new level from inheriting the id of a level that once sat in this slot.
            levelSelect[numberLevels].guid = null;
            numberLevels++;
            loadLevelSelectScreen();
            saveSettingsData();
        }

        /// <summary>
        /// Builds every on-screen rectangle for the local list, then loads each preview texture.
        /// Rows stack vertically with a pitch of 1.3 background heights. Example: with a background
        /// height of 100 and scaleFactor 1, row i starts at y = 130 * i and is 100 tall. Each row
        /// holds two button columns, and the top and bottom buttons are centred at 28% and 72% of
        /// the row height.
        /// </summary>
        async void loadLevelSelectScreen()
        {
            for (int i = 0; i < numberLevels; i++)
            {
                levelSelect[i].rect = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteLevelSelectBackground.Width * scaleFactor * 0.5f), (int)(i * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f), (int)(mSpriteLevelSelectBackground.Width * scaleFactor), (int)(mSpriteLevelSelectBackground.Height * scaleFactor));
                // Edit and play share the inner column, whose left edge is 2.25 button widths in
                // from the row's right edge. Publish and delete use the outer column at 1.2
                // widths.
                levelSelect[i].rectButtonEdit = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 2.25f), (int)(levelSelect[i].rect.Y + levelSelect[i].rect.Height * 0.28f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                       (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                levelSelect[i].rectButtonPlay = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 2.25f), (int)(levelSelect[i].rect.Y + levelSelect[i].rect.Height * 0.72f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                       (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));

                levelSelect[i].rectButtonPublish = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 1.2f), (int)(levelSelect[i].rect.Y + levelSelect[i].rect.Height * 0.28f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                        (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                levelSelect[i].rectButtonDelete = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 1.2f), (int)(levelSelect[i].rect.Y + levelSelect[i].rect.Height * 0.72f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                       (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));

                // The text-edit button and the text field take their Y from the edit button, so
                // they line up with the top button row.
                levelSelect[i].rectButtonTextEdit = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width * 0.48f), levelSelect[i].rectButtonEdit.Y,
                                       (int)(mSpriteLevelButtonTextfieldEdit.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));

                levelSelect[i].rectTextfield = new Rectangle((int)(levelSelect[i].rect.X + levelSelect[i].rect.Width * 0.04f), levelSelect[i].rectButtonEdit.Y,
                                      (int)(mSpriteLevelTextbox.Width * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));
                // The copy button and the ID field have their bottoms aligned with the play
                // button's bottom.
                levelSelect[i].rectButtonCopy = new Rectangle(levelSelect[i].rectButtonTextEdit.X, (int)(levelSelect[i].rectButtonPlay.Y + levelSelect[i].rectButtonPlay.Height - mSpriteLevelButtonTextfieldCopy.Height * scaleFactor * 1f),
                                   (int)(mSpriteLevelButtonTextfieldCopy.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));
                levelSelect[i].rectIDField = new Rectangle(levelSelect[i].rectTextfield.X, (int)(levelSelect[i].rectButtonPlay.Y + levelSelect[i].rectButtonPlay.Height - mSpriteLevelTextbox.Height * scaleFactor * 1f),
                                   (int)(mSpriteLevelTextbox.Width * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));

                // The loop pauses at each await. Later rows get their rectangles only after the
                // earlier finished-checks complete. Row i is checked as level number i + 1.
                levelSelect[i].levelUnlocked = (await isLevelFinished(i + 1));
            }
            // The add row is sized from the big button sprite but placed at the next row pitch, so
            // it sits directly below the last level.
            levelSelect[numberLevels].rect = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteLevelSelectButtonBig.Width * scaleFactor * 0.5f), (int)(numberLevels * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f), (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor), (int)(mSpriteLevelSelectButtonBig.Height * scaleFactor));

            // Previews load in a second pass, so every rectangle has been set before any file
            // reads begin.
            for (int i = 0; i < numberLevels; i++)
            {
                try
                {
                    using (var stream = await Windows.Storage.ApplicationData.Current.RoamingFolder
                            .OpenStreamForReadAsync("map" + (i + 1) + ".png"))
                        levelSelect[i].mapTexture = Texture2D.FromStream(GraphicsDevice, stream);
                }
                catch (Exception e)
                {
                    // A missing or unreadable mapN.png falls back to the "mapempty" content
                    // texture.
                    levelSelect[i].mapTexture = this.Content.Load<Texture2D>("mapempty");
                }
            }
        }

        /// <summary>
        /// Downloads the spotlight level list and fills levelSelectOnline. It lays out the rows,
        /// hides the loading screen and calls loadMapTextureFromAWS for each level. Any failure
        /// returns menustate to 0.
        /// </summary>
        async void loadLevelSelectButtonsAWS()
        {
            try
            {
                string url = urlAWS + "/getlevelsspotlight.php?fv=4";
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Add("User-Agent", "Crocs World app client");
                using var httpClient = new System.Net.Http.HttpClient();

                // ResponseHeadersRead makes SendAsync return once the headers arrive. The status
                // is checked before the body is read.
                using var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // A non-OK status sends the menu back to state 0 without touching
                    // levelSelectOnline, and without the loading screen.
                    menustate = 0;
                    showLoadingScreen = false;
                    return;
                }

                var httpResponseBody = await response.Content.ReadAsStringAsync();
                // The reply is read as records of five ';'-separated fields: guid, name, stars,
                // divisor, version.
                var fields = httpResponseBody.Split(';');
                // The count assumes every record ends with ';'. Example: two records give 11
                // fields, so (11 - 1) / 5 + 1 = 3 entries, two levels plus a final entry. An empty
                // body gives 1 field, which leaves only the final entry.
                levelSelectOnline = new LevelSelectClass[(fields.Length - 1) / 5+1];
                for (int i = 0; i < levelSelectOnline.Length; i++)
                {
                    // Every entry, including the final one, is created before the break. The
                    // layout loop below can then set rectangles on all of them.
                    levelSelectOnline[i] = new LevelSelectClass();
                    if (i == levelSelectOnline.Length - 1)
                        break;
                    levelSelectOnline[i].name = fields[i * 5 + 1];
                    levelSelectOnline[i].guid = fields[i * 5 + 0];
                    // Int32.Parse throws on a malformed field; the outer catch then leaves
                    // levelSelectOnline partly filled and goes back to the main menu.
                    int stars = Int32.Parse(fields[i * 5 + 2]);
                    int divisor = Int32.Parse(fields[i * 5 + 3]);
                    // A zero divisor is treated as 1, so the rating becomes stars*100 instead of
                    // throwing a divide-by-zero.
                    if (divisor == 0)
                        divisor = 1;
                    // Rating is stars/divisor as a percentage. Example: stars = 3, divisor = 4 gives 75.
                    levelSelectOnline[i].rating = (int)((float)stars / divisor * 100f);
                    // The version comes from the fifth field of the record.
                    levelSelectOnline[i].version = Int32.Parse(fields[i * 5 + 4]);
                }
                // The online layout differs from the local one. A big play button sits in the
                // outer area, with the star container centred below it at 73% of the row height.
                // Copy and the ID field sit at 93%.
                for (int i = 0; i < levelSelectOnline.Length; i++)
                {
                    levelSelectOnline[i].rect = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteLevelSelectBackground.Width * scaleFactor * 0.5f), (int)(i * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f), (int)(mSpriteLevelSelectBackground.Width * scaleFactor), (int)(mSpriteLevelSelectBackground.Height * scaleFactor));
                    levelSelectOnline[i].rectButtonEdit = new Rectangle((int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 2.25f), (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.28f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                           (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                    // The big play button's left edge is 1.15 big-button widths in from the row's
                    // right edge. The edit button computed above shares its top row.
                    levelSelectOnline[i].rectButtonPlay = new Rectangle((int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButtonBig.Width * scaleFactor * 1.15f), (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.28f - mSpriteLevelSelectButtonBig.Height * scaleFactor * 0.5f),
                                           (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor), (int)(mSpriteLevelSelectButtonBig.Height * scaleFactor));
                    levelSelectOnline[i].rectStarContainer = new Rectangle((int)(levelSelectOnline[i].rectButtonPlay.X + levelSelectOnline[i].rectButtonPlay.Width * 0.5f - mSpriteStarContainer.Width * scaleFactor * 0.5f), (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.73f - mSpriteStarContainer.Height * scaleFactor * 0.5f),
                                       (int)(mSpriteStarContainer.Width * scaleFactor), (int)(mSpriteStarContainer.Height * scaleFactor));

                    levelSelectOnline[i].rectButtonPublish = new Rectangle((int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 1.2f), (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.28f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                            (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));
                    levelSelectOnline[i].rectButtonDelete = new Rectangle((int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 1.2f), (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.72f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                           (int)(mSpriteLevelSelectButton.Width * scaleFactor), (int)(mSpriteLevelSelectButton.Height * scaleFactor));

                    levelSelectOnline[i].rectButtonTextEdit = new Rectangle((int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width * 0.48f), levelSelectOnline[i].rectButtonEdit.Y,
                                           (int)(mSpriteLevelButtonTextfieldEdit.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));

                    levelSelectOnline[i].rectTextfield = new Rectangle((int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width * 0.04f), levelSelectOnline[i].rectButtonEdit.Y,
                                          (int)(mSpriteLevelTextbox.Width * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));
                    levelSelectOnline[i].rectButtonCopy = new Rectangle(levelSelectOnline[i].rectButtonTextEdit.X, (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.93f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                       (int)(mSpriteLevelButtonTextfieldCopy.Width * scaleFactor), (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor));
                    levelSelectOnline[i].rectIDField = new Rectangle(levelSelectOnline[i].rectTextfield.X, (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.93f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),
                                       (int)(mSpriteLevelTextbox.Width * scaleFactor), (int)(mSpriteLevelTextbox.Height * scaleFactor));
                }
                // Overwrites the final entry's row rectangle with a centred big-button rectangle
                // at the next row pitch, after the loop has given it a normal row.
                levelSelectOnline[levelSelectOnline.Length - 1].rect = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteLevelSelectButtonBig.Width * scaleFactor * 0.5f), (int)((levelSelectOnline.Length-1) * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f), (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor), (int)(mSpriteLevelSelectButtonBig.Height * scaleFactor));
                 // The loading screen is hidden before any preview loads start. The calls are not
                 // awaited and cover only real level indices, skipping the final entry.
                 showLoadingScreen = false;
                for(int i = 0; i < levelSelectOnline.Length-1; i++)
                 loadMapTextureFromAWS(i);
              }
            catch (Exception e)
            {
                // A failed request or a malformed reply goes back to the main menu, as a non-OK
                // status does.
                menustate = 0;
                showLoadingScreen = false;
            }
        }

        #endregion
    }
}
