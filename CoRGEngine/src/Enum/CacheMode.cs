/*
 * Caching choices held by Settings.CacheMode; NoCaching is the default.
 */
using System;

namespace CoRGEngine.Enum {
	public enum CacheMode {
		NoCaching,
		KeepLoaded,
		Preload
	}
}
