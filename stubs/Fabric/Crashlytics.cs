// Stand-in for the Fabric Crashlytics Unity SDK: Crash() throws, as a crash.
using System;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void Crash()
		{
			throw new InvalidOperationException("Crashlytics.Crash(): forced crash");
		}
	}
}
