/*
 * Connects the game to its level server at urlAWS over HTTP GET and POST requests. The online list
 * loader picks a server script by mode and splits the semicolon-separated reply into
 * LevelSelectClass entries, five fields each, plus a trailing next-page slot. It then lays them
 * out, switches the menu and starts one thumbnail download per level without waiting for them.
 * Other methods fetch and start a single level, upload a level file with its thumbnail, send
 * ratings and analytics, and test reachability by opening a TCP connection to the server. Files
 * are written to and read from the app's roaming folder, named from the level guid followed by its
 * version.
 */
using Microsoft.Xna.Framework;

using System;
using Windows.Storage; using System.Net.Http; using System.Threading.Tasks; using System.IO; using Microsoft.Xna.Framework.Graphics;
using Crocs_World_Run;

namespace Croc_s_World_Run
{

    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
       

        


        /// <summary>
        /// Takes the page index and the list mode; being async void, callers cannot await it and
        /// every exception stays inside. Offline it returns at once with the notice, and on a
        /// non-200 answer it goes back to menu state 0. An exception, from the network or from a
        /// field that does not parse as an int, is swallowed and leaves menustate and
        /// showLoadingScreen as they were.
        /// </summary>
        private async void loadMapFromAWSForTextField(int index, int mode)
        {
            // The reachability check blocks the calling thread for up to one second before the
            // first await is reached.
            if( !IsConnectedToInternet() )
            {   
                menustate = 7;
                showNoInternetBox();
                return; // Game can continue acting without issues (the game will be constantly looking for Internet)
            }
            else
            {
                try
                {
                    dragStartY = 0;
                    dragLastY = 0;
                    dragSpeedY = 0;
                    dragOffsetY = 0;
                    dragTime = 0;

                    // Set before the request, so it holds the new mode even when the request
                    // fails.
                    onlineLevelMode = mode;

                    // Mode 1, and any mode not matched below, uses this script; each following if
                    // replaces the URL, and mode 3 sends no page index.
                    string url = urlAWS + "/getlevels.php?i=" + index + "&fv=4";
                    if( mode == 2 ) url  = urlAWS + "/getlevels2.php?i=" + index + "&fv=4";
                    if( mode == 3 ) url  = urlAWS + "/getlevels3.php?fv=4";
                    if( mode == 4 ) 
                    {
                        // The search strings are escaped, so spaces, '&' or '#' in them stay part of
                        // the text the server sees.
                        url = urlAWS + "/searchlevels.php?mapid=" + Uri.EscapeDataString(searchStringMapID) + "&name=" + Uri.EscapeDataString(searchStringLevelname) + "&i=" + index + "&fv=4";
                    }           
                    if( mode == 5 ) 
                    {
                        url  = urlAWS + "/getlevels4.php?i=" + index + "&fv=4";
                    }
                    if( mode == 6 ) 
                    {
                        url  = urlAWS + "/getlevels5.php?i=" + index + "&fv=4";
                    }

                    // A new HttpClient is made and disposed for each call; the User-Agent header
                    // is set on the request itself.
                    var requestMessage = new HttpRequestMessage(HttpMethod.Get, url);
                    requestMessage.Headers.Add("User-Agent", "Crocs World app client");
                    using HttpClient httpClient = new HttpClient();
            
                    using HttpResponseMessage response = await httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead);

                    // Any status other than exactly 200, including other 2xx codes, takes the else
                    // branch.
                    if((int)response.StatusCode == 200) //Success
                    {
                        // With ResponseHeadersRead the send returned once the headers arrived, so
                        // the body is read here.
                        string body = await response.Content.ReadAsStringAsync(); 

                        // Each level takes five consecutive fields: guid, name, two integers for
                        // the rating, then version.
                        string[] fields    = body.Split(';');

                        // One slot per full record plus one for the next-page button. A reply
                        // "g;n;9;2;3;" splits into 6 fields, the last empty, giving (6-1)/5+1 = 2
                        // slots: one level and the button. An empty reply gives 1 slot, only the
                        // button.
                        levelSelectOnline = new LevelSelectClass[(fields.Length - 1)/ 5 + 1];

                        for (int i = 0; i < levelSelectOnline.Length; i++) 
                        {
                            levelSelectOnline[i] = new LevelSelectClass();

                            // The last slot gets no data and stays an empty LevelSelectClass used
                            // as the next-page entry.
                            if(i < levelSelectOnline.Length - 1)
                            {
                                levelSelectOnline[i].name = fields[i * 5 + 1];
							    levelSelectOnline[i].guid = fields[i * 5 + 0];
                                // int.Parse throws on a non-numeric field, which ends the whole
                                // load in the catch below.
                                float stars = int.Parse(fields[i * 5 + 2]);
                                float divisor = int.Parse(fields[i * 5 + 3]);
                                //Quick fix when the server returns a "divisor" value that is 0
                                if ((divisor == 0)) divisor = 1;
							    // Stars 9 and divisor 2 give (9 / 2) * 100 = 450; the floats keep
							    // the fraction until the cast truncates.
							    levelSelectOnline[i].rating = (int) ((stars / divisor) * 100f);
							    levelSelectOnline[i].version = int.Parse(fields[i * 5 + 4]);
                            }
                        }
                        // Layout needs the final array length, so it runs only after every slot
                        // exists.
                        layoutLevelSelectOnline();

                        // The list is shown before any thumbnail has loaded; each texture appears
                        // as its own download finishes.
                        menustate = 6;
                        showLoadingScreen = false;

                        // The loop skips the last slot, because the "next page" entry has no guid
                        // or version.
                        for (int i = 0; i < levelSelectOnline.Length - 1; i++) 
                        {
                            // No call is awaited, so all thumbnail downloads run at the same time.
                            loadMapTextureFromAWS(i);
                        }
                    }
                    else
                    {
                        // levelSelectOnline keeps the old array here, because it is only replaced
                        // on a 200 answer.
                        menustate = 0;
                        showLoadingScreen = false;
                    }
                
                }
                catch (Exception)
	            {
		            // Game can continue acting without issues (the game will be constantly looking for Internet)
	            }
            }
        }

        /// <summary>
        /// Lays out the online list: one row per level, then the "next page" button.
        /// </summary>
        void layoutLevelSelectOnline()
        {
            // Runs over every slot, the next-page slot included, so that slot also gets all row
            // rectangles before its rect is replaced after the loop.
            for (int i = 0; i < levelSelectOnline.Length; i++)
            {
                // Rows are stacked at 1.3 times the scaled background height, so each
                // row's Y depends only on its index. The loader resets the drag offset so
                // a new list starts at the top.
                levelSelectOnline[i].rect = new Rectangle((int)(mCanvasWidth * 0.5f - mSpriteLevelSelectBackground.Width * scaleFactor * 0.5f), (int)(i * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f), (int)(mSpriteLevelSelectBackground.Width * scaleFactor), (int)(mSpriteLevelSelectBackground.Height * scaleFactor) );
                
                // The edit button starts 2.25 small-button widths left of the row's right edge and
                // is centred vertically at 28% of the row height; with a button width of 60 at
                // scale 1 it starts 135 pixels left of that edge.
                levelSelectOnline[i].rectButtonEdit = new Rectangle( (int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 2.25f),
                                                                    (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.28f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f), 
                                                                    (int)(mSpriteLevelSelectButton.Width * scaleFactor), 
                                                                    (int)(mSpriteLevelSelectButton.Height * scaleFactor) );

                // The play button starts 1.15 big-button widths from the right edge, centred on
                // the same 28% line as the edit button.
                levelSelectOnline[i].rectButtonPlay = new Rectangle( (int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButtonBig.Width * scaleFactor * 1.15f),
                                                                     (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.28f - mSpriteLevelSelectButtonBig.Height * scaleFactor * 0.5f), 
                                                                     (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor), 
                                                                     (int)(mSpriteLevelSelectButtonBig.Height * scaleFactor) );
        
                // Star container position
                levelSelectOnline[i].rectStarContainer = new Rectangle((int)(levelSelectOnline[i].rectButtonPlay.X + levelSelectOnline[i].rectButtonPlay.Width * 0.5f - mSpriteStarContainer.Width * scaleFactor * 0.5f), 
                                                                     (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.73f - mSpriteStarContainer.Height * scaleFactor * 0.5f), 
                                                                     (int)(mSpriteStarContainer.Width * scaleFactor), 
                                                                     (int)(mSpriteStarContainer.Height * scaleFactor) );
        
                // These rectangles will not be used in the AWS menu
                levelSelectOnline[i].rectButtonPublish = new Rectangle( (int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 1.2f),
                                                                    (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.28f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f), 
                                                                    (int)(mSpriteLevelSelectButton.Width * scaleFactor), 
                                                                    (int)(mSpriteLevelSelectButton.Height * scaleFactor) );

                //Left / Down button
                levelSelectOnline[i].rectButtonDelete = new Rectangle( (int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width - mSpriteLevelSelectButton.Width * scaleFactor * 1.2f),
                                                                    (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.72f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f), 
                                                                    (int)(mSpriteLevelSelectButton.Width * scaleFactor), 
                                                                    (int)(mSpriteLevelSelectButton.Height * scaleFactor) );

                // Right field for level edit
                levelSelectOnline[i].rectButtonTextEdit = new Rectangle( (int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width * 0.48f),
                                                                         levelSelectOnline[i].rectButtonEdit.Y,
                                                                         (int)(mSpriteLevelButtonTextfieldEdit.Width * scaleFactor),
                                                                         (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor) );
                // Left field for level name
                levelSelectOnline[i].rectTextfield = new Rectangle( (int)(levelSelectOnline[i].rect.X + levelSelectOnline[i].rect.Width * 0.04f),
                                                                         levelSelectOnline[i].rectButtonEdit.Y,
                                                                         (int)(mSpriteLevelTextbox.Width * scaleFactor),
                                                                         (int)(mSpriteLevelTextbox.Height * scaleFactor) );
                // Copy the level id
                 levelSelectOnline[i].rectButtonCopy = new Rectangle(  levelSelectOnline[i].rectButtonTextEdit.X,
                                                                        (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.93f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),  
                                                                        (int)(mSpriteLevelButtonTextfieldCopy.Width * scaleFactor),
                                                                         (int)(mSpriteLevelButtonTextfieldEdit.Height * scaleFactor) );

                 // The id field and the copy button share the line at 93% of the row height,
                 // aligned under the name field and the edit field respectively.
                 levelSelectOnline[i].rectIDField = new Rectangle(  levelSelectOnline[i].rectTextfield.X,
                                                                        (int)(levelSelectOnline[i].rect.Y + levelSelectOnline[i].rect.Height * 0.93f - mSpriteLevelSelectButton.Height * scaleFactor * 0.5f),  
                                                                        (int)(mSpriteLevelTextbox.Width * scaleFactor),
                                                                         (int)(mSpriteLevelTextbox.Height * scaleFactor) );

            }
            // Next page button                               
            levelSelectOnline[levelSelectOnline.Length - 1].rect = new Rectangle( (int)(mCanvasWidth * 0.5f - mSpriteLevelSelectButtonBig.Width * scaleFactor * 0.5f),
                                                                                  (int)((levelSelectOnline.Length - 1) * mSpriteLevelSelectBackground.Height * scaleFactor * 1.3f),
                                                                                  (int)(mSpriteLevelSelectButtonBig.Width * scaleFactor), 
                                                                                  (int)(mSpriteLevelSelectButtonBig.Height * scaleFactor));
        }

        /// <summary>
        /// Runs without being awaited. The first Delay yields at once, so the rest runs after the
        /// caller has moved on. The index must still be valid in levelSelectOnline when it resumes.
        /// A thumbnail already in the roaming folder is not fetched again; one the server does not
        /// have shows as "mapempty", as in the local list.
        /// </summary>
        private async void loadMapTextureFromAWS(int i)
        {
            // The roaming folder path is read before the first await.
            string path = ApplicationData.Current.RoamingFolder.Path;

            // Puffer
            await Task.Delay(1);

            // The guid and version are read after the delay, from whatever array levelSelectOnline
            // holds at that moment.
            string objid = levelSelectOnline[i].guid;

            // Guid abc and version 3 give mapabc3.png, used both as the server file name and as
            // the local name.
            string filenamerelative = "map" + objid + levelSelectOnline[i].version + ".png";
            string filename = "map" + objid + levelSelectOnline[i].version + ".png";
            // The entry is captured here, so the texture lands on this object even if
            // levelSelectOnline is replaced while the download runs.
            LevelSelectClass level = levelSelectOnline[i];
            try
            {
                // A file kept from an earlier run is reused; a new version changes the name and so
                // forces a new download.
                if (!File.Exists(Path.Combine(path, filename)))
                {
                    var requestMessage = new HttpRequestMessage(HttpMethod.Get, urlAWS + "/download.php?file=" + filenamerelative + "&fv=4");
                    requestMessage.Headers.Add("User-Agent", "Crocs World app client");
                    using HttpClient httpClient = new HttpClient();
                    using HttpResponseMessage response = await httpClient.SendAsync(requestMessage);
                    // A non-success status throws before the local file is opened, so nothing is
                    // written for it.
                    response.EnsureSuccessStatusCode();
                    using (Stream stream = await ApplicationData.Current.RoamingFolder.OpenStreamForWriteAsync(filename, CreationCollisionOption.ReplaceExisting))
                        await response.Content.CopyToAsync(stream);
                }
                // Reached after a download or when the file already existed; data that does not
                // decode as an image throws into the catch.
                using (Stream stream = await ApplicationData.Current.RoamingFolder.OpenStreamForReadAsync(filename))
                    level.mapTexture = Texture2D.FromStream(GraphicsDevice, stream);
            }
            catch (Exception)
            {
                // The placeholder texture comes from the content pipeline.
                level.mapTexture = this.Content.Load<Texture2D>("mapempty");
            }
        }

        /// <summary>
        /// Resolves to a new random GUID in its standard hyphenated string form after yielding
        /// once.
        /// </summary>
        private async System.Threading.Tasks.Task<string> createObjectId()
        {
            await Task.Delay(1);
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Sends the level file and, when there is one, its thumbnail from the roaming folder to the
        /// server; each file counts 30 on the upload screen. True when the server took them.
        /// </summary>
        async System.Threading.Tasks.Task<bool> uploadLevelToAWS(string objID, int version)
        {
            // ObjID abc and version 3 give levelabc3.map here and mapabc3.png for the thumbnail.
            string filename = "level" + objID + version + ".map";
            string filenameUpload = "level" + objID + version + ".map";

            try
            {
                // The level file goes first, and the loop returns false at the first failed
                // upload, so the thumbnail is only sent after the level file succeeded.
                foreach (string name in new string[] { filenameUpload, "map" + objID + version + ".png" })
                {
                    string file = Path.Combine(ApplicationData.Current.RoamingFolder.Path, name);
                    // Only the thumbnail may be skipped when missing; the level file is always
                    // read, and a missing one throws and returns false.
                    if (name != filename && !File.Exists(file))
                        continue;
                    var requestMessage = new HttpRequestMessage(HttpMethod.Post, urlAWS + "/upload.php?file=" + name + "&fv=4");
                    requestMessage.Headers.Add("User-Agent", "Crocs World app client");
                    // The whole file is read into memory and sent as the raw request body.
                    requestMessage.Content = new ByteArrayContent(File.ReadAllBytes(file));
                    using HttpClient httpClient = new HttpClient();
                    using HttpResponseMessage response = await httpClient.SendAsync(requestMessage);
                    if ((int)response.StatusCode != 200)
                        return false;
                    // Sending both files adds 60; a level without a thumbnail adds 30.
                    publishPercentage += 30;
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception, from file reading or the network, becomes false, and
                // publishPercentage keeps whatever was added before it.
                return false;
            }
        }

        /// <summary>
        /// Fetches an online level into the roaming folder as level{guid}{version}.map and plays it
        /// (loadLevelData reads it for level -1). Offline it goes to menu state 7 with the notice; a
        /// level the server cannot give leaves the list as it was.
        /// </summary>
        async void getLevelFromS3(string guid, int version)
        {
            if (!IsConnectedToInternet())
            {
                menustate = 7;
                showLoadingScreen = false;
                showNoInternetBox();
                return;
            }
            // Same name pattern as the upload, so a level sent with guid abc and version 3 is
            // fetched as levelabc3.map.
            string filename = "level" + guid + version + ".map";
            try
            {
                var requestMessage = new HttpRequestMessage(HttpMethod.Get, urlAWS + "/download.php?file=" + filename + "&fv=4");
                requestMessage.Headers.Add("User-Agent", "Crocs World app client");
                using HttpClient httpClient = new HttpClient();
                using HttpResponseMessage response = await httpClient.SendAsync(requestMessage);
                // A failed download throws to the empty catch, which skips the player reset and
                // the level load.
                response.EnsureSuccessStatusCode();
                using (Stream stream = await ApplicationData.Current.RoamingFolder.OpenStreamForWriteAsync(filename, CreationCollisionOption.ReplaceExisting))
                    await response.Content.CopyToAsync(stream);

                // Player state is reset only once the file is on disk, so the run starts with 2
                // lives, no stones, no bonus and no power-ups.
                loadPlayerSprite(1);
                imagePlayer.hasHelmet = false;
                imagePlayer.hasSpecialShot = false;
                imagePlayer.hasFireHelmet = false;
                imagePlayer.flipX = false;
                numberStones = 0;
                bonus = 0;
                numberOfSpecialStars = 0;
                lives = 2;
                ratingValue = 0;
                // The id passed is guid and version joined, the file name without its prefix and
                // extension; only a true result hides ads and sets gamestate 1.
                if (loadLevel(-1, guid + version))
                {
                    hideAds();
                    gamestate = 1;
                }
            }
            catch (Exception)
            {
            }
            // This sits outside the try, so the loading screen is cleared after success, failure
            // or exception alike.
            showLoadingScreen = false;
        }

        /// <summary>
        /// Sends the player's rating (1 to 5) of an online level; the server keeps one rating per
        /// user and level, and the lists show their average.
        /// </summary>
        async void newRating(string guid, int rating)
        {
            // The response status is never looked at and any exception is swallowed, so the caller
            // gets no result either way.
            try
            {
                // The guid, rating and userID go into the query string as they are.
                var requestMessage = new HttpRequestMessage(HttpMethod.Get, urlAWS + "/ratelevel.php?mapid=" + guid + "&rating=" + rating + "&user=" + userID + "&fv=4");
                requestMessage.Headers.Add("User-Agent", "Crocs World app client");
                using HttpClient httpClient = new HttpClient();
                using HttpResponseMessage response = await httpClient.SendAsync(requestMessage);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resolves to true after yielding once and makes no network check.
        /// </summary>
        async System.Threading.Tasks.Task<bool> IsPhoneConnectedtoWlan()
        {
            string path = ApplicationData.Current.RoamingFolder.Path;

            await Task.Delay(1);

            return true;
        }

        /// <summary>
        /// Sends the current mLevel with value and userID as an analytics GET. It returns true only
        /// for status 200, and it has no catch, so a network failure faults the returned task.
        /// </summary>
        async Task<bool> trackAWSClient(int value)
        {
            await Task.Delay(1);

            string url = urlAWS + "/analytics_cwr.php?id=" + mLevel + "&value=" + value + "&user=" + userID + "&sys=5&sysrev=N/A";
            var requestMessage = new HttpRequestMessage(HttpMethod.Get, url);
            requestMessage.Headers.Add("User-Agent", "Crocs World app client");
            using HttpClient httpClient = new HttpClient();
            
            using HttpResponseMessage response = await httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead);
            if((int)response.StatusCode == 200) //Success
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// The game is online when its level server answers: a connection to it must open within
        /// a second.
        /// </summary>
        bool IsConnectedToInternet()
        {
            try
            {
                // The host and port come from urlAWS; when the URL names no port, the scheme's
                // default is used, for example 443 for https.
                Uri server = new Uri(urlAWS);
                using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp))
                {
                    // Connects without blocking and waits for the answer in the socket itself.
                    socket.Blocking = false;
                    try
                    {
                        // A non-blocking connect usually throws WouldBlock or InProgress at once,
                        // and the filter lets those pass; other socket errors reach the outer
                        // catch and give false.
                        socket.Connect(server.Host, server.Port);
                    }
                    catch (System.Net.Sockets.SocketException e) when (e.SocketErrorCode == System.Net.Sockets.SocketError.WouldBlock || e.SocketErrorCode == System.Net.Sockets.SocketError.InProgress)
                    {
                    }
                    // Poll waits up to 1,000,000 microseconds, one second, for the socket to
                    // become writable, which happens once the connection is made; Connected then
                    // confirms it.
                    return socket.Poll(1000000, System.Net.Sockets.SelectMode.SelectWrite) && socket.Connected;
                }
            }
            catch (Exception)
            {
                // A bad URL, a failed name lookup or a refused connection all count as offline.
                return false;
            }
        }

        /// <summary>
        /// Message box 3: no connection, with an OK button that closes it.
        /// </summary>
        void showNoInternetBox()
        {
            // Sets only the message box fields; callers set the menu state themselves.
            showMessageBox = 3;
            messageBoxNumberButtons = 1;
            messageBoxButton1Text = "OK";
            messageBoxText = "No internet connection";
        }

        /// <summary>
        /// Resolves to false after yielding once, without contacting the server.
        /// </summary>
        async Task<bool> checkOnlineStatus()
        {
            await Task.Delay(1);

            return false;
        }
        
    }
}
