/*
 * Actions an answer may carry: none, closing a quest, or redirecting.
 */
using System;

namespace CoRGEngine.Enum {
	public enum AnswerAction {
		none,
		CloseQuest,
		RedirectToQuest
	}
}
