/*
 * Saves and restores game progress and editor levels in the app's roaming folder. saveSettingsData
 * copies the music and sound flags, per-level arrays, level-select entries and run counters into a
 * settingsData object and XML-serializes it to settings.xml. LoadGameData allocates fixed-size
 * arrays, fills them from that file and falls back to defaults whenever reading fails, then
 * recomputes the special-star total. The editor path writes the current map as tile-map XML with
 * four base64 layers, plus a .mapdata file listing fireball objects; its callers then leave the
 * editor or reload level 0. saveSettingsData sizes its arrays from levelSelect and levelSolved,
 * which LoadGameData allocates.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Windows.Storage;
using Windows.Storage.Streams;
using Crocs_World_Run;

namespace Croc_s_World_Run
{
    public partial class Game1 : Game
    {
		/// <summary>
		/// Writes mSpriteMap as a PNG at its full width and height under the given name in the
		/// roaming folder, replacing any file of that name.
		/// </summary>
		private async void saveSpriteFile(string file)
		{
			// The using block disposes the stream even if SaveAsPng throws.
			using (Stream stream = await ApplicationData.Current.RoamingFolder.OpenStreamForWriteAsync(file, CreationCollisionOption.ReplaceExisting))
			{
				this.mSpriteMap.SaveAsPng(stream, this.mSpriteMap.Width, this.mSpriteMap.Height);
			}
		}

		/// <summary>
		/// Builds a settingsData snapshot with its own arrays, copying the game's arrays element by
		/// element, then serializes it. Any exception, whether from copying or writing, is caught,
		/// so a failed save leaves the game state untouched and reports nothing to the caller.
		/// </summary>
		private async void saveSettingsData()
        {
            try
            {
                settingsData data = new settingsData();
                data.mMusic = this.mMusic;
                data.mSound = this.mSound;
                // One name, GUID and unlock string is stored per level-select slot, so these
                // arrays match levelSelect's length.
                data.levelName = new string[this.levelSelect.Length];
                data.levelGUID = new string[this.levelSelect.Length];
                data.levelUnlockedString = new string[this.levelSelect.Length];
                data.numberLevels = this.numberLevels;
                // version always has 1000 entries, but only the first levelSelect.Length are
                // filled and the rest stay 0. More than 1000 level slots would throw in the loop
                // below and abort the whole save through the outer catch.
                data.version = new int[1000];
                data.levelSolved = new int[this.levelSolved.Length];
                data.levelJewelsCollected = new int[this.levelJewelsCollected.Length];
                data.levelCrocPosition = this.levelCrocPosition;
                for (int i = 0; i < data.levelSolved.Length; i++)
                {
                    data.levelSolved[i] = this.levelSolved[i];
                }
                for (int i = 0; i < data.levelJewelsCollected.Length; i++)
                {
                    data.levelJewelsCollected[i] = this.levelJewelsCollected[i];
                }
                // Every levelSelect slot must be non-null here, or the save aborts. LoadGameData
                // creates an object in each slot on each of its paths.
                for (int i = 0; i < this.levelSelect.Length; i++)
                {
                    data.levelName[i] = this.levelSelect[i].name;
                    data.levelGUID[i] = this.levelSelect[i].guid;
                    data.version[i] = this.levelSelect[i].version;
                    data.levelUnlockedString[i] = this.levelSelect[i].levelUnlockedString;
                }
                data.userID = this.userID;
                data.timesRun = this.timesRun;
                data.alreadyRated = this.alreadyRated;

                StorageFolder storageFolder = ApplicationData.Current.RoamingFolder;

                XmlSerializer serializer = new XmlSerializer(typeof(settingsData));

                try
                {
                    // ReplaceExisting gives a fresh file, so writing from offset 0 leaves no
                    // trailing bytes from a longer earlier save.
                    StorageFile file = await ApplicationData.Current.RoamingFolder.CreateFileAsync("settings.xml", CreationCollisionOption.ReplaceExisting);
                    using (IRandomAccessStream fs = await file.OpenAsync(FileAccessMode.ReadWrite))
                    {
                        using (IOutputStream output = fs.GetOutputStreamAt(0))
                        {
                            serializer.Serialize(output.AsStreamForWrite(), data);
                            // The output is flushed before the using blocks dispose the streams,
                            // so the serialized XML reaches the file.
                            await output.FlushAsync();
                        }
                    }
                }
                catch (Exception e)
                {

                }

                data = null;
                serializer = null;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// The array sizes set here define the saved layout: 100 level slots, 1000 rating tuples,
        /// and 60 solved and jewel entries. Deserialized data is copied into these arrays by their
        /// lengths, not by the lengths stored in the file.
        /// </summary>
        private async void LoadGameData()
        {
            this.levelSelect = new LevelSelectClass[100];
            this.ratingsTupel = new datatupel[1000];

            this.levelSolved = new int[60];
            this.levelJewelsCollected = new int[60];

            settingsData data = new settingsData();
            data.levelSolved = new int[this.levelSolved.Length];
            data.levelJewelsCollected = new int[this.levelJewelsCollected.Length];

            for (int i = 0; i < data.levelSolved.Length; i++)
            {
                data.levelSolved[i] = -1;
            }

            StorageFolder storageFolder = ApplicationData.Current.RoamingFolder;

            XmlSerializer serializer = new XmlSerializer(typeof(settingsData));

            try
            {
                // OpenIfExists creates an empty settings.xml on first run. Deserializing an empty
                // file throws, so a first run ends in the catch block's defaults.
                IStorageFile sessionFile = await ApplicationData.Current.RoamingFolder.CreateFileAsync("settings.xml", CreationCollisionOption.OpenIfExists);
                // With no file object, the defaults are music and sound on, a new random user ID,
                // names "Level 1" to "Level 100", and every level unsolved (-1).
                if (sessionFile == null)
                {
                    this.mMusic = true;
                    this.mSound = true;
                    this.userID = Guid.NewGuid().ToString();
                    for (int i = 0; i < this.levelSelect.Length; i++)
                    {
                        this.levelSelect[i] = new LevelSelectClass();
                        this.levelSelect[i].name = "Level " + (i + 1);
                    }
                    for (int i = 0; i < this.levelSolved.Length; i++)
                    {
                        this.levelSolved[i] = -1;
                    }
                }

                using (IRandomAccessStreamWithContentType input = await sessionFile.OpenReadAsync())
                {
                    // The copy loops below read 100 level entries and 60 solved and jewel entries
                    // from the file's arrays. A file holding shorter arrays throws partway
                    // through, and the catch block then overwrites the fields already assigned.
                    data = (settingsData)serializer.Deserialize(input.AsStreamForRead());
                    this.mMusic = data.mMusic;
                    this.mSound = data.mSound;
                    this.userID = data.userID;
                    this.timesRun = data.timesRun;
                    this.alreadyRated = data.alreadyRated;
                    this.numberLevels = data.numberLevels;
                    this.levelCrocPosition = data.levelCrocPosition;
                    // A stored position of 0 or less becomes 1, the same value the defaults use.
                    if (this.levelCrocPosition <= 0) this.levelCrocPosition = 1;
                    for (int i = 0; i < this.levelSelect.Length; i++)
                    {
                        this.levelSelect[i] = new LevelSelectClass();
                        this.levelSelect[i].name = data.levelName[i];
                        this.levelSelect[i].guid = data.levelGUID[i];
                        this.levelSelect[i].version = data.version[i];
                        this.levelSelect[i].levelUnlockedString = data.levelUnlockedString[i];
                    }
                    for (int i = 0; i < this.levelSolved.Length; i++)
                    {
                        this.levelSolved[i] = data.levelSolved[i];
                    }
                    for (int i = 0; i < this.levelJewelsCollected.Length; i++)
                    {
                        this.levelJewelsCollected[i] = data.levelJewelsCollected[i];
                    }
                }
            }
            catch (Exception e)
            {
                // Defaults after any load failure. timesRun and alreadyRated are not reset, so
                // they keep either their previous values or those read from the file before the
                // failure.
                this.mMusic = true;
                this.mSound = true;
                this.userID = Guid.NewGuid().ToString();
                this.ratingsTupel = new datatupel[1000];
                this.levelSelect = new LevelSelectClass[100];
                for (int i = 0; i < this.levelSelect.Length; i++)
                {
                    this.levelSelect[i] = new LevelSelectClass();
                    this.levelSelect[i].name = "Level " + (i + 1);
                }
                for (int i = 0; i < this.levelSolved.Length; i++)
                {
                    this.levelSolved[i] = -1;
                }

                this.levelCrocPosition = 1;
                this.numberLevels = 0;
                // A freshly allocated array is all zeros, so no jewels count as collected.
                this.levelJewelsCollected = new int[this.levelJewelsCollected.Length];
            }
            // Runs after both the success and the fallback path, so the star total always matches
            // the levelSolved array just loaded. Example: solved values {3, -1, 2} give 3 + 0 + 2
            // = 5.
            this.CalculateTotalNumberOfSpecialStars();
        }

        /// <summary>
        /// The star total is the sum of the special stars of every solved level (an unsolved
        /// level holds -1 and counts nothing).
        /// </summary>
        private void CalculateTotalNumberOfSpecialStars()
        {
            this.totalNumberOfSpecialStars = 0;
            for (int i = 0; i < this.levelSolved.Length; i++)
            {
                this.totalNumberOfSpecialStars += Math.Max(0, this.levelSolved[i]);
            }
        }

        /// <summary>
        /// The save is awaited so both files for slot mLevel are written before the level select
        /// screen is loaded. Only then does the method leave editor mode and set the menu and game
        /// state values.
        /// </summary>
        private async void saveLevelAsFile()
        {
            await this.editorSaveLevelData(mLevel);
            this.loadLevelSelectScreen();
            this.editorMode = false;
            this.menustate = 3;
            this.gamestate = 0;
        }

        /// <summary>
        /// Saves the editor map to slot 0 (level.map and level.mapdata), clears the player's
        /// helmet, special-shot and fire-helmet flags, facing, stones and bonus, and then reloads
        /// level 0 from that slot.
        /// </summary>
        private async void editorButtonClearLevelCallback()
        {
            await this.editorSaveLevelData(0);
            this.imagePlayer.hasHelmet = false;
            this.imagePlayer.hasSpecialShot = false;
            this.imagePlayer.hasFireHelmet = false;
            this.imagePlayer.flipX = false;
            this.numberStones = 0;
            this.bonus = 0;
            this.loadLevel(0, "");
        }

        /// <summary>
        /// Merges the editor grid with the game field into four layers and packs each layer as 4
        /// bytes per tile in row-major order. It then writes the .map XML and the .mapdata object
        /// list in separate try blocks, so a failure in the first still lets the second run. The
        /// method always returns 0.
        /// </summary>
        private async Task<int> editorSaveLevelData(int index)
        {
            Int32[,,] mapData = new Int32[this.mapWidth, this.mapHeight, 4];
            // The player's row is flipped to count from the other edge. Example: with mapHeight 20
            // and positiony 0, the row passed is 20 - 0 - 1 = 19.
            this.setEditorGID(this.editorImagePlayer.positionx, (this.mapHeight - this.editorImagePlayer.positiony) - 1, 1, this.const_IDCroc);

            for (int x = 0; x < this.mapWidth; x++)
            {
                for (int y = 0; y < this.mapHeight; y++)
                {
                    mapData[x, y, 0] = this.editorGameField[x, y, 0];
                    // Layer 1 always comes from gameField, not from the editor grid.
                    mapData[x, y, 1] = this.gameField[x, y, 1];
                    mapData[x, y, 2] = this.editorGameField[x, y, 2];
                    mapData[x, y, 3] = this.editorGameField[x, y, 3];

                    // Where the editor's layer 0 holds 2, the game field's layer 0 value is
                    // written instead.
                    if (this.editorGameField[x, y, 0] == 2) mapData[x, y, 0] = this.gameField[x, y, 0];
                }
            }

            // Each tile takes 4 bytes, but only the first is set below. The (Byte) cast keeps just
            // the low 8 bits, so tile IDs survive only in the range 0 to 255, followed by three
            // zero bytes.
            Byte[] layer1Bytes = new Byte[this.mapWidth * this.mapHeight * 4];
            Byte[] layer2Bytes = new Byte[this.mapWidth * this.mapHeight * 4];
            Byte[] layer3Bytes = new Byte[this.mapWidth * this.mapHeight * 4];
            Byte[] layer4Bytes = new Byte[this.mapWidth * this.mapHeight * 4];

            for (int x = 0; x < this.mapWidth; x++)
            {
                for (int y = 0; y < this.mapHeight; y++)
                {
                    // The offset is x*4 + y*mapWidth*4. Example: with mapWidth 10, the tile at
                    // x=3, y=2 starts at byte 12 + 80 = 92.
                    layer1Bytes[(x * 4) + (y * this.mapWidth * 4)] = (Byte)(mapData[x, y, 0]);
                    layer2Bytes[(x * 4) + (y * this.mapWidth * 4)] = (Byte)(mapData[x, y, 1]);
                    layer3Bytes[(x * 4) + (y * this.mapWidth * 4)] = (Byte)(mapData[x, y, 2]);
                    layer4Bytes[(x * 4) + (y * this.mapWidth * 4)] = (Byte)(mapData[x, y, 3]);
                }
            }

            string layer1Base64 = Convert.ToBase64String(layer1Bytes);
            string layer2Base64 = Convert.ToBase64String(layer2Bytes);
            string layer3Base64 = Convert.ToBase64String(layer3Bytes);
            string layer4Base64 = Convert.ToBase64String(layer4Bytes);

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
            
			// Example: index 5 gives "level5.map", and index 0 gives "level.map".
			string file = "level" + index + ".map";
			if (index == 0) file = "level.map";

            try
            {
				using (Stream fileStream = await ApplicationData.Current.RoamingFolder.OpenStreamForWriteAsync(file, CreationCollisionOption.ReplaceExisting))
				{
					using (XmlWriter writer = XmlWriter.Create(fileStream, settings))
					{
					writer.WriteStartDocument();
                    // The world attribute and the first tileset's image name both come from
                    // worldType. Tiles are 128 pixels square.
                    writer.WriteStartElement("map");
                    writer.WriteAttributeString("version", "3");
                    writer.WriteAttributeString("world", "" + this.worldType);
                    writer.WriteAttributeString("orientation", "orthogonal");
                    writer.WriteAttributeString("renderorder", "right-down");
                    writer.WriteAttributeString("width", this.mapWidth.ToString());
                    writer.WriteAttributeString("height", this.mapHeight.ToString());
                    writer.WriteAttributeString("tilewidth", "128");
                    writer.WriteAttributeString("tileheight", "128");
                    writer.WriteStartElement("tileset");
                    writer.WriteAttributeString("firstgid", "1");
                    writer.WriteAttributeString("name", "Layer1");
                    writer.WriteAttributeString("tilewidth", "128");
                    writer.WriteAttributeString("tileheight", "128");
                    writer.WriteStartElement("image");
                    writer.WriteAttributeString("source", "tileset" + this.worldType + ".PNG");
                    writer.WriteAttributeString("width", "1408");
                    writer.WriteAttributeString("height", "1536");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("tileset");
                    // The first tileset image is 1408x1536, which at 128 pixels per tile is 11x12
                    // = 132 tiles (IDs 1 to 132). The decoration IDs therefore start at 133.
                    writer.WriteAttributeString("firstgid", "133");
                    writer.WriteAttributeString("name", "Decoration");
                    writer.WriteAttributeString("tilewidth", "128");
                    writer.WriteAttributeString("tileheight", "128");
                    writer.WriteStartElement("image");
                    writer.WriteAttributeString("source", "World_01_Decor.PNG");
                    // 1280x1280 at 128 pixels per tile gives 10x10 = 100 decoration tiles, IDs 133
                    // to 232, which still fit the one-byte tile encoding.
                    writer.WriteAttributeString("width", "1280");
                    writer.WriteAttributeString("height", "1280");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("layer");
                    writer.WriteAttributeString("name", "Decoration");
                    writer.WriteAttributeString("width", this.mapWidth.ToString());
                    writer.WriteAttributeString("height", this.mapHeight.ToString());
                    writer.WriteStartElement("data");
                    // The layers are written in the order Decoration, Ebene2, Ebene1, Platform,
                    // using layer3, layer2, layer1 and layer4 data respectively.
                    writer.WriteAttributeString("encoding", "base64");
                    // Layers are written in the order Decoration (layer3Bytes), Ebene2 (layer2Bytes),
                    // Ebene1 (layer1Bytes), Platform (layer4Bytes). The array order and the file order
                    // differ, so keep this mapping when reordering.
                    writer.WriteString(layer3Base64);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("layer");
					writer.WriteAttributeString("name", "Ebene2");
                    writer.WriteAttributeString("width", this.mapWidth.ToString());
                    writer.WriteAttributeString("height", this.mapHeight.ToString());
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("encoding", "base64");
                    writer.WriteString(layer2Base64);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("layer");
					writer.WriteAttributeString("name", "Ebene1");
                    writer.WriteAttributeString("width", this.mapWidth.ToString());
                    writer.WriteAttributeString("height", this.mapHeight.ToString());
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("encoding", "base64");
                    writer.WriteString(layer1Base64);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("layer");
                    writer.WriteAttributeString("name", "Platform");
                    writer.WriteAttributeString("width", this.mapWidth.ToString());
                    writer.WriteAttributeString("height", this.mapHeight.ToString());
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("encoding", "base64");
                    writer.WriteString(layer4Base64);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
					}
				}
            }
            catch (Exception e)
            {
                
            }


            // Example: index 5 gives "level5.mapdata", and index 0 gives "level.mapdata".
            file = "level" + index + ".mapdata";
            if (index == 0) file = "level.map" + "data";

            try
            {
                using (Stream fileStream = await ApplicationData.Current.RoamingFolder.OpenStreamForWriteAsync(file, CreationCollisionOption.ReplaceExisting))
				{
                    using (XmlWriter writer = XmlWriter.Create(fileStream, settings))
					{
                    writer.WriteStartDocument();
                    writer.WriteStartElement("objectdata");

                    // Only fireball objects are stored. Their row is written as mapHeight - gridY
                    // (gridY 3 with mapHeight 20 gives 17), and the same flipped coordinates index
                    // layerObjectData. A coordinate outside that array throws, and the catch
                    // leaves the rest of the file unwritten.
                    for (int i = 0; i < this.objects.Length; i++)
                    {
                        if (this.objects[i].typ == const_typeFireball)
                        {
                            int x = this.objects[i].gridX;
                            int y = this.mapHeight - this.objects[i].gridY;
                            writer.WriteStartElement("objectdatafireball");
                            writer.WriteAttributeString("x", x.ToString());
                            writer.WriteAttributeString("y", y.ToString());
                            writer.WriteAttributeString("type", this.objects[i].typ.ToString());
                            writer.WriteAttributeString("length", this.layerObjectData[x, y].length.ToString());
                            writer.WriteAttributeString("degrees", this.layerObjectData[x, y].degrees.ToString());
                            writer.WriteAttributeString("direction", this.layerObjectData[x, y].direction.ToString());
                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
					}
                }
            }
            catch (Exception e)
            {

            }

            // Callers only await completion; the result carries no status.
            return 0;
        }
    }
}
