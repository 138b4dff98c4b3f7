/*
 * Pairs a file extension with its GothicFileType.
 */
using System;

namespace GothicQuestVerwaltung.Model
{
    public class GothicFileInfo
	{
		public string Extension { get; set; }
		public GothicFileType Type { get; set; }
	}
}
