/*
 * Marks editor map tiles that show how far a platform object reaches on each side, horizontally or
 * vertically depending on its type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;
using Windows.Foundation;
using MediaPlayer = Microsoft.Xna.Framework.Media.MediaPlayer;
using Color = Microsoft.Xna.Framework.Color;

namespace Croc_s_World_Run
{
    public partial class Game1 : Game
    {
        private void editorSetPlatformOptionTiles(int i)
        {
            if (objects[i].typ2 == 0) // Horizondal platform
            {
                // With limitX1 = 2 and gridX = 10, this marks columns 9 and 8 and columns 15 and
                // 16, leaving 10 through 14 unmarked; zero marks nothing.
                for (int j = 1; j <= objects[i].limitX1; j++)
                {
                    // The object's gridY is converted to a map row as mapHeight minus gridY.
                    setEditorGID(objects[i].gridX - j, mapHeight - objects[i].gridY, 4, const_IDPlatformHoriz);
                    setEditorGID(objects[i].gridX + 4+ j, mapHeight - objects[i].gridY, 4, const_IDPlatformHoriz);
                }
            }
            else // Vertical platform
            {
                // The marks extend limitX1 rows above and below the object, in its own column.
                for (int j = 1; j <= objects[i].limitX1; j++)
                {
                    setEditorGID(objects[i].gridX, mapHeight - objects[i].gridY - j, 4, const_IDPlatformVert);
                    setEditorGID(objects[i].gridX, mapHeight - objects[i].gridY + j, 4, const_IDPlatformVert);
                }
            }

        }
    }
}
