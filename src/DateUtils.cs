/*
 * Keeps a millisecond offset between a server clock and the device's UTC clock: SetDeltaTime
 * stores server time minus device time, and CurrentTime adds that offset to the device's
 * milliseconds since 1970.
 */
using System;
using UnityEngine;

public class DateUtils {
	static readonly DateTime Epoch = new DateTime (1970, 1, 1, 0, 0, 0, 0, new System.Globalization.GregorianCalendar(),
		DateTimeKind.Utc);
	
	static long DELTA_TIME = 0;

	public static void SetDeltaTime(long serverCurrentTime) {
		long currentDeviceTime = (DateTime.UtcNow.Ticks - Epoch.Ticks)/TimeSpan.TicksPerMillisecond;
		DELTA_TIME = serverCurrentTime - currentDeviceTime;
	}

	public static long CurrentTime {
		get {
			long epoch = (DateTime.UtcNow.Ticks - Epoch.Ticks)/TimeSpan.TicksPerMillisecond;
			return epoch + DELTA_TIME;
		}
	}
}
