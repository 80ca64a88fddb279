// Stand-in for the native device bridge of GalviBex (the maker's controller that talks to the device). It is not
// rebuilt: Native reports this machine's own board name. Not the bridge; just enough for the game's scripts to run.
using System.IO;

namespace GalviBex
{
    public class Controller
    {
        static Controller s_Instance;

        public static Controller Instance
        {
            get { return s_Instance ?? (s_Instance = new Controller()); }
        }

        public NativeInfo Native
        {
            get { return new NativeInfo(); }
        }

        public class NativeInfo
        {
            /// <summary>The machine's board name, as the firmware reports it, or "unknown".</summary>
            public string Board
            {
                get
                {
                    const string path = "/sys/devices/virtual/dmi/id/board_name";
                    return File.Exists(path) ? File.ReadAllText(path).Trim() : "unknown";
                }
            }
        }
    }
}
