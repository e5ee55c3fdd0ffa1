namespace Data
{
    /// <summary>
    /// The game data: the package sets as shipped in Resources/Data/Root, with saved progress, and
    /// what the player has chosen.
    /// </summary>
    public class Root : ISaveData
    {
        public Options options = new Options();
        public Packageset[] packagesets;

        public Packageset currentPackageset;
        public Package currentPackage;
        public Level currentLevel;

        /// <summary>
        /// Each record is kept under its set, package and level numbers.
        /// </summary>
        public void Restore()
        {
            foreach (Packageset packageset in packagesets)
            {
                packageset.Restore("Packageset" + packageset.num);
                foreach (Package package in packageset.packages)
                {
                    string packageKey = packageset.num + "_" + package.num;
                    package.Restore("Package" + packageKey);
                    foreach (Level level in package.levels)
                    {
                        level.Restore("Level" + packageKey + "_" + level.num);
                    }
                }
            }
        }
    }

    public interface ISaveData
    {
        /// <summary>
        /// Lays the saved progress over the shipped data.
        /// </summary>
        void Restore();
    }

    public class Options
    {
        public Record record = new Record();

        public class Record
        {
            public bool sfx = true;
        }
    }

    public class Packageset : Saved<Packageset.Record>
    {
        public string name;
        public string display;
        public int num;
        public Package[] packages;

        public class Record
        {
            /// <summary>
            /// [0] is the last page viewed.
            /// </summary>
            public int[] pages = new int[1];
        }
    }

    public class Package : Saved<Package.Record>
    {
        public string name;
        public int num;
        public Level[] levels;

        public class Record
        {
            public bool isUnlockedPackage;
            public int resumeLevelNum;
        }
    }

    public class Level : Saved<Level.Record>
    {
        /// <summary>
        /// The level's index in its package.
        /// </summary>
        public int num;
        public int isHard;
        public int isReverse;

        public class Record
        {
            /// <summary>
            /// 9999 until the level is cleared.
            /// </summary>
            public int bestmove = 9999;
            public int star;
            public bool crown;
            public bool unlock;
        }
    }
}
