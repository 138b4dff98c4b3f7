/*
 * Lazily created singleton exposing a debug event that hands subscribers an engine object.
 */
namespace CoRGEngine.Helper {
	public class CoRGEvents {
		private static CoRGEvents instance;
		
		public static CoRGEvents Get() {
			if (instance == null) {
				instance = new CoRGEvents();
			}

			return instance;
		}
		private CoRGEvents() { }

		public delegate void Debug(object CorgObject);
		internal event Debug _DebugEvent;
		/// <summary>
		/// Forwards subscriptions to the internal event, which this class can raise.
		/// </summary>
		public event Debug DebugEvent {
			add {
				_DebugEvent += value;
			}
			remove {
				_DebugEvent -= value;
			}
		}
	}
}
