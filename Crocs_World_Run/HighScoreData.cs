/*
 * Keeps a fixed table of ten high-score slots in parallel arrays. Only the first three names are
 * preset, scores and levels start at zero, and Count is 10.
 */
namespace Crocs_World_Run
{
    public class HighScoreData
    {
        public string[] PlayerName;
        public long[] Score;
        public int[] Level;

        public int Count;

        public HighScoreData()
        {
            PlayerName = new string[10];
            PlayerName[0] = "Croc";
            PlayerName[1] = "Roodie";
            PlayerName[2] = "World";

            Score = new long[10];
            Level = new int[10];

            Count = 10;
        }   
    }
}
