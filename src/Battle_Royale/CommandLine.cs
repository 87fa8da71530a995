/*
 * Reads the -port and -rate integer values from the process command line on first use and caches
 * them. The getters return the caller's default when a flag is absent, negative or not a number.
 */
using System;

namespace Battle_Royale
{
	public class CommandLine : BaseObj
	{
		bool init;
		int port = -1;
		int rate = -1;

		public override int PreSpawn
		{
			get { return 4; }
		}

		void Init()
		{
			if (init)
				return;

			var args = Environment.GetCommandLineArgs();
			for (int i = 1; i < args.Length; i++) {
				switch(args[i]) {
				case "-port":
				{
					int val;
					if (i+1 < args.Length && Int32.TryParse(args[i+1], out val))
						port = val;
					break;
				}
				case "-rate":
				{
					int val;
					if (i+1 < args.Length && Int32.TryParse(args[i+1], out val))
						rate = val;
					break;
				}
				}
			}
			init = true;
		}

		public int GetPort(int def)
		{
			Init();
			return port >= 0 ? port : def;
		}

		public int GetRate(int def)
		{
			Init();
			return rate >= 0 ? rate : def;
		}
	}
}
