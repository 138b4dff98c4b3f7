/*
 * Quest states; QuestSeries counts only Open as available, any other state blocks.
 */
using System;

namespace CoRGEngine.Enum {
	public enum QuestState {
		Open,
		Done,
		Aborted,
		ClosedByEngine
	}
}
