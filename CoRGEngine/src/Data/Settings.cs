/*
 * Lazily created singleton holding the dialog language, "de" unless set, and a CacheMode
 * defaulting to NoCaching.
 */
using CoRGEngine.Enum;
namespace CoRGEngine.Data {
	public class Settings {
		private static Settings instance;
		public static Settings Get() {
			if (instance == null) {
				instance = new Settings();
			}
			return instance;
		}
		public string Language { get; set; } = "de";
		private Settings() { }
		public CacheMode CacheMode { get; set; }
	}
}
