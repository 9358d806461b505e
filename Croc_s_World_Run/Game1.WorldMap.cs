/*
 * Publishes custom levels to a server, records which levels are finished, and loads and draws
 * levels and the world map, including its level badges, castle locks and drifting clouds. The
 * level loader and the world-map loader both decode base64 tile layers from XML into grids.
 * loadLevelData fills gameField, and editorGameField in editor mode. loadWorldMapData fills
 * worldMapField, places the small croc and then seeds the clouds, so it must run before the draw
 * and cloud methods use those arrays. setWorldMapCenter sets worldOffsetX/Y, which drawWorldMap,
 * drawWorldMapHUD and DrawWorldClouds all read to scroll. The drawing methods read cells only
 * through getWorldTileGID, and drawWorldMapHUD writes selectedLevel and rectPlayButtonWorld as it
 * draws.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using System.Threading.Tasks;

using Windows.Storage;
using System.Xml;
using Windows.ApplicationModel;
using System.IO;

using System.Xml.Serialization;
using System.Net.Http;
using Windows.UI.Xaml;
using Windows.UI.Core;
using Windows.System;
using Crocs_World_Run;


namespace Croc_s_World_Run
{
	public partial class Game1 : Game
	{
		 
		//#### ASYNC TASKS ####
		// Publishes custom level i (0-based; its files are level{i+1}.map and map{i+1}.png) as a new
		// version under its map id (a new id the first time). Menu state 4 shows the progress, then
		// "Level published" or the error: 1 no connection, 2 upload failed, 3 not taken by the server.
		async void publishAsyncTask(int i)
		{  
			// The progress state is set before any await, so the menu switches to the progress
			// view at once.
			menustate = 4;
			publishPercentage = 0;
			// A stored id is reused so that republishing adds a version under the same map id; a
			// new id is requested only when none is stored.
			string objId = levelSelect[i].guid ?? await createObjectId();
			// For example, a stored version of 2 publishes as 3. The stored version only changes
			// after the server accepts the level, so a failed attempt retries the same number.
			int version = levelSelect[i].version + 1;
			if (!IsConnectedToInternet())
			{
				// Values above 100 are the error codes listed above, offset by 100.
				publishPercentage = 101;
				return;
			}
			try
			{
				string appData = ApplicationData.Current.RoamingFolder.Path;
				// The copy is named from the id and version, so id "abc" at version 3 gives
				// "levelabc3.map". Overwrite is true so that a retry replaces an earlier copy.
				File.Copy(Path.Combine(appData, "level" + (i + 1) + ".map"), Path.Combine(appData, "level" + objId + version + ".map"), true);
				// The preview image is optional; without it only the map file is copied and
				// uploaded.
				if (File.Exists(Path.Combine(appData, "map" + (i + 1) + ".png")))
					File.Copy(Path.Combine(appData, "map" + (i + 1) + ".png"), Path.Combine(appData, "map" + objId + version + ".png"), true);
				publishPercentage = 10;
				// A false result from the upload is reported with the same code as an exception.
				if (!await uploadLevelToAWS(objId, version))
				{
					publishPercentage = 102;
					return;
				}
				// The level name is escaped and sent empty when null.
				var requestMessage = new HttpRequestMessage(HttpMethod.Get, urlAWS + "/publishlevel.php?mapid=" + objId + "&version=" + version + "&name=" + Uri.EscapeDataString(levelSelect[i].name ?? "") + "&user=" + userID + "&fv=4");
				requestMessage.Headers.Add("User-Agent", "Crocs World app client");
				using HttpClient httpClient = new HttpClient();
				using HttpResponseMessage response = await httpClient.SendAsync(requestMessage);
				// Any status other than 200 counts as not accepted, including other success codes.
				if ((int)response.StatusCode != 200)
				{
					publishPercentage = 103;
					return;
				}
				// The id and version are kept and persisted only after the server has accepted the
				// level.
				levelSelect[i].guid = objId;
				levelSelect[i].version = version;
				saveSettingsData();
				publishPercentage = 100;
			}
			catch (Exception)
			{
				// Errors from the file copies, the upload or the request all end here with the
				// upload-failed code.
				publishPercentage = 102;
			}
		}

		//#### SETTINGS ####
		async Task<bool> isLevelFinished(int level)
		{
			
			try
			{
				// Each level has its own file named after its number, for example level 5 uses
				// "5.txt". Content "Null" means unfinished and any other content means finished. A
				// missing file throws and is reported as unfinished.
				var fileContents = await FileIO.ReadTextAsync(await storageFolder.GetFileAsync(level + ".txt"));
				if (fileContents == "Null")
					return false;
				else
					return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// This is async void, so callers cannot wait for the write. It returns early when the
		/// level already reads as finished, so it never rewrites an existing flag.
		/// </summary>
		async void setLevelFinished(int level)
		{
			//check if there is already a save with this level
			bool tContent = await isLevelFinished(level); 
			//wenn der Level bereits abgeschlossen war, dann nicht speichern
			if (tContent)
				return;

			//neuen Level speichern
			try
			{
				// OpenIfExists reuses a file that already holds "Null", and the write replaces
				// that content with "true". Write errors are ignored.
				var storageFile = await storageFolder.CreateFileAsync(level + ".txt", CreationCollisionOption.OpenIfExists);
				await FileIO.WriteTextAsync(storageFile, "true");
			}
			catch (Exception)
			{
				
			}
		}

		 




		/// <summary>
		/// Scans upward in the same column from posY, inclusive, to row 0, so a match in the
		/// starting cell also counts.
		/// </summary>
		bool isTileAbove(int posX, int posY, int layer, int tileID)
		{
			for (int xy = posY; xy >= 0; xy--)
			{
				if (getEditorGID(posX, xy, layer) == tileID)
				{
					return true;

				}
			}
			return false;
		}

		/// <summary>
		/// Scans downward from posY, inclusive, to the last map row.
		/// </summary>
		bool isTileBelow(int posX, int posY, int layer, int tileID)
		{
			for (int xy = posY; xy < mapHeight; xy++)
			{
				if (getEditorGID(posX, xy, layer) == tileID)
				{
					return true;

				}
			}
			return false;
		}

		/// <summary>
		/// Rejects the cell when a hinge lies at or above it and a spikeball lies at or below it in
		/// the same column on layer 1. For example, a hinge at row 2, a spikeball at row 9 and posY
		/// 5 is rejected.
		/// </summary>
		bool validPositionForHinge(int posX, int posY)
		{
			if (isTileAbove(posX, posY, 1, const_IDHinge) && isTileBelow(posX, posY, 1, const_IDSpikeball))
			{
				return false;

			}
			else
				return true;

		}

		/// loads the level data (xml)
		bool loadLevelData(int level, string idString)
		{
			 
			// Width and height reset first, so a failed load leaves no stale size from the
			// previous map.
			mapWidth = 0;
			mapHeight = 0;
			levelObjID = idString;
		
			// A layer missing from the file keeps this placeholder. For maps over 25 cells, the
			// reads below run past it, which throws and makes the load return false.
			byte[] dataLayer1 = new byte[100]; //the right amount values will be assigned below
			byte[] dataLayer2 = new byte[100];
			byte[] dataLayer3 = new byte[100];
			byte[] dataLayer4 = new byte[100];
			// Object data is rebuilt on every load, so nothing carries over from the previous
			// level.
			objectData = new ObjectData[1024];
			
			for (int i = 0; i < objectData.Length; i++)
			{
				objectData[i] = new ObjectData();
			}
		

			try
			{
				string appData = ApplicationData.Current.RoamingFolder.Path;
				// Later checks override earlier ones: the default is the roaming file, idString
				// "1" switches to the installed Level folder, level 0 is the editor file, and
				// level -1 uses the id. For example, id "abc3" loads "levelabc3.map", the name
				// that publishAsyncTask gives its copies.
				string path = Path.Combine(appData, "level" + level + ".map");
				if (idString == "1")
				{
					path = Path.Combine(Package.Current.InstalledLocation.Path, "Level", "level" + level + ".map");
				}
				

				if (level == 0) //editor file
				{
					path = Path.Combine(appData, "level.map");
				}
				if (level == -1) //editor file
				{
					path = Path.Combine(appData, "level" + idString + ".map");
				}

				// DTD declarations are ignored rather than processed.
				XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });


				// The file is read in a single forward pass; each element check below applies to
				// the node the reader stands on.
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name == "map")
						{
							// The world attribute sets both worldSelected and worldType; a Layer1
							// tileset found later can still change worldType.
							mapWidth = Convert.ToInt32(reader.GetAttribute("width"));
							mapHeight = Convert.ToInt32(reader.GetAttribute("height"));
							this.worldSelected = Convert.ToInt32(reader.GetAttribute("world"));
							this.worldType = this.worldSelected;

						}

						if (reader.NodeType == XmlNodeType.Element)
						{
							if (reader.Name == "tileset")
							{
								string tilesetName = reader.GetAttribute("name");
								// Advances to the tileset's image child, whose source attribute
								// names the tile sheet.
								while (!((reader.NodeType == XmlNodeType.Element) && (reader.Name == "image")))
									reader.Read();
								string imageSource = reader.GetAttribute("source");
								// Only the tileset named Layer1 decides the type, matched on its
								// image file name case-insensitively. Any other image name keeps
								// the value taken from the world attribute.
								if (tilesetName == "Layer1")
								{
									if (imageSource.ToLowerInvariant().Equals("tileset1.png"))
									{
										this.worldType = 1;
									}
									else if (imageSource.ToLowerInvariant().Equals("tileset2.png"))
									{
										this.worldType = 2;
									}
									else if (imageSource.ToLowerInvariant().Equals("tileset3.png"))
									{
										this.worldType = 3;
									}
									else if (imageSource.ToLowerInvariant().Equals("tileset4.png"))
									{
										this.worldType = 4;
									}
								}
							}

							if (reader.NodeType == XmlNodeType.Element)
							{
								if (reader.Name == "layer")
								{
									string layerName = reader.GetAttribute("name");
									// Skips forward to the data element, then to its text node,
									// which holds the layer's base64 bytes.
									while (!((reader.NodeType == XmlNodeType.Element) && (reader.Name == "data")))
										reader.Read();

									while (!(reader.NodeType == XmlNodeType.Text))
										reader.Read();

									// Layer names map to grid planes: Ebene1 to 0, Ebene2 to 1,
									// Decoration to 2 and Platform to 3. Layers with other names
									// are skipped.
									if (layerName == "Decoration")
									{
										dataLayer3 = Convert.FromBase64String(reader.Value);
									}
									if (layerName == "Platform")
									{
										dataLayer4 = Convert.FromBase64String(reader.Value);
									}
									else if (layerName == "Ebene2")
									{
										dataLayer2 = Convert.FromBase64String(reader.Value);
									}
									else if (layerName == "Ebene1")
									{
										dataLayer1 = Convert.FromBase64String(reader.Value);
									}
								}

								//special objects
								if (reader.NodeType == XmlNodeType.Element)
								{
									if (reader.Name == "objectdatafireball")
									{
										int x = Convert.ToInt32(reader.GetAttribute("x"));
										int y = Convert.ToInt32(reader.GetAttribute("y"));
										// A fireball entry sets type 40 with its length, degrees
										// and direction in the cell given by x and y. Coordinates
										// outside layerObjectData throw and fail the whole load.
										this.layerObjectData[x, y].typ = 40;
										this.layerObjectData[x, y].length = Convert.ToInt32(reader.GetAttribute("length"));
										this.layerObjectData[x, y].degrees = Convert.ToInt32(reader.GetAttribute("degrees"));
										this.layerObjectData[x, y].direction = Convert.ToInt32(reader.GetAttribute("direction"));


									}

								}

							}


						}

					}
				}
				reader.Dispose();

				//Speziaüle objekte in xml datei wie hinge start kommen an das ende der datei, also muss erst die Map gelesen werden und dann die level objekte, damit ein vorläufig Hinge nicht die Spikeball platzierung abhält (weil vorläufig)
				try
				{
					// The companion file is the map path with "data" appended, for example
					// "level3.mapdata". Any failure here is ignored, so a level without it still
					// loads.
					reader = XmlReader.Create(path + "data", new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });

					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							//special objects
							if (reader.NodeType == XmlNodeType.Element)
							{
								if (reader.Name == "objectdatafireball")
								{
									int x = Convert.ToInt32(reader.GetAttribute("x"));
									int y = Convert.ToInt32(reader.GetAttribute("y"));
									this.layerObjectData[x, y].typ = 40;
									this.layerObjectData[x, y].length = Convert.ToInt32(reader.GetAttribute("length"));
									this.layerObjectData[x, y].degrees = Convert.ToInt32(reader.GetAttribute("degrees"));
									this.layerObjectData[x, y].direction = Convert.ToInt32(reader.GetAttribute("direction"));

								}

							}
						}
					}
				}
				catch (Exception)
				{

				}
					
				// The grids are always allocated at the maximum size; cells beyond mapWidth or
				// mapHeight stay 0.
				gameField = new int[MAXWIDTH, MAXHEIGHT, numberLayers];
				editorGameField = new int[MAXWIDTH, MAXHEIGHT, numberLayers];
				gameFieldType = new int[MAXWIDTH, MAXHEIGHT, numberLayers];

				for (int i = 0; i < mapWidth; i++)
				{
					for (int j = 0; j < mapHeight; j++)
					{
						// Each cell takes four bytes, row by row, and only the first byte is read.
						// For example, with mapWidth 10, cell (2,3) reads byte 2*4 + 3*10*4 = 128.
						gameField[i, j, 0] = dataLayer1[i * 4 + j * mapWidth * 4];
						gameField[i, j, 1] = dataLayer2[i * 4 + j * mapWidth * 4];
						gameField[i, j, 2] = dataLayer3[i * 4 + j * mapWidth * 4];
						gameField[i, j, 3] = dataLayer4[i * 4 + j * mapWidth * 4];

						// The editor copy is filled only in editor mode; otherwise editorGameField
						// stays all zero.
						if (editorMode)
						{
							editorGameField[i, j, 0] = dataLayer1[i * 4 + j * mapWidth * 4];
							editorGameField[i, j, 1] = dataLayer2[i * 4 + j * mapWidth * 4];
							if (editorGameField[i, j, 1] != 0)
							{
								editorGameField[i, j, 1] = const_firstWater; //so wird in der Development Version zuhause immer nur das erste Wasser angezeigt. (sonst sind hintergründe an manchen Stellen nicht zu sehen)
							}
							editorGameField[i, j, 2] = dataLayer3[i * 4 + j * mapWidth * 4];
							editorGameField[i, j, 3] = dataLayer4[i * 4 + j * mapWidth * 4];
						}


					}
				}

				reader.Dispose();

				return true;
			}
			catch (Exception)
			{
				// Any read, decode or index error returns false; mapWidth and mapHeight may
				// already hold the new file's values.
				return false;
			}
		}


		//---- WORLD MAP ----
		bool loadWorldMapData()
		{
			// Only the level map size is reset here; worldWidth and worldHeight are overwritten
			// from the file.
			mapWidth = 0;
			mapHeight = 0;
            
            // As in loadLevelData, a missing layer keeps this 100-byte placeholder, and larger
            // worlds then throw on read and the load returns false.
            byte[] dataLayer1 = new byte[100]; //the right amount values will be assigned below
            byte[] dataLayer2 = new byte[100]; 
			byte[] dataLayer3 = new byte[100];
			byte[] dataLayer4 = new byte[100];
			byte[] dataLayer5 = new byte[100];

			// A fresh croc sprite is created; it keeps its default position unless a matching
			// level node is found below.
			spriteSmallCroc = new sprite();


			// Holds each named tileset's first GID minus one, in the order Worldtiles, Worldpath,
			// worlddecoration. The names must match exactly, and unmatched entries stay 0.
			mWorldTilesFirstGID = new int[3];
			try
			{
				string path = Path.Combine(Package.Current.InstalledLocation.Path, "Level/worldmap.tmx");
				path = "Level/worldmap.tmx";

				XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.Name == "map")
						{
							// The world size is kept apart from mapWidth and mapHeight, so loading
							// the world map does not disturb the level size.
							worldWidth = Convert.ToInt32(reader.GetAttribute("width"));
							worldHeight = Convert.ToInt32(reader.GetAttribute("height"));


						}

						if (reader.NodeType == XmlNodeType.Element)
						{
							if (reader.Name == "tileset")
							{
								string tilesetName = reader.GetAttribute("name");
								int firstGid = Convert.ToInt32(reader.GetAttribute("firstgid"));
								if (tilesetName == "Worldtiles")
								{
									mWorldTilesFirstGID[0] = firstGid - 1;
								}
								if (tilesetName == "Worldpath")
								{
									mWorldTilesFirstGID[1] = firstGid - 1;

								}
								if (tilesetName == "worlddecoration")
								{
									mWorldTilesFirstGID[2] = firstGid - 1;
								}
							}

							if (reader.NodeType == XmlNodeType.Element)
							{
								if (reader.Name == "layer")
								{
									string layerName = reader.GetAttribute("name");
									while (!((reader.NodeType == XmlNodeType.Element) && (reader.Name == "data")))
										reader.Read();

									while (!(reader.NodeType == XmlNodeType.Text))
										reader.Read();
									// Layer names map to planes: world1 to 0, path to 1,
									// decoration to 2, numbers to 3 and settings to 4.
									if (layerName == "decoration")
									{
										dataLayer3 = Convert.FromBase64String(reader.Value);


									}
									else if (layerName == "path")
									{
										dataLayer2 = Convert.FromBase64String(reader.Value);
										 

									}
									else if (layerName == "world1")
									{
										dataLayer1 = Convert.FromBase64String(reader.Value);
										
									}
                                    else if (layerName == "numbers")
                                    {
                                        dataLayer4 = Convert.FromBase64String(reader.Value);

                                    }
                                    else if (layerName == "settings")
                                    {
                                        dataLayer5 = Convert.FromBase64String(reader.Value);
                                    }
									 
									
								}
							}


						}

					}
				}
                
                
				// The world grid has five planes: world1, path, decoration, numbers and settings,
				// in that order. getWorldTileGID addresses them as layers 1 to 5.
				worldMapField = new int[worldWidth, worldHeight, 5];
				// Marks every cell whose path plane is nonzero.
				worldMapPath = new int[worldWidth, worldHeight];
				// The fallback position starts at the origin and changes only when a level 1 node
				// is found.
				failSafePosCroc = new Point(0, 0);
				for (int i = 0; i < worldWidth; i++)
				{
					for (int j = 0; j < worldHeight; j++)
					{
						// Same four-bytes-per-cell layout as in loadLevelData, with worldWidth as
						// the row stride.
						worldMapField[i, j, 0] = dataLayer1[i * 4 + j * worldWidth * 4];
						worldMapField[i, j, 1] = dataLayer2[i * 4 + j * worldWidth * 4];
						worldMapField[i, j, 2] = dataLayer3[i * 4 + j * worldWidth * 4];
						worldMapField[i, j, 3] = dataLayer4[i * 4 + j * worldWidth * 4];
						worldMapField[i, j, 4] = dataLayer5[i * 4 + j * worldWidth * 4];
						if (worldMapField[i, j, 1] > 0)
							worldMapPath[i, j] = 1;
						// Raw path values 36 to 43 are level nodes, which matches the range 20 to
						// 27 that the draw code tests after subtracting 16.
						if (worldMapField[i, j, 1] - 17 >= 19 && worldMapField[i, j, 1] - 17 <= 26)
						{
							// The numbers plane holds the level number plus 80. The level 1 node
							// becomes the fallback position, with Y flipped: row 4 of a 30-row
							// world gives 26.
							if (worldMapField[i, j, 3] - 80 == 1)
							{
                                failSafePosCroc = new Point(i, worldHeight - j);
							}
							// The croc goes on the node whose number equals levelCrocPosition,
							// using the same flipped Y.
							if (worldMapField[i, j, 3] - 80 == levelCrocPosition)
							{
								spriteSmallCroc.positionx = i;
								spriteSmallCroc.positiony = worldHeight - j;
							}
						}


					}
				}
				reader.Dispose();

				// Clouds are seeded only after the world size is known, because their start
				// positions are spread over the world's pixel area.
				initWorldClouds();
				return true;
			}
			catch (Exception)
			{
				// On failure worldClouds is not rebuilt, so the cloud methods may find it null and
				// skip through their catch.
				return false;
			}

		}

		/// Sets the top left corner of the world map
		void setWorldMapCenter(float posX, float posY)
		{
			// The requested point is first centred on the canvas, then clamped to the world's
			// pixel bounds.
			worldOffsetX = (posX - mCanvasWidth * 0.5f);
			worldOffsetY = (posY - mCanvasHeight * 0.5f);

			//right
			if (worldOffsetX > tileWidthWorld * worldWidth - mCanvasWidth)
				worldOffsetX = (float)tileWidthWorld * worldWidth - mCanvasWidth; ;
			//left
			if (worldOffsetX < 0)
				worldOffsetX = 0;
			//bottom
			if (worldOffsetY > tileWidthWorld * (worldHeight) - mCanvasHeight)
				worldOffsetY = (float)tileWidthWorld * (worldHeight) - mCanvasHeight;
			//top
			if (worldOffsetY < 0)
				worldOffsetY = 0;
		}

		//draws the hud
		void drawWorldMapHUD(int layer)
		{
			//offset euals 0 , if map is drawn at top left
			int starty, startx;


			Rectangle src = new Rectangle(0, 0, 128, 128);


			startx = 0;
			starty = 0;

			// Counts the rows that do not fit on screen. For example, 30 rows of 128 on a 720-high
			// canvas gives round(3120/128) = 24. With worldOffsetY 0 the view therefore starts 24
			// rows down and shows the bottom of the world, and a larger worldOffsetY scrolls up.
			var hiddenRows = (int)Math.Round((double)(worldHeight * tileWidthWorld - mCanvasHeight) / (double)tileWidthWorld); //how many tiles are higher than the canvas
			int offsetTilesX1 = (int)(worldOffsetX / tileWidthWorld);
			int offsetTilesY1 = hiddenRows - (int)(worldOffsetY / tileWidthWorld);

			// The vertical shift added to each row on screen; 720 % 128 - 2 gives 78.
			int tHeightM = mCanvasHeight % tileWidthWorld - 2;

            //draw onscreen level names
            //reset 
            rectPlayButtonWorld = new Rectangle((int)(-mCanvasWidth * 0.5f), 0, 0, 0);
			// An X of 0 marks that no level is selected; it is tested after the loop.
			Rectangle rectZoom = new Rectangle(0, 0, 0, 0);
			int tLevel = 0;

			// The extra columns and rows cover partly visible tiles at the edges.
			for (startx = 0; startx < (int)((float)mCanvasWidth / (float)tileWidthWorld) + 5; startx++)
			{
				//Draws the ground layer 1
				for (starty = 0; starty < (int)((float)mCanvasHeight / (float)tileWidthWorld) + 2; starty++)
				{

					// The path plane's value minus 16 indexes the path sheet; cells that end at 0
					// or below, including out-of-range cells that return 0, are skipped.
					int tGID = getWorldTileGID(startx + offsetTilesX1, starty + offsetTilesY1 - 1, 2);
					tGID = tGID - 16;
					if (tGID > 0)
					{
						// Sheet tiles are 128 px wide. For example, a 1024-px sheet holds 8 per
						// row, so tGID 20 takes source x (19 % 8) * 128 = 384 and y (19 / 8) * 128
						// = 256.
						int tileLeft = ((tGID - 1) % (mWorldTiles[1].Width / 128)) * 128;
						int tileTop = ((tGID - 1) / (mWorldTiles[1].Width / 128)) * 128;
						src.X = tileLeft;
						src.Y = tileTop;
						Color tColor = Color.White;
						int canvasX = (int)(startx * tileWidthWorld - worldOffsetX % tileWidthWorld);
						int canvasY = (int)(starty * tileWidthWorld - (tileWidthWorld - worldOffsetY % tileWidthWorld)) + tHeightM;
						if (tGID >= 20 && tGID <= 27)
						{
							// The croc stores a flipped Y, so it is turned back into a row index
							// before comparing.
							if (spriteSmallCroc.positionx == startx + offsetTilesX1 && worldHeight - spriteSmallCroc.positiony == starty + offsetTilesY1 - 1)
							{
								//selected
								tColor = Color.White;
								//zoom on selected level

								rectZoom = new Rectangle((int)(canvasX - mSpriteSmallBackgroundTall.Width * scaleFactor * 1),
												   (int)(canvasY + tileWidthWorld * 0.5f - mSpriteSmallBackgroundTall.Height * scaleFactor * 1),
												   (int)(mSpriteSmallBackgroundTall.Width * scaleFactor),
												   (int)(mSpriteSmallBackgroundTall.Height * scaleFactor));

               

                                // The level number is the numbers plane minus 80, clamped to at
                                // least 1, and becomes selectedLevel for this frame.
                                tLevel = getWorldTileGID(startx + offsetTilesX1, starty + offsetTilesY1 - 1, 4) - 80;
								if (tLevel < 1)
									tLevel = 1;
								selectedLevel = tLevel;
							}
							else
							{	//normallevel
								// Unselected levels are dimmed and get a small badge; the selected
								// one is drawn large after the loop.
								tColor = new Color(0.75f, 0.75f, 0.75f, 0.75f);
								Rectangle badgeRect = new Rectangle((int)(canvasX - mSpriteSmallBackground.Width * scaleFactor * 1),
												   (int)(canvasY + tileWidthWorld * 0.5f - mSpriteSmallBackground.Height * scaleFactor * 1),
												   (int)(mSpriteSmallBackground.Width * scaleFactor),
												   (int)(mSpriteSmallBackground.Height * scaleFactor));
								spriteBatch.Draw(mSpriteSmallBackground, badgeRect, tColor);

							    int badgeLevel = getWorldTileGID (startx + offsetTilesX1, starty + offsetTilesY1 - 1, 4) - 80;
							    if (badgeLevel < 1)
							        badgeLevel = 1;
							    drawTextLeftAligned("" + badgeLevel, (int)(badgeRect.X + badgeRect.Width * 0.05f), (int)(badgeRect.Y + badgeRect.Height * 0.35f), tColor, Font2, 0.5f * scaleFactor, (int)(badgeRect.Width * 0.2f));

							    //draw diamongs
							    for (int i = 0; i < 3; i++)
							    {
							        Texture2D tDiamond = mSpriteSmallBackgroundDummy;
							        // levelSolved counts a level's filled diamonds; a value of 2
							        // fills the first two of the three slots.
							        if (levelSolved[badgeLevel - 1] >= i + 1)
							        {
							            tDiamond = mSpriteSmallBackgroundDiamond;
							        }
							        spriteBatch.Draw(tDiamond, new Rectangle((int)(badgeRect.X + badgeRect.Width * 0.25f + (badgeRect.Width * 0.17f) * i), (int)(badgeRect.Y + badgeRect.Height * 0.4f - tDiamond.Height * 0.5f * scaleFactor), (int)(tDiamond.Width * scaleFactor), (int)(tDiamond.Height * scaleFactor)), tColor);
							    }
							}
						}
					}
				}
			}
			// Runs only when the croc stands on a visible level node.
			if (rectZoom.X != 0)
			{
				Rectangle badgeRect = rectZoom;
				spriteBatch.Draw(mSpriteSmallBackgroundTall, badgeRect, Color.White);

                //--- play button---
                //top middle
                rectPlayButtonWorld = new Rectangle((int)(badgeRect.X + badgeRect.Width * 0.43f - mSpriteSmallBackgroundPlay.Width * scaleFactor * 0.5f),
                                                    (int)(badgeRect.Y + badgeRect.Height * 0.1f),
                                                    (int)(mSpriteSmallBackgroundPlay.Width * scaleFactor),
                                                    (int)(mSpriteSmallBackgroundPlay.Height * scaleFactor));

                //---- diamond -----
                Rectangle rDiamond = new Rectangle((int)(badgeRect.X + badgeRect.Width * 0.05f),
														(int)(badgeRect.Y + badgeRect.Height * 0.81f - mSpriteGUIDiamondSmall.Height * scaleFactor),
													   (int)(mSpriteGUIDiamondSmall.Width * scaleFactor),
													   (int)(mSpriteGUIDiamondSmall.Height * scaleFactor));

						Color tColor1 = new Color(0.75f, 0.75f, 0.75f, 0.75f);
						spriteBatch.Draw(mSpriteGUIDiamondSmall, rDiamond, tColor1);
			
				       
						// Shows the jewels collected in the selected level; tLevel is at least 1
						// here, so the index is in range.
						drawText("" + levelJewelsCollected[tLevel - 1], (int)(rDiamond.X + rDiamond.Width * 0.5f),
													  (int)(rDiamond.Y + rDiamond.Height * 0.75f), Color.White, Font1, 0.5f * scaleFactor, (int)(rDiamond.Width * 0.9f));
			

				//--- level number ---
				drawTextLeftAligned("" + tLevel, (int)(badgeRect.X + badgeRect.Width * 0.05f),
												(int)(badgeRect.Y + badgeRect.Height * 0.3f),Color.White, Font2, 0.5f * scaleFactor, (int)(badgeRect.Width*0.2f));

				//--- diamonds ---
						for (int i = 0; i < 3; i++)
						{
							Texture2D tDiamond = mSpriteSmallBackgroundDummy;
							if (levelSolved[tLevel - 1] >= i + 1)
							{
								tDiamond = mSpriteSmallBackgroundDiamond;
							}
							// Slots go leftward from 63% of the badge width, with slot i drawn i
							// widths further left.
							spriteBatch.Draw(tDiamond, new Rectangle((int)(badgeRect.X + badgeRect.Width * 0.63f - tDiamond.Width * scaleFactor * 1.05f * i),
																(int)(badgeRect.Y + badgeRect.Height * 0.77f - tDiamond.Height * 1 * scaleFactor),
																(int)(tDiamond.Width * scaleFactor),
																(int)(tDiamond.Height * scaleFactor)),
																Color.White);
						}

			}


            //draw special star
            if (showMessageBox != 4)
            {
                // The star counter is hidden while message box 4 is shown.
                spriteBatch.Draw(mSpriteGUISpecialStar, new Rectangle((int)(mCanvasWidth - mSpriteGUISpecialStar.Width * scaleFactor * 2.1f), (int)(mSpriteGUISpecialStar.Width * scaleFactor * 0.05f), (int)(mSpriteGUISpecialStar.Width * scaleFactor), (int)(mSpriteGUISpecialStar.Height * scaleFactor)), Color.White);
                drawText("" + totalNumberOfSpecialStars, (int)(mCanvasWidth - mSpriteGUISpecialStar.Width * scaleFactor * 1.6f), (int)(mSpriteGUISpecialStar.Width * scaleFactor * 0.9f), textColor1, Font1, 1 * scaleFactor, 0);

            }

            //onscreen direction buttons
            onScreenButtons = true;
            // The four arrow buttons form a cross in the bottom-right corner: left three widths in
            // from the right edge, right one width in, and up and down in the middle column, one
            // above the other. The areas are rebuilt every frame.
            rectOnscreenButton[0] = new Rectangle((int)(mCanvasWidth - mSpriteButtonL.Width * scaleFactor * 3f), (int)(mCanvasHeight - mSpriteButtonL.Height * scaleFactor * 2f), (int)(mSpriteButtonL.Width * scaleFactor), (int)(mSpriteButtonL.Height * scaleFactor));
            rectOnscreenButton[1] = new Rectangle((int)(mCanvasWidth - mSpriteButtonL.Width * scaleFactor * 1f), rectOnscreenButton[0].Y, (int)(mSpriteButtonL.Width * scaleFactor), (int)(mSpriteButtonL.Height * scaleFactor));
            rectOnscreenButton[2] = new Rectangle((int)(mCanvasWidth - mSpriteButtonL.Width * scaleFactor * 2f), (int)(mCanvasHeight - mSpriteButtonL.Height * scaleFactor * 3f), (int)(mSpriteButtonL.Width * scaleFactor), (int)(mSpriteButtonL.Height * scaleFactor));
            rectOnscreenButton[3] = new Rectangle(rectOnscreenButton[2].X, (int)(mCanvasHeight - mSpriteButtonL.Height * scaleFactor * 1f), (int)(mSpriteButtonL.Width * scaleFactor), (int)(mSpriteButtonL.Height * scaleFactor));
            spriteBatch.Draw(mSpriteButtonL, rectOnscreenButton[0], Color.White);
            spriteBatch.Draw(mSpriteButtonR, rectOnscreenButton[1], Color.White);
            spriteBatch.Draw(mSpriteButtonU, rectOnscreenButton[2], Color.White);
            spriteBatch.Draw(mSpriteButtonD, rectOnscreenButton[3], Color.White);
		}

        //draws the world (tmx map and the sprites)
        void drawWorldMap(int layer)
		{
            //offset euals 0 , if map is drawn at top left
            int starty, startx;
            Rectangle src = new Rectangle(0, 0, 128, 128);
            startx = 0;
            starty = 0;
            // The sky colour fills any area the tiles do not cover.
            GraphicsDevice.Clear(new Microsoft.Xna.Framework.Color(0.129f, 0.839f, 0.847f));

            var hiddenRows = (int)Math.Round((double)(worldHeight * tileWidthWorld - mCanvasHeight) / (double)tileWidthWorld); //how many tiles are higher than the canvas
            int offsetTilesX1 = (int)(worldOffsetX / tileWidthWorld);
            int offsetTilesY1 = hiddenRows - (int)(worldOffsetY / tileWidthWorld);

            Color tColorTransparency = Color.White;
            int tHeightM = mCanvasHeight % tileWidthWorld - 2;

            // Uses the same offsets as the HUD, so tiles and badges line up.
            for (startx = 0; startx < (int)((float)mCanvasWidth / (float)tileWidthWorld) + 2; startx++)
			{
				//Draws the ground layer 1
				for (starty = 0; starty < (int)((float)mCanvasHeight / (float)tileWidthWorld) + 1; starty++)
				{
					// Layer 1 is the ground sheet; empty cells are skipped.
					int tGID = getWorldTileGID(startx + offsetTilesX1, starty + offsetTilesY1 - 1, 1);
					if (tGID > 0)
					{
						int tileLeft = ((tGID - 1) % (mWorldTiles[0].Width / 128)) * 128;
						int tileTop = ((tGID - 1) / (mWorldTiles[0].Width / 128)) * 128;
						src.X = tileLeft;
						src.Y = tileTop;
						spriteBatch.Draw(mWorldTiles[0], new Rectangle((int)(startx * tileWidthWorld - worldOffsetX % tileWidthWorld), (int)(starty * tileWidthWorld - (tileWidthWorld - worldOffsetY % tileWidthWorld)) + tHeightM, tileWidthWorld, tileWidthWorld), src, tColorTransparency);

						//water waves
						if (tGID == 1)
						{
							// The waves advance one frame every 200 units of now and cycle through
							// 4 frames; now = 1300 gives 6 % 4 = 2.
							var waveFrame = (int)(now / 200d) % 4; //textureahnimation
							spriteBatch.Draw(mSpriteWaterWaves[waveFrame], new Rectangle((int)(startx * tileWidthWorld - worldOffsetX % tileWidthWorld), (int)(starty * tileWidthWorld - (tileWidthWorld - worldOffsetY % tileWidthWorld)) + tHeightM, tileWidthWorld, tileWidthWorld), Color.White);
						}
                    }
                    tGID = getWorldTileGID(startx + offsetTilesX1, starty + offsetTilesY1 - 1, 2);

                    tGID = tGID - 16;
                    if (tGID > 0)
                    {
                        Color tColor = Color.White;

                        // On cells that are not a walkable path, tiles above 2 are shifted 25
                        // places to another variant in the same sheet. isTileAPath takes the
                        // flipped Y.
                        if (isTileAPath(startx + offsetTilesX1, worldHeight - (starty + offsetTilesY1 - 1)) == 0 && tGID > 2)
                        {
                            tGID = tGID + 25;
                        }
                        int tileLeft = ((tGID - 1) % (mWorldTiles[1].Width / 128)) * 128;
						int tileTop = ((tGID - 1) / (mWorldTiles[1].Width / 128)) * 128;
						src.X = tileLeft;
						src.Y = tileTop;
						int canvasX = (int)(startx * tileWidthWorld - worldOffsetX % tileWidthWorld);
						int canvasY = (int)(starty * tileWidthWorld - (tileWidthWorld - worldOffsetY % tileWidthWorld)) + tHeightM;

						spriteBatch.Draw(mWorldTiles[1], new Rectangle(canvasX, canvasY, tileWidthWorld, tileWidthWorld), src, tColor);
					}
					// The level number is read before the decoration draw and is used below to
					// record lock thresholds.
					var cellLevel = getWorldTileGID(startx + offsetTilesX1, starty + offsetTilesY1 - 1, 4) - 80; //=level
                    tGID = getWorldTileGID(startx + offsetTilesX1, starty + offsetTilesY1 - 1, 3);
					if (tGID > 0)
					{
						int tileLeft = ((tGID - 1) % (mWorldTiles[2].Width / 128)) * 128;
						int tileTop = ((tGID - 1) / (mWorldTiles[2].Width / 128)) * 128;
						src.X = tileLeft;
						src.Y = tileTop;
						Color tColor = Color.White;
						spriteBatch.Draw(mWorldTiles[2], new Rectangle((int)(startx * tileWidthWorld - worldOffsetX % tileWidthWorld), (int)(starty * tileWidthWorld - (tileWidthWorld - worldOffsetY % tileWidthWorld)) + tHeightM, tileWidthWorld, tileWidthWorld), src, tColor);

                    }

                    //draw the caste green and grey
                    var lockType = getWorldTileGID(startx + offsetTilesX1, starty + offsetTilesY1 - 1, 5) - 80; 
					var starsNeeded = 0;
					if (lockType > 0)
					{
						if (lockType == 1)
						{
							starsNeeded = 25;

						}
						else if (lockType == 2)
						{
							starsNeeded = 55;

						}
						else
						{
							starsNeeded = 90;

						}

						// The threshold is recorded by level number, but only for cells that have
						// been drawn on screen.
						if(cellLevel >= 0 && cellLevel < lockNumberOfStars.Length)
						{
							lockNumberOfStars[cellLevel] = starsNeeded;
						}

						

						// The castle, star and required count are drawn only while too few stars
						// have been collected.
						if (totalNumberOfSpecialStars < starsNeeded)
						{
							//draw castles and stars on top of locked levels
							int lockX = (int)(startx * tileWidthWorld - worldOffsetX % tileWidthWorld);
							int lockY = (int)(starty * tileWidthWorld - (tileWidthWorld - worldOffsetY % tileWidthWorld)) + tHeightM;
							//castle 
							spriteBatch.Draw(mSpriteCastleLock, new Rectangle(lockX, (int)(lockY - tileWidthWorld * 0.25f), tileWidthWorld, tileWidthWorld), Color.White);
							//star
							spriteBatch.Draw(mSpriteCastleStar, new Rectangle(lockX, (int)(lockY - tileWidthWorld * 1.25f), tileWidthWorld, tileWidthWorld), Color.White);
							//number value
							drawText("" + starsNeeded, (int)(lockX + tileWidthWorld * 0.5f), (int)(lockY - tileWidthWorld * 0.68f), Color.White, Font1, 1 * scaleFactor, 0);


						}
					}

				}
			}

            
        }

		//inits the clouds array
		void initWorldClouds()
		{
			//Create Array for storing Sprite references
			worldClouds = new sprite[300];
			//Important because we only have a reference to a sprite object in the array
			//Create Objects for these references into the memory
			for (int i = 0; i < worldClouds.Length; i++)
			{
				// Each slot gets its own sprite, because the array starts out holding nulls.
				worldClouds[i] = new sprite();
			}

			for (int i = 0; i < worldClouds.Length; i++)
			{
				worldClouds[i].visible = true;
				// Horizontal speed falls in [1, 1.5) and vertical speed in [0.5, 0.83), so every
				// cloud drifts right and up the screen.
				worldClouds[i].dx = (float)(1 + generator.NextDouble() / 2);
				worldClouds[i].dy = (float)(0.5 + generator.NextDouble() / 3);
				// Start positions are spread over the world's whole pixel area.
				worldClouds[i].positionx = generator.Next(tileWidthWorld * worldWidth);
				worldClouds[i].positiony = generator.Next(tileWidthWorld * worldHeight);
				// Chooses one of three cloud textures, read again by MoveWorldClouds and
				// DrawWorldClouds.
				worldClouds[i].animDelta = generator.Next(3);
			}

		}

        //moves the clouds by delta (system dependant)
		void MoveWorldClouds(float delta)
		{
			try
			{
				//Moves the Clouds
				for (int i = 0; i < worldClouds.Length; i++)
				{
					if (worldClouds[i].visible)
					{
						//We Add the Positon of the Cloud with the Speed just to the position of the Cloud
						worldClouds[i].positionx += worldClouds[i].dx * delta * 30;
						worldClouds[i].positiony += worldClouds[i].dy * delta * 30;

						//jump back to the left if very right outside
						if (worldClouds[i].positionx > tileWidthWorld * (worldWidth + 3))
						{
							worldClouds[i].positionx = -mSpriteSmallClouds[worldClouds[i].animDelta].Width * scaleFactor * 2;

						}
						// The vertical axis wraps the same way, using the texture height.
						if (worldClouds[i].positiony > tileWidthWorld * (worldHeight + 3))
						{
							worldClouds[i].positiony = -mSpriteSmallClouds[worldClouds[i].animDelta].Height * scaleFactor * 2;
						}
					}
				}
			}
			catch (Exception)
			{

			}


		}

        //renders the clouds as colored tiles
        void DrawWorldClouds()
		{
			// The scale follows the tile size: a 128-px tile gives 2.56.
			var cloudScale = (tileWidthWorld / 100f) * 2; //don't have to scale because not very visible
			Texture2D cloud;
			try
			{

				for (int i = 0; i < worldClouds.Length; i++)
				{
					//if the cloud is visible, then draw it 
					if (worldClouds[i].visible)
					{
						cloud = mSpriteSmallClouds[worldClouds[i].animDelta];
						// Y is flipped, because screen y is worldOffsetY - positiony + canvas
						// height, so a growing positiony moves the cloud up the screen.
						spriteBatch.Draw(cloud,
							new Rectangle((int)(worldClouds[i].positionx - worldOffsetX), (int)(worldOffsetY - worldClouds[i].positiony + mCanvasHeight), (int)(cloud.Width * cloudScale), (int)(cloud.Height * cloudScale)),
							 Color.White);
					}
				}

			}
			catch (Exception)
			{
			}
		}

        //Returns the tile graphic id (GID) on a certain GID layer (world map) - returns 0 if tile does not exist
        int getWorldTileGID(float tileX, float tileY, int layer)
		{
			// Layers are numbered 1 to 5. Float coordinates are truncated by the cast, and any
			// coordinate or layer out of range returns 0, which every draw loop treats as an empty
			// cell.
			if (tileX >= 0 && tileX < worldWidth && tileY >= 0 && tileY < worldHeight && layer >= 1 && layer < 6)
			{
				return worldMapField[(int)tileX, (int)tileY, layer - 1];
			}
			return 0;
		}
	}
}
